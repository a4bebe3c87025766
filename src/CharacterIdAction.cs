using System;
using System.Collections.Generic;

class CharacterIdAction : Action
{
    int m_quest_id;
    Dictionary<string, object> m_ht_table;

    internal CharacterIdAction(Dictionary<string, object> table)
    {
        // If "id" is absent the id stays 0. The window is closed in either case.
        if (table.ContainsKey("id"))
        {
            m_quest_id = (int)table["id"];
        }
        m_ht_table = table;

        CloseWindow();
    }

    /// <summary>
    /// Closes the dialog opened under this id, such as a friend request.
    /// </summary>
    void CloseWindow()
    {
        Dlg.RemoveDialog(m_quest_id);
    }
}
