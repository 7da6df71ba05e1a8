/*
 * Immutable settings for one normal newbie guide step. Beyond the full-screen fields, it carries a
 * local position, a border size, an Adaptive value, an IosOffectPos vector and skip data.
 */
using UnityEngine;

public class NewbieGuideNormalData
{

    public bool IsShowMask {
        get;
        private set;
    }
    public Vector3 LocalPos { 
        get; 
        private set;
    }

    public Vector2 BorderSize { 
        get; 
        private set; 
    }

    public bool IsShowBox { 
        get;
        private set;
    }

    public bool IsLeft { 
        get;
        private set;
    }

    public float BoxHeight {
        get;
        private set;
    }

    public string DialogueContent { 
        get; 
        private set; 
    }

    public Vector2 BoxPos { 
        get; 
        private set;
    }

    public Vector2 EnvoyPos { 
        get; 
        private set; 
    }

    public int Adaptive {
        get;
        private set;
    }

    public Vector4 IosOffectPos {
        get;
        private set;
    }

    public bool IsSkip {
        get;
        private set;
    }

    public int SkipTriggerId {
        get;
        private set;
    }

    public bool IsNeedEffect {
        get;
        private set;
    }

    /// <summary>
    /// Arguments map in order onto the properties: pos to LocalPos, size to BorderSize, hero to
    /// EnvoyPos, offectPos to IosOffectPos and triggerId to SkipTriggerId. The setters are private,
    /// so values cannot change after construction, and isEffect defaults to true.
    /// </summary>
    public NewbieGuideNormalData(bool showMask, Vector3 pos, Vector2 size, bool showBox, bool left, float height, string desc, Vector2 box, Vector2 hero, int adaptive, Vector4 offectPos, bool skip, int triggerId,bool isEffect=true)
    {
        IsShowMask = showMask;
        LocalPos = pos;
        BorderSize = size;
        IsShowBox = showBox;
        IsLeft = left;
        BoxHeight = height;
        DialogueContent = desc;
        BoxPos = box;
        EnvoyPos = hero;
        Adaptive = adaptive;
        IosOffectPos = offectPos;
        IsSkip = skip;
        SkipTriggerId = triggerId;
        IsNeedEffect = isEffect;
    }
}
