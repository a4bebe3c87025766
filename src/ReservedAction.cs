/*
 * Action whose constructor does nothing; it takes no data and no callback.
 */
using System;
using UnityEngine;

class ReservedAction : Action
{
    internal ReservedAction()
    {
    }
}
