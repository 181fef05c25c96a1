// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel): they hold their values, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // The nearest rect above this one
    public UIRect parent => transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent);
}

// Nothing is drawn here, so a widget never has a draw call
public class UIDrawCall
{
    public int renderQueue;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100, height = 100;

    public override float alpha { get { return color.a; } set { color.a = value; } }
    public UIDrawCall drawCall => null;

    // Widgets sit on whole pixels
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}

public class UILabel : UIWidget
{
    string m_text = "";
    public int fontSize = 16;
    public Color effectColor = Color.black, gradientTop = Color.white, gradientBottom = Color.white;

    public string text { get { return m_text; } set { m_text = value ?? ""; } }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally }

    public Flip flip;
    float m_fill = 1f;

    public float fillAmount { get { return m_fill; } set { m_fill = Mathf.Clamp01(value); } }
}

public class UISpriteData
{
    public int paddingLeft, paddingRight;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;

    // Art is a blank placeholder: the sprite has no padding
    public UISpriteData GetAtlasSprite() => new UISpriteData();
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}

public class UIPanel : UIRect
{
    float m_alpha = 1f;
    public int depth;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion;

    public override float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
}

// Springs a scroll view's panel back into place; nothing is dragged here, so it only stands enabled or not
public class SpringPanel : MonoBehaviour
{
}
