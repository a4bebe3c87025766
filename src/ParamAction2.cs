/*
 * An Action built from a string array, which it ignores.
 */
using UnityEngine;

class ParamAction2 : Action
{
    internal ParamAction2(string[] arr)
    {
    }
}
