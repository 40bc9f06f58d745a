/*
 * Holds one country's server list and shows the country name on both the selected and the
 * unselected label.
 */
using UnityEngine;
using WELVAVEX;

public class ServerSelectCountryListItem : BaseUIObject {

	public UILabel countryLabel;
	public UILabel countryUnSelectLabel;
	public ServerGroup.ServerList serverList;	

	public void Set(string str, ServerGroup.ServerList serverList)
	{
		this.serverList = serverList;
		countryLabel.text = str;
		countryUnSelectLabel.text = str;
	}
}
