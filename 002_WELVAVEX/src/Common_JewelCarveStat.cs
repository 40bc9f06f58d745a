/*
 * Shows one stat row whose pair of buttons toggles the isAbleCarve flag, or an empty placeholder
 * once Empty is called. Clicking the visible AbleButton runs UnuseCarve, and clicking UnAbleButton
 * runs UseCarve. Each of these flips the flag, recolors the label and swaps which button is shown,
 * then fires the "UpdateCarveCount" event so listeners can recount. SetStat stores the stat value
 * and syncs the buttons to the current flag.
 */
using UnityEngine;
using RowDataContainer;

public class Common_JewelCarveStat :MonoBehaviour
{
	public GameObject StatGroup;
	public UISprite StatIcon;
	public UISprite StatIconBg1;
	public UISprite StatIconBg2;
	public UILabel StatLabel;

	public GameObject AbleButton;
	public GameObject UnAbleButton;

	public GameObject EmptyGroup;
	public UILabel EmptyLabel;

	[HideInInspector]
	public bool isAbleCarve = true;
	[HideInInspector]
	public int JewelInfoStat = -1;

	void Awake()
	{
		StatGroup.SetActive(true);
		EmptyGroup.SetActive(false);
		StatLabel.color = Variable.GetColor (232, 199, 116);

		UIEventListener.Get(AbleButton).onClick = (go) => { UnuseCarve(); };
		UIEventListener.Get(UnAbleButton).onClick = (go) => { UseCarve (); };
		EmptyLabel.text = TableManager.ParseUICode("Jewel_Craft_02");

		AbleButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_05");
		UnAbleButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_06");
	}

	public void SetStat(int jewelInfoStat, int jewelSuperGrade)
	{
		JewelInfoStat = jewelInfoStat;

		// Exactly one of the two buttons is visible and it matches the flag, so the next click
		// always flips the flag.
		AbleButton.SetActive(isAbleCarve);
		UnAbleButton.SetActive(!isAbleCarve);
	}

	public void Empty()
	{
		StatGroup.SetActive(false);
		EmptyGroup.SetActive(true);
		isAbleCarve = false;
	}

	public void UseCarve()
	{
		isAbleCarve = true;
		StatLabel.color = Variable.GetColor(255, 255, 255);

		AbleButton.SetActive(isAbleCarve);
		UnAbleButton.SetActive(!isAbleCarve);

		EventListener.TriggerEvent("UpdateCarveCount");
	}
	public void UnuseCarve()
	{
		isAbleCarve = false;
		StatLabel.color = Variable.GetColor(232, 199, 116);

		AbleButton.SetActive(isAbleCarve);
		UnAbleButton.SetActive(!isAbleCarve);

		EventListener.TriggerEvent("UpdateCarveCount");
	}


}
