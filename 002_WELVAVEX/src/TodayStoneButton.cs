/*
 * Switches a stone button between an available and an unavailable look; On and Off both start from
 * Init's neutral state, so nothing from the earlier state remains.
 */
using UnityEngine;

public class TodayStoneButton : MonoBehaviour {
	public GameObject onStoneIcon ;
	public GameObject onFlashSprite;
	public GameObject onSelectSprite;
	public GameObject offStoneIcon;
	public UILabel topOnOffLabel;
	public UILabel bottomOnOffLabel;
	public UISprite backgroundSprite;
	
	public Color onBackgoundColor;
	
	public void Init()
	{
		onStoneIcon.SetActive(false);
		offStoneIcon.SetActive(false);
		onFlashSprite.SetActive(false);
		onSelectSprite.SetActive(false);
		
		// Dark grey background at 41/255 per channel; On replaces it, Off keeps it.
		backgroundSprite.color = new Color( 41.0f / 255.0f , 41.0f / 255.0f , 41.0f / 255.0f ) ;
		
		topOnOffLabel.color = Color.white;
		bottomOnOffLabel.color = Color.white;
	}
	
	public void On()
	{
		Init();
		onStoneIcon.SetActive(true);
		onFlashSprite.SetActive(true);
		onSelectSprite.SetActive(true);
		backgroundSprite.color = onBackgoundColor ;
		topOnOffLabel.text = TableManager.ParseUICode("Tower_Available_1") ;
	}
	
	public void Off()
	{
		Init();
		// Off greys both labels at 93/255; neither state sets the bottom label text.
		topOnOffLabel.color = new Color( 93.0f / 255.0f , 93.0f / 255.0f , 93.0f / 255.0f );
		bottomOnOffLabel.color = new Color( 93.0f / 255.0f , 93.0f / 255.0f , 93.0f / 255.0f );
		offStoneIcon.SetActive(true) ;		
		topOnOffLabel.text = TableManager.ParseUICode("Tower_Available_2") ;
	}
}
