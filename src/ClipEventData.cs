/*
 * Pairs a sprite animation clip with an event handler.
 */
using System;

class ClipEventData
{
    public SpriteAnimationClip clip;
    public EventHandler m_evnt;
}
