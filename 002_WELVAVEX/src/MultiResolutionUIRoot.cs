/*
 * Keeps a UIRoot fitting either width or height, chosen by whether the reference aspect ratio is
 * wider than the screen, and rechecks every frame for a screen size change.
 */
using UnityEngine;

public class MultiResolutionUIRoot : MonoBehaviour
{
	// 1280 x 720
	// 1280 x 800
	// 1280 x 648
	// 960 x 540
	// 960 x 600
	// 960 x 486
	// 1280 x 1024
	// 960 x 768

	private UIRoot CachedUIRoot;
	private int beforeWidth;
	private int beforeHeight;
	
	public int manualWidth = 1280;
	public int manualHeight = 800;

	void Start ()
	{
		CachedUIRoot = GetComponent<UIRoot>();
		
		beforeWidth = manualWidth;
		beforeHeight = manualHeight;
		
		InitMultiResolution();
	}

	void InitMultiResolution()
	{
		CachedUIRoot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;
		
		SetCurrentResolution();
	}

	void SetCurrentResolution()
	{
		// The stored size starts at manualWidth by manualHeight, so a screen of exactly that size
		// never sets the flags. With the defaults, 1280 by 720 has a ratio of 1.78, above 1.6, so
		// height is fitted.
		if (beforeWidth != Screen.width || beforeHeight != Screen.height)
		{
			float fManual = ((float)manualWidth / (float)manualHeight);
			float fScreen = ((float)Screen.width / (float)Screen.height);

			if (fManual > fScreen)
			{
				CachedUIRoot.fitWidth = true;
				CachedUIRoot.fitHeight = false;
			}
			else
			{
				CachedUIRoot.fitWidth = false;
				CachedUIRoot.fitHeight = true;
			}
			
			beforeWidth = Screen.width;
			beforeHeight = Screen.height;
		}
	}

	void Update()
	{
		SetCurrentResolution();
	}
}
