/*
 * Orders sprite key frames by frameIndex ascending, through one shared comparer instance.
 */
using System.Collections.Generic;

class KeyFrameComparer : IComparer<SpriteAnimationKeyFrame>
{
    public static KeyFrameComparer comparer = new KeyFrameComparer();

    public int Compare(SpriteAnimationKeyFrame lhs, SpriteAnimationKeyFrame rhs)
    {
        return lhs.frameIndex - rhs.frameIndex;
    }
}
