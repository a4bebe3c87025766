/*
 * Holds a queued Packet together with its EventHandler callback and a flag.
 */
using System;
using UnityEngine;

internal class PendingRequest2
{
    internal Packet Packet;

    internal EventHandler Callback;

    internal bool Flag;
}
