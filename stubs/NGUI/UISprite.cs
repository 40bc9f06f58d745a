// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas by name; the name, atlas
// and fill values are kept, nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	public float fillAmount = 1f;
	public bool invert;
	// Project addition to the toolkit: draws the sprite in grey.
	public bool isGray;

	public override Texture mainTexture
	{
		get { return atlas != null ? atlas.texture : null; }
		set { }
	}

	public void MakePixelPerfect(float sizeRatio)
	{
	}
}
