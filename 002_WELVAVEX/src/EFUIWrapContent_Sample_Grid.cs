/*
 * Binds a string array to a wrap-content list, filling each item from the data and hiding items
 * past its end.
 */
using UnityEngine;

public class EFUIWrapContent_Sample_Grid : MonoBehaviour
{
	public string[] ArrData;
	public EFUIWrapContent WrapContent;
	
	void Awake()
	{
		WrapContent.onInitializeItem = OnInitializeItem;
		WrapContent.SetMinMaxIndex(ArrData.Length);
	}
	
	void Start()
	{
	}
	
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		Debug.LogWarning(go.name +", "+ wrapIndex + ", " + realIndex);
		// Any index below the data length passes, including negatives. Mathf.Abs then maps -2, for
		// example, to ArrData[2].
		if(ArrData.Length > realIndex)
		{
			go.SetActive(true);
			UILabel item = go.GetComponentInChildren<UILabel>();
			if(null != item)
			{
				item.text = ArrData[Mathf.Abs(realIndex)].ToString();					
			}
			
			go.name = ArrData[Mathf.Abs(realIndex)].ToString();
		}
		else
		{
			go.SetActive(false);
		}
	}
}
