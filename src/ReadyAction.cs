/*
 * Action whose constructor does nothing; it takes no data and no callback.
 */
using System;

class ReadyAction : Action
{
    internal ReadyAction()
    {
    }
}
