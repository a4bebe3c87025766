/*
 * An action that takes a string array and does nothing with it.
 */
using System;
using UnityEngine;

class ActionLoadLevel : Action
{
    internal ActionLoadLevel(string[] arr)
    {
    }
}
