// Stand-in for 2D Toolkit's sprites, text mesh and camera: they keep the sprite name, colour, scale and text the code sets.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name = "";
}

public class tk2dSpriteCollectionData
{
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    tk2dSpriteDefinition current = new tk2dSpriteDefinition();
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public tk2dSpriteCollectionData Collection;
    public int SortingOrder { get; set; }

    public tk2dSpriteDefinition CurrentSprite { get { return current; } }

    /// <summary>
    /// Any name is accepted here, while 2D Toolkit rejects names missing from the collection.
    /// </summary>
    public void SetSprite(string spriteName)
    {
        current = new tk2dSpriteDefinition { name = spriteName };
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dAnimatedSprite : tk2dSprite
{
    /// <summary>
    /// This is empty here, while 2D Toolkit pauses the playing clip.
    /// </summary>
    public void Pause()
    {
    }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";
}

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor { get; set; } = 1f;
}
