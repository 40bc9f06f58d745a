/*
 * Shows a busy overlay whose background collider takes input, and after a delay animates a slider
 * back and forth. ShowIndicator reuses the open panel or shows a new one, calls Reset with a type,
 * and sets the animation delay. Update polls on real time and hides the panel once bEnd is set and
 * the minimum display time has passed.
 */
using UnityEngine;

public class IndicatorPanel : BasePanel 
{
    public GameObject aniGroup;
	public GameObject backGround;
	public UISlider slider;
	public UISprite Image;
	
	private float sliderValue = 0f;
	private float StartTime;
	private float LastUpdateTime = 0;
	
	[HideInInspector]
	public bool bEnd = false;
	[HideInInspector]
	public float UpdateTime = 0.01f;
	[HideInInspector]
	public float MinLimitTime = 0.5f;
	[HideInInspector]
	public float MinAniDelayTime = 0.5f;
	
	private int IndicatorType = 2;
	
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
		
		Reset();
    }
	
	/// <summary>
	/// Restarts all timing from now and re-enables the background collider. Types 0, 1 and 4 make
	/// the background almost transparent (alpha 0.01), but it still takes input. Any other type
	/// keeps alpha 0.7.
	/// </summary>
	public void Reset(int _IndicatorType = 2)
	{
		sliderValue = 0f;
		StartTime = Time.realtimeSinceStartup;
		this.bEnd = false;
		this.backGround.collider.enabled = true;
		this.backGround.GetComponent<UISprite>().alpha = 0.7f;
		this.aniGroup.SetActive(false);
		
		IndicatorType = _IndicatorType;
		if (IndicatorType == 0 || IndicatorType == 4)
		{
			this.backGround.GetComponent<UISprite>().alpha = 0.01f;
		}
		else if(IndicatorType == 1)
		{
			this.backGround.GetComponent<UISprite>().alpha = 0.01f;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		float update_time = UpdateTime;
		
		// Real time is used, so Time.timeScale changes do not slow the indicator. The work runs at
		// most once per UpdateTime seconds.
		if( Time.realtimeSinceStartup - LastUpdateTime > update_time )
		{
			LastUpdateTime = Time.realtimeSinceStartup;
	
			// Setting bEnd alone is not enough: the panel stays up until at least MinLimitTime
			// seconds have passed since Reset.
			if(bEnd && (Time.realtimeSinceStartup - StartTime) > MinLimitTime)
	        {
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDICATOR_PANEL);
	        }
	
			// Type 1 never shows the animation group, so it only blocks input.
			if(IndicatorType != 1
				&& (Time.realtimeSinceStartup - StartTime) > MinAniDelayTime )
			{
				aniGroup.SetActive(true);
				sliderValue += 0.03f;
		
				float invert_value = sliderValue;
				
				// sliderValue climbs by 0.03 per tick from 0 to 2, and the part above 1 is
				// mirrored. For example, 1.3 gives a displayed value of 0.7 with the image
				// inverted. Past 2 it wraps back to 0.
				if( sliderValue > 2f )
				{
					sliderValue = 0f;
					invert_value = sliderValue;
				}
				else if( sliderValue > 1f )
				{
					this.Image.invert = true;
					invert_value = 1f - (sliderValue - 1f);
				}
				else
				{
					this.Image.invert = false;
				}
				
				slider.value = invert_value;
			}
		}
		
	}
	
	public static GameObject ShowIndicator(int IndicatorType, float minAniDelayTime = -1f)
	{
		// -1 means no delay was given. The table value is used if it exists, otherwise 0.
		if( -1f == minAniDelayTime )
		{
			if( null != TableManager.GetFixCByParameter("Dragon_Loading_Floating_Time") )
				minAniDelayTime = TableManager.GetFixCByParameter("Dragon_Loading_Floating_Time").Value;
			else
				minAniDelayTime = 0.0f;
		}
		
		// If the panel is already open it is reused rather than shown again.
		GameObject obj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INDICATOR_PANEL);
		if ( obj == null )
		{
			obj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INDICATOR_PANEL);
	        
		}
		IndicatorPanel component = obj.GetComponent<IndicatorPanel>();
		component.Reset(IndicatorType);
		
		// Reset leaves these fields alone, so they are set after it to apply this call's values.
		component.MinAniDelayTime = minAniDelayTime;
		component.MinLimitTime = 0.5f;
		
		return obj;
	}
}
