/*
 * Holds an event kind and a string-keyed data payload.
 */
using System.Collections.Generic;
using UnityEngine;

class GameEvent
{
    internal EKind Kind;
    internal Dictionary<string, object> Data;
    public GameEvent()
    {
        Data = new Dictionary<string, object>();
    }
}
