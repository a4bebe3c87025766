/*
 * Copies the wins under keys w1 to w8 from the server dictionary into a WheelOfFortuneData and
 * hands it to the callback as sender. A null dictionary ends the constructor without calling the
 * callback. A missing key leaves that slot's field at its default.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Обновление награды за поворот колеса фортуны
/// </summary>
class WheelResultAction : Action
{
    internal WheelResultAction(Dictionary<string, object> dic, EventHandler ev)
    {
        if (dic == null)
        {
            return;
        }

        WheelOfFortuneData data = new WheelOfFortuneData();

        if (dic.ContainsKey("w1"))
        {
            // Values are copied as they come, with no conversion.
            data.slot1Win = dic["w1"];
        }

        if (dic.ContainsKey("w2"))
        {
            data.slot2Win = dic["w2"];
        }

        if (dic.ContainsKey("w3"))
        {
            data.slot3Win = dic["w3"];
        }

        if (dic.ContainsKey("w4"))
        {
            data.slot4Win = dic["w4"];
        }

        if (dic.ContainsKey("w5"))
        {
            data.slot5Win = dic["w5"];
        }

        if (dic.ContainsKey("w6"))
        {
            data.slot6Win = dic["w6"];
        }

        if (dic.ContainsKey("w7"))
        {
            data.slot7Win = dic["w7"];
        }

        if (dic.ContainsKey("w8"))
        {
            data.slot8Win = dic["w8"];
        }

        if (ev != null)
        {
            ev(data, null);
        }
    }
}
