using UnityEngine;
using System.Collections.Generic;

public class ChangeAtlas : MonoBehaviour 
{
	//바꿀 대상 Panel, changePanel, Source Panel에 모두 일치 시켜줌.(일치 시키지 않으면 안뜸.)
	public List<GameObject> PanelList = new List<GameObject>();
	//바꿔칠 atlas
	public List<UIAtlas> AtlasList = new List<UIAtlas>();
	
}
