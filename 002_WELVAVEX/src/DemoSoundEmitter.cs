/*
 * Maps UI event names to SoundManager calls: four names play a sound key through
 * SoundManager.instance and "Stop" stops all sounds; any other name does nothing.
 */
using UnityEngine;

public class DemoSoundEmitter : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void PressEventHandler(string strEventName)
	{
		switch(strEventName)
		{
		case "BGM_01":
			SoundManager.instance.PlaySoundsByKey("SoundKey_BGM_01");
			break;
		case "BGM_02":
			SoundManager.instance.PlaySoundsByKey("SoundKey_BGM_02");
			break;
		case "Ambient_01":
			SoundManager.instance.PlaySoundsByKey("SoundKey_Ambient_01");
			break;
		// The event name and the key differ here: "3DSolid_01" plays "SoundKey_Solid_01".
		case "3DSolid_01":
			SoundManager.instance.PlaySoundsByKey("SoundKey_Solid_01");
			break;
		case "Stop":
			SoundManager.instance.StopAllSounds();
			break;
		case "Mute":
			break;
		}
	}
}
