/*
 * Action whose constructor does nothing; it takes no data and no callback.
 */
using System;

class PassiveAction : Action
{
    internal PassiveAction()
    {
    }
}
