/*
 * Holds a target screen, an event kind and a callback together.
 */
using System;

internal class ScreenRequest
{
	internal EScreenID screen;

	internal EKind kind;

	internal EventHandler callback;
}
