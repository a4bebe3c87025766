/*
 * Holds a sprite animation clip: a tree of SpriteAnimationComponent nodes under root, plus events,
 * named segments, frame rate and wrap mode. LoadFromFile and SaveToFile read and write these in
 * one fixed binary order. After loading, OnEnable links every node to its parent and to this clip,
 * then derives the length, a linear time curve and event times from the frame rate. The atlas is
 * requested by name; OnAtlasIsLoaded stores it and retries while its texture or material is
 * missing, then ApplayAtlas gives each keyframe sprite its atlas rect and raises Loaded. Sound
 * events are preloaded into AudioCache and played through PlayFx, and Delete clears both caches
 * and unloads the atlas assets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using GUIJalrizo;

/// <summary>
/// As a ScriptableObject it is created with CreateInstance, as Clone does. LoadFromFile calls
/// OnEnable itself once the tree and frame rate have been read.
/// </summary>
public class SpriteAnimationClip : ScriptableObject
{
    /// <summary>
    /// Duration in seconds. CalcCurve and OnEnable recompute it as the largest frame count in the
    /// tree divided by frameRate.
    /// </summary>
    [SerializeField]
    private float _length;

    /// <summary>
    /// Starts as an empty array, so ComputeEventTimes and the sound loop can iterate before
    /// anything is loaded. LoadFromFile replaces it with an array of the stored count.
    /// </summary>
    public SpriteAnimationEvent[] events = new SpriteAnimationEvent[0];
    /// <summary>
    /// Frames per second. Length, event times and LinearCurve all divide by it, so it must be
    /// positive.
    /// </summary>
    public int frameRate = 20;
    /// <summary>
    /// Built in OnEnable: maps time 0 to frame 0, and length plus one frame to the frame count plus
    /// one.
    /// </summary>
    internal AnimationLinearCurve LinearCurve;
    public SpriteAnimationComponent root = new SpriteAnimationComponent("root");
    public WrapMode wrapMode = WrapMode.Loop;

    public bool isHero = false;
    public bool invert = false;
    public Vector2 size = new Vector2(800, 480);

    //Editor
    public Vector2 editorCenterOffset = Vector2.zero;
    public ElementBase.ClickEventDelegate ClickDelegate;
    public AnimationClickEvent _clickEvent = null;
    public bool isLoaded = false;
    /// <summary>
    /// Stays null when a file holds zero segments. GetSegment, ContainsSegment and ResizeSegments
    /// treat null as having no segments.
    /// </summary>
    public List<SpriteAnimationSegment> animationSegments = null;
    public UIAtlas atlas;
    public string atlasName;
    /// <summary>
    /// Makes ApplayAtlas look sprites up by bone type instead of by sprite name. StoreKeyFrames and
    /// ReStoreKeyFrames run only when it is set.
    /// </summary>
    public bool isBlankClip = false;
    public SpriteAnimationScenario scenario = null;

    //KeyFrame 后面挂的Sprite的缓存字典
    public Dictionary<string, Sprite> SpriteCache = new Dictionary<string, Sprite>();
    /// <summary>
    /// Keyed by sound path, with a "_m" or "_f" suffix for eventWithSex events. OnAudioClipLoaded
    /// fills it, PlayFx reads it and Delete clears it.
    /// </summary>
    public Dictionary<string, AudioClip> AudioCache = new Dictionary<string, AudioClip>();

    /// <summary>
    /// ApplayAtlas invokes it with a null sender and null args once sprites are given atlas data,
    /// including when some names were not found.
    /// </summary>
    public EventHandler Loaded;

    /// <summary>
    /// Does nothing until atlas is set. Each distinct named keyframe sprite is looked up in the
    /// atlas; found entries give the sprite the atlas texture and inner rect, and Init then applies
    /// them.
    /// </summary>
    public void ApplayAtlas()
    {
        if (atlas != null)
        {
            Dictionary<string, SpriteMetadata> metadataCache = null;
            SpriteAnimationComponent[] spriteAnimationComponents = null;
            List<SpriteAnimationKeyFrame> spriteAnimationKeyFrameList = null;
            // For blank clips the sprite metadata is read once per call here rather than once per
            // sprite.
            if (this.isBlankClip)
            {
                metadataCache = SpriteAnimationUtility.ReadByteSpritesMetadataInDict();
                spriteAnimationComponents = this.root.childs;
                spriteAnimationKeyFrameList = new List<SpriteAnimationKeyFrame>();
                SpriteAnimationUtility.GetKeyFrameList(spriteAnimationComponents, spriteAnimationKeyFrameList);
            }
            List<Sprite> spriteList = this.GetSpriteList();
            foreach (Sprite sprite in spriteList)
            {
                String spriteName = sprite.spriteName;
                if (!string.IsNullOrEmpty(spriteName))
                {
                    if (this.isBlankClip)
                    {
                        EBoneType boneType = sprite.BoneType;
                        // Compares by the enum's integer order, so any bone type declared after
                        // starhit is skipped.
                        if ((int)boneType > (int)EBoneType.starhit)
                        {
                            continue;
                        }
                        // Builds the lookup name from the atlas name without "atlas_", an
                        // underscore and the lowercased bone type. For example, atlas
                        // "atlas_knight" with bone head gives "knight_head".
                        string text = this.atlas.name.Replace("atlas_", string.Empty);
                        EBoneType param = sprite.BoneType;
                        spriteName = text + "_" + param.ToString().ToLower();
                    }
                    UIAtlas.Sprite sprite2 = this.atlas.GetSprite(spriteName);
                    if (sprite2 != null)
                    {
                        sprite.image = (Texture2D)this.atlas.texture;
                        sprite.imageRect = sprite2.inner;
                        // Rotation and pivot are overridden only when metadata exists under the
                        // same constructed name; otherwise the sprite keeps its own values.
                        if (this.isBlankClip && metadataCache.ContainsKey(spriteName))
                        {
                            SpriteMetadata metadata = metadataCache[spriteName];

                            sprite.rotation = metadata.Rotation;
                            sprite.pivot = metadata.Pivot;
                        }
                        sprite.Init();
                    }
                    else if (World.UseDebugLog)
                    {
                        Debug.Log("--------------------2222 = " + spriteName);
                    }
                }
            }
            if (this.Loaded != null)
            {
                this.Loaded(null, null);
            }
        }
    }

    /// <summary>
    /// Field order must match LoadFromFile exactly: flag, length, events, segments as name, start
    /// and end triples, frame rate, clip name, atlas name, component tree, width, height, wrap mode
    /// name and a trailing int version. Null events or segments are written as count zero.
    /// </summary>
    public void SaveToFile(BinaryWriter bw)
    {
        bw.Write(isBlankClip);
        bw.Write(_length);

        if (events == null)
        {
            bw.Write((Int32)0);
        }
        else
        {
            bw.Write(events.Length);
            Array.ForEach(events, e => e.SaveToFile(bw));
        }
        if (animationSegments == null)
        {
            bw.Write((Int32)0);
        }
        else
        {
            bw.Write(animationSegments.Count);
            for (int i = 0; i < animationSegments.Count; i++)
            {
                SpriteAnimationSegment segment = animationSegments[i];
                bw.Write(segment.name);
                bw.Write(segment.startKeyFrame);
                bw.Write(segment.endKeyFrame);
            }
        }

        bw.Write(frameRate);
        bw.Write(this.name);
        if (atlas == null)
        {
            // An empty atlas name tells LoadFromFile not to request an atlas.
            bw.Write(string.Empty);
        }
        else
        {
            bw.Write(atlas.name);
        }
        
        root.SaveToFile(bw);
        bw.Write(size.x);
        bw.Write(size.y);
        // Stored as text and parsed case-insensitively on load, so the WrapMode member names are
        // what must match.
        bw.Write(wrapMode.ToString());
        // Format version slot, written as 0 and consumed by LoadFromFile.
        bw.Write((int)0);
    }

    /// <summary>
    /// Sprites of shadow and starhit, and of bone types ordered before background, keep their
    /// images. Every other sprite has its image cleared and is re-initialised, then Delete drops
    /// the caches and atlas.
    /// </summary>
    public void ResetTextures()
    {
        List<Sprite> sprites = GetSpriteList();
        foreach(Sprite sprite in sprites)
        {
            if (sprite.BoneType == EBoneType.shadow || sprite.BoneType == EBoneType.starhit)
                continue;
            if (sprite.BoneType < EBoneType.background)
                continue;
            // Only images with a nonempty name are passed to Resources.UnloadAsset; the reference
            // is cleared either way.
            if (sprite.image != null && !string.IsNullOrEmpty(sprite.image.name))
            {
                Resources.UnloadAsset(sprite.image);
            }
            sprite.image = null;
            sprite.Init();
        }
        Delete();
    }

    /// <summary>
    /// Exact, case-sensitive match returning the first hit. ContainsSegment trims and ignores case,
    /// so " Attack" is found there but not here when the stored name is "attack".
    /// </summary>
    public SpriteAnimationSegment GetSegment(string sement_name)
    {
        if (animationSegments == null)
        {
            return null;
        }

        foreach (var item in animationSegments)
        {
            if (item.name == sement_name)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads in the same order SaveToFile writes.
    /// </summary>
    public void LoadFromFile(BinaryReader bw)
    {
        isBlankClip = bw.ReadBoolean();
        _length = bw.ReadSingle();

        int len = bw.ReadInt32();
        events = new SpriteAnimationEvent[len];
        for (int i = 0; i < len; i++)
        {
            SpriteAnimationEvent clEvent = new SpriteAnimationEvent();
            clEvent.LoadFromFile(bw);

            events[i] = clEvent;
        }
        int segmentNum = bw.ReadInt32();
        // A count of zero leaves animationSegments as it was, which is null on a fresh instance.
        if (segmentNum > 0)
        {
            animationSegments = new List<SpriteAnimationSegment>();
            for (int i = 0; i < segmentNum; i++)
            {
                SpriteAnimationSegment animationSegment = new SpriteAnimationSegment();
                animationSegment.name = bw.ReadString();
                animationSegment.startKeyFrame = bw.ReadInt32();
                animationSegment.endKeyFrame = bw.ReadInt32();
                animationSegments.Add(animationSegment);
            }
        }
        frameRate = bw.ReadInt32();
        name = bw.ReadString();
        atlasName = bw.ReadString();
        // A fresh root replaces any earlier tree. LinkChildren then sets parent and clip on every
        // node, and OnEnable links them again.
        root = new SpriteAnimationComponent("root");
        root.LoadFromFile(bw, this);
        LinkChildren(root.childs, root);

        size = new Vector2
        {
            x = bw.ReadSingle(),
            y = bw.ReadSingle()
        };
        // Enum.Parse throws if the stored text is not a WrapMode member name.
        wrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), bw.ReadString(), true);
        // Must follow the reads of root and frameRate, since it derives length, LinearCurve and
        // event times from them.
        OnEnable();
        // Consumes the trailing int written by SaveToFile, so the stream ends after this clip.
        var ver = bw.ReadInt32();  //  保存文件格式的版本

        // OnAtlasIsLoaded receives the atlas; until then no sprite has atlas data.
        if (atlasName != string.Empty)
        {
            WrapAssignDelegate wrap = new WrapAssignDelegate(OnAtlasIsLoaded, new PlaceholderState());
            ResourceHandler.Load(atlasName, wrap, false);
        }
        //声音

        if (World.GetFxVolume() == 0 || !World.isEnableSFX)
            return;
        // Events whose stringParameter is "sound" name a clip path in functionName. Each path not
        // yet cached is requested once. Nothing is preloaded while effects are muted or disabled.
        foreach (var item in events)
        {
            if (item.stringParameter == "sound")
            {
                if (!AudioCache.ContainsKey(item.functionName))
                {
                    string path = item.functionName;
                    // Loads two variants: for example, "hit" becomes "hit_m" and "hit_f". Each
                    // variant is skipped separately if already cached.
                    if (item.FxFlag == EFXflag.eventWithSex)
                    {
                        if (!AudioCache.ContainsKey(path + "_m"))
                        {
                            WrapAssignDelegate wrap1 = new WrapAssignDelegate(OnAudioClipLoaded, path + "_m");
                            UnityEngine.Object uo1 = ResourceHandler.Load(path + "_m", wrap1, false);
                            // Without World.UseResources the returned object is stored at once.
                            // OnAudioClipLoaded ignores keys already present, so a second call for
                            // the same path adds nothing.
                            if (!World.UseResources)
                            {
                                OnAudioClipLoaded(uo1, wrap1);
                            }
                        }

                        if (!AudioCache.ContainsKey(path + "_f"))
                        {
                            WrapAssignDelegate wrap2 = new WrapAssignDelegate(OnAudioClipLoaded, path + "_f");
                            UnityEngine.Object uo2 = ResourceHandler.Load(path + "_f", wrap2, false);
                            if (!World.UseResources)
                            {
                                OnAudioClipLoaded(uo2, wrap2);
                            }
                        }
                    }
                    else
                    {
                        WrapAssignDelegate wrap1 = new WrapAssignDelegate(OnAudioClipLoaded, path);
                        UnityEngine.Object uo1 = ResourceHandler.Load(path, wrap1, false);
                        if (!World.UseResources)
                        {
                            OnAudioClipLoaded(uo1, wrap1);
                        }
                    }
                }
            } 
        }
    }

    //编辑模式直接设置atlas名称并加载 未加载时都会加载
    public void SetAtlas(string _atlasName)
    {
        // Returns early only when an atlas is loaded under the same name. The same name with a
        // null atlas is requested again.
        if (this.atlas != null && this.atlasName == _atlasName)
        {
            return;
        }
        // Switching from one nonempty name to another first unloads the old atlas and clears the
        // caches through Delete.
        if (!string.IsNullOrEmpty(this.atlasName) && this.atlasName != _atlasName)
        {
            this.Delete();
        }
        this.atlasName = _atlasName;
        // Resets the counter so each newly requested atlas gets its full number of reloads.
        this.atlasRetryCount = 0;
        WrapAssignDelegate wrap = new WrapAssignDelegate(new AssignDelegate(this.OnAtlasIsLoaded), new PlaceholderState());
        ResourceHandler.Load(this.atlasName, wrap, false);
    }

    /// <summary>
    /// Each sprite whose bone type is a key gets that texture name. Metadata stored under the same
    /// name overrides its rotation and pivot before SetTexture runs.
    /// </summary>
    public void SetTextures(Dictionary<EBoneType, string> textures)
    {
        Dictionary<string, SpriteMetadata> metadataCache = SpriteAnimationUtility.ReadByteSpritesMetadataInDict();
        List<Sprite> spriteList = this.GetSpriteList();
        foreach (Sprite sprite in spriteList)
        {
            if (textures.ContainsKey(sprite.BoneType))
            {
                if (metadataCache.ContainsKey(textures[sprite.BoneType]))
                {
                    SpriteMetadata metadata = metadataCache[textures[sprite.BoneType]];
                    sprite.rotation = metadata.Rotation;
                    sprite.pivot = metadata.Pivot;
                }
                sprite.SetTexture(textures[sprite.BoneType]);
            }
        }
    }

    /// <summary>
    /// Ignored once atlas is set. While texture or material is missing, counts 0 to 3 each trigger
    /// a reload, four in all; after that the atlas is applied as it is.
    /// </summary>
    public void OnAtlasIsLoaded(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        if (this.atlas == null && assign != null && assign is GameObject)
        {
            this.atlas = ((GameObject)assign).GetComponent<UIAtlas>();
            if (this.atlas.texture == null || this.atlas.spriteMaterial == null)
            {
                if (atlasRetryCount <= 3)
                {
                    this.atlas = null;
                    // Counted before the reload, whose callback may come at once.
                    this.atlasRetryCount++;
                    this.Reload();
                    return;
                }
            }
            this.ApplayAtlas();
        }
    }

    void Reload()
    {
        if (World.UseDebugLog)
        {
            Debug.LogWarning("### Reload Atlas " + this.atlasName + " inc = " + atlasRetryCount);
        }
        WrapAssignDelegate wrap = new WrapAssignDelegate(new AssignDelegate(this.OnAtlasIsLoaded), new PlaceholderState());
        ResourceHandler.Load(this.atlasName, wrap, false);
    }

    /// <summary>
    /// Clears atlas and atlasName, so a later SetAtlas with any name loads again.
    /// </summary>
    internal void Delete()
    {
        SpriteCache.Clear();
        AudioCache.Clear();
        if (atlas != null && atlas.spriteMaterial != null)
        {
            Resources.UnloadAsset(atlas.spriteMaterial.mainTexture);
            Resources.UnloadAsset(atlas.spriteMaterial);
        }


        atlas = null;
        atlasName = string.Empty;
    }

    /// <summary>
    /// The cache key is the path stored in the wrapper's params when the request was made. The
    /// first result for a key wins, and it is cast to AudioClip.
    /// </summary>
    void OnAudioClipLoaded(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        if (!AudioCache.ContainsKey(((string)wd.m_Params)))
        {
            AudioCache.Add(((string)wd.m_Params), (AudioClip)assign);
        }
    }


    /// <summary>
    /// With skipIfPlaing, nothing plays while a GameObject named "Audio: " plus the clip name
    /// exists.
    /// </summary>
    public void PlayFx(string clip_name, EFXflag fxFlag)
    {
        if (World.GetFxVolume() == 0 || !World.isEnableSFX)
            return;
        if (fxFlag == EFXflag.skipIfPlaing && GameObject.Find("Audio: " + clip_name) != null)
            return;
        PlayFx(clip_name);
    }
    /// <summary>
    /// Plays only clips already in AudioCache, and only while the global settings and this clip's
    /// SoundEnable allow it.
    /// </summary>
    public void PlayFx(string clip_name)
    {
        if (World.GetFxVolume() == 0 || !World.isEnableSFX)
            return;
        if (clip_name != null && clip_name != string.Empty && AudioCache.ContainsKey(clip_name) && SoundEnable)
        {
            World.PlayShortFx(AudioCache[clip_name]);
        }
    }

    /// <summary>
    /// Depth-first: each component computes its own curve before its children do.
    /// </summary>
    void CalcCurveRecursive(SpriteAnimationComponent component)
    {
        component.CalcCurve();
        foreach (var comp in component.childs)
        {
            CalcCurveRecursive(comp);
        }
    }

    /// <summary>
    /// For example, 32 frames at 16 fps gives a length of 2 seconds.
    /// </summary>
    public void CalcCurve()
    {
        CalcCurveRecursive(root);
        _length = GetFrameCount(root) * (1f / frameRate);
    }

    /// <summary>
    /// For example, frame 10 at 20 fps gives a time of 0.5 seconds. ResizeEvents changes frame
    /// indices without calling this.
    /// </summary>
    internal void ComputeEventTimes()
    {
        float frame = 1.0f / frameRate;
        Array.ForEach(events, e => e.time = e.frameIndex * frame);
    }

    internal SpriteAnimationComponent FindComponentById(int id)
    {
        return FindComponentById(root, id);
    }

    /// <summary>
    /// Compares id with each component's GetHashCode in preorder and returns the first match, or
    /// null.
    /// </summary>
    private SpriteAnimationComponent FindComponentById(SpriteAnimationComponent comp, int id)
    {
        if (comp.GetHashCode() == id)
            return comp;
        foreach (var child in comp.childs)
        {
            var target = FindComponentById(child, id);
            if (target != null)
                return target;
        }
        return null;
    }

    internal SpriteAnimationComponent FindComponentByName(string name)
    {
        return FindComponentByName(root, name);
    }

    /// <summary>
    /// Exact, case-sensitive match in preorder; the first match wins.
    /// </summary>
    private SpriteAnimationComponent FindComponentByName(SpriteAnimationComponent comp, string name)
    {
        if (comp.name == name)
            return comp;
        foreach (var child in comp.childs)
        {
            var target = FindComponentByName(child, name);
            if (target != null)
                return target;
        }
        return null;
    }


    /// <summary>
    /// Takes the largest fen() value over the whole subtree, so the longest track sets the clip's
    /// frame count.
    /// </summary>
    private int GetFrameCount(SpriteAnimationComponent component)
    {
        int length = component.fen();
        foreach (SpriteAnimationComponent child in component.childs)
        {
            int childLength = GetFrameCount(child);
            if (length < childLength)
                length = childLength;
        }
        return length;
    }

    /// <summary>
    /// For example, 32 frames at 16 fps: length 2, frame 0.0625, framef 33, so LinearCurve runs
    /// from (0, 0) to (2.0625, 33).
    /// </summary>
    void OnEnable()
    {
        root.parent = null;
        root.clip = this;
        LinkChildren(root.childs, root);
        _length = GetFrameCount(root) * (1f / frameRate);
        float length = this.length;
        float frame = 1.0f / frameRate;
        float framef = length / frame + 1;
        LinearCurve = new AnimationLinearCurve(0, 0, length + frame, Mathf.Floor(framef));
        ComputeEventTimes();
    }

    /// <summary>
    /// The parent's path is set before the loop. Each child has parent and clip assigned before its
    /// own fem() call and before recursing into its children.
    /// </summary>
    private void LinkChildren(SpriteAnimationComponent[] childs, SpriteAnimationComponent parent)
    {
        parent._fullPath = parent.fem();
        foreach (SpriteAnimationComponent comp in childs)
        {
            parent.fek(comp);
            comp.parent = parent;
            comp.clip = this;
            comp._fullPath = comp.fem();
            LinkChildren(comp.childs, comp);
        }
    }

    public float length
    {
        get { return _length; }
    }

    /// <summary>
    /// root is rebuilt through the copy constructor, while the events array is the same instance as
    /// the source's. Segments, atlas, caches and isBlankClip are not copied, so the clone has no
    /// atlas until one is set.
    /// </summary>
    public SpriteAnimationClip Clone()
    {
        SpriteAnimationClip clip = (SpriteAnimationClip)CreateInstance(typeof(SpriteAnimationClip));
        clip._length = this._length;
        clip.editorCenterOffset = this.editorCenterOffset;
        clip.events = this.events;
        clip.frameRate = this.frameRate;
        clip.hideFlags = this.hideFlags;
        clip.name = this.name;
        clip.LinearCurve = this.LinearCurve;
        clip.root = new SpriteAnimationComponent(this.root);
        clip.size = this.size;
        clip.wrapMode = this.wrapMode;
        return clip;
    }

    /// <summary>
    /// Preorder over the tree, root's own keyframes included. Each sprite appears once even if
    /// several keyframes share it.
    /// </summary>
    public List<Sprite> GetSpriteList()
    {
        var list = new List<Sprite>();
        CollectSprites(root, list);
        return list;
    }

    private void CollectSprites(SpriteAnimationComponent comp, List<Sprite> list)
    {
        foreach (var keyFrame in comp.keyFrames)
        {
            if ((keyFrame.sprite != null) && (!list.Contains(keyFrame.sprite)))
                list.Add(keyFrame.sprite);
        }

        foreach (var child in comp.childs)
        {
            CollectSprites(child, list);
        }
    }

    /// <summary>
    /// The result's z is always 0.
    /// </summary>
    public Vector3 GetHeadPosition()
    {
        var position = new Vector2();
        AccumulateHeadPosition(root, ref position);
        return new Vector3(position.x, position.y, 0);
    }

    /// <summary>
    /// For every node named "head", ignoring case, adds the first-keyframe position of the node and
    /// of each ancestor up to and including the nearest "body". With no "body" ancestor it adds
    /// ancestors up to root. Several head nodes add together.
    /// </summary>
    private void AccumulateHeadPosition(SpriteAnimationComponent comp, ref Vector2 v)
    {            
        if (comp.name.ToLower() == "head")
        {
            SpriteAnimationComponent item = comp;
            if(item.keyFrames.Length>0)
                v += item.keyFrames[0].position;
            while (item.name.ToLower() != "body")
            {
                item = item.parent;
                if (item == null)
                    break;
                if (item.keyFrames.Length > 0)
                    v += item.keyFrames[0].position;
            }
        }

        foreach (var child in comp.childs)
        {
            AccumulateHeadPosition(child, ref v);
        }
    }

    /// <summary>
    /// Shifts every segment bound at or after the index by delta. For example, inserting 2 frames
    /// at index 5 turns segment 3–8 into 3–10. A negative delta moves bounds back for deletions.
    /// </summary>
    public void ResizeSegments(int delta, int currKeyFrameIndex)
    {
        if (animationSegments == null)        
            return;
        if (animationSegments.Count == 0)
            return;

        foreach (var segment in animationSegments)
        {
            if (segment.startKeyFrame >= currKeyFrameIndex)
                segment.startKeyFrame += delta;
            if (segment.endKeyFrame >= currKeyFrameIndex)
                segment.endKeyFrame += delta;
        }
    }

    /// <summary>
    /// Same shift for event frame indices; event times stay stale until ComputeEventTimes runs.
    /// </summary>
    public void ResizeEvents(int delta, int currKeyFrameIndex)
    {
        if (events == null)
            return;
        if (events.Length == 0)
            return;

        foreach (var e in events)
        {
            if (e.frameIndex >= currKeyFrameIndex)
                e.frameIndex += delta;
        }
    }

    public bool ContainsSegment(string segmentName)
    {
        if (animationSegments == null)
            return false;

        if (animationSegments.Count == 0)
            return false;

        foreach (var segment in animationSegments)
        {
            // Both names are trimmed and lowercased, so " Attack " matches "attack".
            if (segment.name.Trim().ToLower() == segmentName.Trim().ToLower())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 保存KeyFrame初始值，方便读取xml使用
    /// </summary>
    public void StoreKeyFrames()
    {
        // Collects keyframes starting from root's children and calls Store on each.
        // ReStoreKeyFrames builds the same list and calls Restore.
        if (!isBlankClip)
            return;

        SpriteAnimationComponent[] spriteAnimationComponent = null;
        List<SpriteAnimationKeyFrame> spriteAnimationKeyFrame = null;

        if (isBlankClip)
        {
            spriteAnimationComponent = root.childs;
            spriteAnimationKeyFrame = new List<SpriteAnimationKeyFrame>();
            SpriteAnimationUtility.GetKeyFrameList(spriteAnimationComponent, spriteAnimationKeyFrame);
        }

        foreach (var item in spriteAnimationKeyFrame)
        {
            item.Store();
        }
    }
    /// <summary>
    /// 还原KeyFrame初始值，方便读取xml使用
    /// </summary>
    public void ReStoreKeyFrames()
    {
        if (!isBlankClip)
            return;

        SpriteAnimationComponent[] spriteAnimationComponent = null;
        List<SpriteAnimationKeyFrame> spriteAnimationKeyFrame = null;

        if (isBlankClip)
        {
            spriteAnimationComponent = root.childs;
            spriteAnimationKeyFrame = new List<SpriteAnimationKeyFrame>();
            SpriteAnimationUtility.GetKeyFrameList(spriteAnimationComponent, spriteAnimationKeyFrame);
        }

        foreach (var item in spriteAnimationKeyFrame)
        {
            item.Restore();
        }
    }
    /// <summary>
    /// A per-clip switch that PlayFx checks in addition to the global volume and effects setting.
    /// </summary>
    public bool SoundEnable = true;

    public Transform eventReciever;

    /// <summary>
    /// SetAtlas resets it; OnAtlasIsLoaded checks and increments it.
    /// </summary>
    private int atlasRetryCount; //  计数，重试次数，尝试加载 依赖的资源
}
