/*
 * Action whose constructor does nothing; it takes no data and no callback.
 */
using System;
using UnityEngine;

class NullAction : Action
{
    internal NullAction()
    {
    }
}
