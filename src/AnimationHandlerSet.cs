/// <summary>
/// Sprite transform with optional pre and post animation delegates, each flagged as set.
/// </summary>
class AnimationHandlerSet
{
    public bool hasPostHandler;
    public bool hasPreHandler;
    public SpriteAnimation.SpriteAnimatonDelegate postHandler;
    public SpriteAnimation.SpriteAnimatonDelegate preHandler;
    public SpriteTransform transform;
}
