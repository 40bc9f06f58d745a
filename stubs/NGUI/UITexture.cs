// Stand-in for NGUI's UITexture: a widget showing a whole texture, kept as a value.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField]
	Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
