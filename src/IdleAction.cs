/*
 * Action whose constructor does nothing; it takes no data and no callback.
 */
using UnityEngine;
using System;

class IdleAction : Action
{
    internal IdleAction()
    {
    }
}
