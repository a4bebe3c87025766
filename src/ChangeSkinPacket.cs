/*
 * Builds a player/change_skin/ request carrying a character's new name, gender, head, body and
 * race.
 */
using UnityEngine;

internal class ChangeSkinPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "player/change_skin/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }

    internal ChangeSkinPacket(string pl_name, ERace race, EGender gender, int head, int body)
        : base()
    {
        this.m_form.AddParam("name", pl_name);
        string genderCode;
        // Any gender other than female is sent as m.
        if (gender == EGender.female)
        {
            genderCode = "f";
        }
        else
        {
            genderCode = "m";
        }

        this.m_form.AddParam("gender", genderCode);
        this.m_form.AddParam("head", head);
        this.m_form.AddParam("body", body);
        // Nose, eyes and mouth are always sent as 0.
        this.m_form.AddParam("nose", 0);
        this.m_form.AddParam("eyes", 0);
        this.m_form.AddParam("mouth", 0);
        // Race is sent as the numeric value of the ERace enum, as a string.
        int raceId = (int)race;
        this.m_form.AddParam("race", raceId.ToString());
    }
}
