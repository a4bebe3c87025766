/*
 * Named click handler with a priority that defaults to 1.
 */
using System;

class CallbackEntry
{
    internal EventHandler clickHandler;
    internal string name = string.Empty;
    internal int Priority = 1;
}
