/*
 * Shows a paged list of online players by cloning a hidden template row into a table. A slider
 * step change sets the 1-based page, clears the old rows and queues a UsersOnlinePacket. The
 * server callback sets the slider's step count from "total_pages", refreshes the page label and
 * builds one row per entry that carries a "user" dictionary. Row buttons read the PlayerID stored
 * on their row to open a profile or add-friend dialog. cPage is shared between the slider handler
 * and the callback, so each reply is labelled with the page most recently requested.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OnlineHandler : MonoBehaviour
{
    public UITableChat table;
    /// <summary>
    /// Template row; it stays inactive and is skipped when clearing, so every row is cloned from
    /// it.
    /// </summary>
    public Transform lineForm;


    public UILabel pageInfoLabel;

    //pages handle
    public UISlider slider;
    /// <summary>
    /// Pages are 1-based while slider steps are 0-based; OnSliderChangeEnd converts one to the
    /// other.
    /// </summary>
    int cPage = 1;
    // Use this for initialization
    void Start()
    {
        lineForm.gameObject.SetActiveRecursively(false);
        slider.NumberOfSteps = 1;

        slider.currentStep = 0;
    }

    void UpdateFriends()
    {
        //------- clear prev lines ----
        OnlineLineHandler[] o = table.GetComponentsInChildren<OnlineLineHandler>();

        for (int i = 0; i < o.Length; i++)
        {
            // Keeps the template so later pages can still be cloned.
            if (o[i].transform != lineForm)
                Destroy(o[i].gameObject);
        }

        //------- load lines ----------
        if (cPage == 0)
            cPage = 1;

        Packet content = new UsersOnlinePacket(cPage);
        ServerHandler.QueuePacketWithCallback(content, onLoadMessages);
    }

    void onLoadMessages(object sender, EventArgs eventData)
    {
        // Unity reports a destroyed component as equal to null, so a reply that arrives after this
        // window is gone does nothing.
        if (this == null || sender == null)
            return;

        Dictionary<string, object> data = (Dictionary<string, object>)sender;

        slider.NumberOfSteps = (int)data["total_pages"];

        if (data == null)
            return;

        if (data.ContainsKey("list") == false)
            return;

        updateResultController(cPage, slider.NumberOfSteps);

        ArrayList backups = (ArrayList)data["list"];
        createLine(backups);

    }

    void createLine(ArrayList list)
    {
        if (this == null)
            return;

        // The first row gets clk 2, because it is incremented before each use.
        int clk = 1;
        // Reverses the list in place before any rows are created from it.
        list.Reverse();
        foreach (Dictionary<string, object> line in list)
        {
            if (this == null)
                return;

            if (line.ContainsKey("user"))
            {
                Dictionary<string, object> o = (Dictionary<string, object>)line["user"];
                createLine(o, lineForm, table, ++clk);
            }

        }
        table.repositionNow = true;

        // Moves a panel scrolled above zero back to y -12 and sets its clip range's y to zero.
        if (table.transform.parent.localPosition.y > 0)
        {
            Vector3 v = table.transform.parent.localPosition;
            v.y = -12;
            table.transform.parent.localPosition = v;

            Vector4 vc = table.transform.parent.GetComponent<UIPanel>().clipRange;
            vc.y = 0;
            table.transform.parent.GetComponent<UIPanel>().clipRange = vc;
        }
    }

    void createLine(Dictionary<string, object> onlineLine, Transform form, UITableChat table, int clk)
    {
        if (form == null)
            return;


        if (this == null)
            return;

        string level = onlineLine["level"].ToString();
        string name = onlineLine["name"].ToString();
        int userid = (int)onlineLine["id"];

        GameObject o = Instantiate(form.gameObject) as GameObject;

        o.transform.parent = this.table.transform;
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = new Vector3(+0, -30, -1);
        // With clk 2 this gives "0" followed by "0000000002", so names sort as strings in creation
        // order.
        o.name = ("0" + clk.ToString().PadLeft(10, '0'));

        OnlineLineHandler handler = o.GetComponent<OnlineLineHandler>();

        handler.PlayerPosition.text = level;
        handler.PlayerName.text = name;       
        handler.PlayerID = userid;
    }

    void OnInfoClick(GameObject sender)
    {
        // Expects the button to be a direct child of the row that holds the OnlineLineHandler.
        OnlineLineHandler line = sender.transform.parent.GetComponent<OnlineLineHandler>();
        GameObject userProfile = World.CreateDialogSnapped("GUIInterface/GUIPlayerProfile", ScreenOptions.GetPlayerProfileParent(), true, true);
        if (userProfile == null)
            return;
        UserProfileHandler uph = userProfile.GetComponent<UserProfileHandler>();
        if (uph == null)
            return;
        uph.RequestProfile(line.PlayerID, true, true, false);
    }

    void OnAddClick(GameObject sender)
    {
        GameObject userProfile = World.CreateDialogSnapped("GUIInterface/GUIAddFriends", ScreenOptions.GetAddFriendsParent(), true, true);
        if (userProfile == null)
            return;
        NewFriendHandler uph = userProfile.GetComponent<NewFriendHandler>();

        OnlineLineHandler line = sender.transform.parent.GetComponent<OnlineLineHandler>();

        if (uph == null)
            return;

        if (line == null)
            return;

        uph.Init(line.PlayerID, line.PlayerName.text);
    }

    void OnNextClick()
    {
        // Keeps the step within 0 to NumberOfSteps - 1.
        if (slider.currentStep < slider.NumberOfSteps - 1)
            slider.currentStep++;
    }

    void OnPrevClick()
    {
        if (slider.currentStep > 0)
            slider.currentStep--;
    }

    void OnSliderChangeEnd(UISlider sender)
    {
        // Step 0 becomes page 1, and step 2 becomes page 3.
        cPage = sender.currentStep + 1;

        updateResultController(cPage, sender.NumberOfSteps);
        UpdateFriends();
    }

    void updateResultController(int cur, int total)
    {
        // For page 3 of 7, the label is the localized text, a newline, then "3/7".
        pageInfoLabel.text = Locale.GetText(1193) + "\n" + cur + "/" + total;
    }


}
