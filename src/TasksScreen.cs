/*
 * The tasks screen: starting it switches the HUD to its back mode, then builds the tasks dialog
 * from its GUI prefab with the tasks options.
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

class TasksScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.tasks;
        }
    }

    
    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        m_ScreenGameObject = World.CreateDialog("GUIInterface/GUITasks", ScreenOptions.Tasks(), false);

    }
}
