/*
 * Binds a string array to a wrap-content list. Awake sets the index range from the scroll
 * direction, and each item is filled or hidden as it is initialized.
 */
using UnityEngine;

public class UIWrapContent_Sample_NonGrid : MonoBehaviour
{
	public string[] ArrData;
	public UIScrollView ScrollView;
	public UIWrapContent WrapContent;
	
	void Awake()
	{
		WrapContent.onInitializeItem = OnInitializeItem;
		// A horizontal list sets maxIndex to length-1; a vertical one sets minIndex to
		// -(length-1). Five entries give 4 or -4.
		if(ScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			WrapContent.maxIndex = ArrData.Length-1;
		}
		else if(ScrollView.movement == UIScrollView.Movement.Vertical)
		{
			WrapContent.minIndex = -(ArrData.Length-1);
		}
	}
	
	void Start()
	{
	}
	
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		Debug.LogWarning(go.name +", "+ wrapIndex + ", " + realIndex);
		// Vertical indices arrive negative and pass this check. Mathf.Abs maps -4, for example, to
		// ArrData[4].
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
