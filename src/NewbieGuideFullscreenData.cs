/*
 * Immutable settings for one full-screen newbie guide step: mask and box visibility, the left
 * flag, box height and position, dialogue text, envoy position and whether an effect plays.
 */
using UnityEngine;

public class NewbieGuideFullscreenData
{
    public bool IsShowMask {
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

    public bool IsNeedEffect {
        get;
        private set;
    }

    /// <summary>
    /// Every property is set once here, and isEffect defaults to true when omitted.
    /// </summary>
    public NewbieGuideFullscreenData(bool showMask, bool showBox, bool left, float height, string desc, Vector2 box, Vector2 hero, bool isEffect = true)
    {
        IsShowMask = showMask;
        IsShowBox = showBox;
        IsLeft = left;
        BoxHeight = height;
        DialogueContent = desc;
        BoxPos = box;
        EnvoyPos = hero;
        IsNeedEffect = isEffect;
    }
} 
