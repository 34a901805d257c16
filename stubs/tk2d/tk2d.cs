// Stand-in for the 2D Toolkit (tk2d) plug-in: sprites, a text mesh and the UI pieces the game's
// scripts touch. Nothing is drawn; sprite ids come from one shared name table in first-use order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dSprite : Component
{
    /// <summary>The shared sprite name table: a name's id is its index.</summary>
    public static readonly List<string> names = new List<string>();

    public int spriteId = -1;
    public Color color = Color.white;
    internal override bool bringsRenderer { get { return true; } }

    public int GetSpriteIdByName(string name)
    {
        if (!names.Contains(name)) names.Add(name);
        return names.IndexOf(name);
    }

    public void SetSprite(string name) { spriteId = GetSpriteIdByName(name); }
}

public class tk2dSlicedSprite : tk2dSprite { }

public class tk2dTextMesh : Component
{
    public string text;
    /// <summary>The text as last committed (shown).</summary>
    public string shown;
    internal override bool bringsRenderer { get { return true; } }

    public void Commit() { shown = text; }
}

public class tk2dUIToggleButton : Component
{
    public bool IsOn;
}

public class tk2dUIMask : Component { }

public class tk2dUIScrollableArea : Component
{
    public Transform contentContainer;
    public float ContentLength;

    /// <summary>The extent along x of the content's children.</summary>
    public void MeasureContentLength()
    {
        var xs = Enumerable.Range(0, contentContainer.childCount).Select(i => contentContainer.GetChild(i).position.x).ToList();
        ContentLength = xs.Count == 0 ? 0 : xs.Max() - xs.Min();
    }
}
