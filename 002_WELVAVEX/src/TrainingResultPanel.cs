/*
 * Shows the results of a training run by adding one list item for each character in the relayed
 * dictionary and a message built from the character count. When the panel is destroyed, it asks
 * the open training panel to start its upgrade animation.
 */
using UnityEngine;
using System.Collections.Generic;


public class TrainingResultPanel : BasePanel
{
	public GameObject CharacterPref;
	public GameObject CharacterListRoot;

	public UILabel descLabel;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// The relay value must be this exact dictionary type, or the cast throws; only its values
		// are used and the keys are ignored.
		Dictionary<string, WELVAVEX.EFTrainGainExp.Ack.Character> chars = (Dictionary<string, WELVAVEX.EFTrainGainExp.Ack.Character>)data.relayValue;

		foreach(WELVAVEX.EFTrainGainExp.Ack.Character character in chars.Values)
		{
			GameObject listItem = NGUITools.AddChild(CharacterListRoot, CharacterPref);
			listItem.GetComponent<TrainingResultListItem>().Set(character);
		}

		descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Training_UI_38"), chars.Count.ToString());
	}

	public override void OnEscape()
	{
		CloseClick();
	}

	public override void Destroy()
	{
		base.Destroy();

		// When no GameManager instance exists, the training panel lookup is skipped.
		if(!Singleton<GameManager>.HasReferences())
			return;

		var mainHero = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL);
		if(mainHero != null)
			mainHero.GetComponent<TrainingPanel_N>().StartUpgradeAni();
	}
}
