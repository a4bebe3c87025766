/*
 * An action that takes a string array and does nothing with it.
 */
using UnityEngine;

class ArrayParamAction : Action
{
    internal ArrayParamAction(string[] arr)
    {
    }
}
