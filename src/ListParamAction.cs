/*
 * An Action built from a string array, which it ignores.
 */
using UnityEngine;

class ListParamAction : Action
{
    internal ListParamAction(string[] arr)
    {
    }
}
