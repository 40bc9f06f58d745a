/*
 * Shows one stat as a single "name : formatted value" label line.
 */
using UnityEngine;

public class StatInfoListItem : BaseUIObject {
	

	public UILabel statLabel;
	
	public void Set(string key, float value){
		statLabel.text = Util.GetStatValueString(key) + " : " + TypeConverter.GetValToTypeString(key, value, false);
	}
}
