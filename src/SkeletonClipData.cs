/*
 * Animation clip paired with its list of skeleton elements.
 */
using System.Collections.Generic;

class SkeletonClipData
{
    public SpriteAnimationClip clip;
    public List<SkeletonElement> elements;
}
