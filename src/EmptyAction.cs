/*
 * An Action with no behavior of its own, built by a parameterless constructor.
 */
using UnityEngine;

class EmptyAction : Action
{
    internal EmptyAction()
    {
    }
}
