// Stand-in for NGUI (Tasharen's UI package): the widget base and UITexture, keeping their state.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;

    public Color color { get => mColor; set => mColor = value; }
    public float alpha { get => mColor.a; set => mColor.a = value; }
}

public class UIBasicSprite : UIWidget { }

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
}
