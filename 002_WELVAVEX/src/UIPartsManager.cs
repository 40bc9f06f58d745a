/*
 * Stacks UI parts vertically and sizes a background sprite around them. Parts are registered
 * through CreateToAddParts or AddParts, or taken from the direct children when none are
 * registered. RePosition lays them out top to bottom around local y = 0, using each part's
 * GroupSizeHelper size, then clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPartsManager : MonoBehaviour
{
	public UISprite BackGround;

	public Vector2 BackgorundSize;

	public float BgPlusScaleY;
	public float BgPlusPosY;
	public float BgPlusScaleX;
	public float BgPlusPosX;

	List<GameObject> PartsList = new List<GameObject>();

	bool BgBasePosSet;
	Vector3 BgBasePos;

	/// <summary>
	/// Need GroupSizeHelper Component
	/// </summary>
	public GameObject CreateToAddParts(GameObject Part)
	{
		if (Part.GetComponent<GroupSizeHelper>() == null)
		{
			return null;
		}

		GameObject Groups = NGUITools.AddChild(gameObject, Part);

		PartsList.Add(Groups);

		return Groups;
	}

	public GameObject AddParts(GameObject Part)
	{
		if (Part.GetComponent<GroupSizeHelper>() == null)
		{
			return null;
		}

		PartsList.Add(Part);

		return Part;
	}

	/// <summary>
	/// Need GroupSizeHelper Component
	/// </summary>
	public void RePosition()
	{
		// With no registered parts, every direct child is used, so each child needs a
		// GroupSizeHelper.
		if (PartsList.Count <= 0)
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				PartsList.Add(transform.GetChild(i).gameObject);
			}
		}

		Vector2 TotalPartSized = TotalPartSize(PartsList.ToArray());

		int Count = PartsList.Count;

		float DownSum = 0;

		for (int i = 0; i < Count; ++i)
		{
			// Two parts of heights 100 and 50 give a total of 151, since TotalPartSize starts at
			// 1. The top edge is then 75.5, so the centers sit at 25.5 and -49.5.
			float PartSizeY = PartsList[i].GetComponent<GroupSizeHelper>().Size.y;

			PartsList[i].transform.localPosition = Variable.GetVector3(0, TotalPartSized.y / 2 - (DownSum + (PartSizeY / 2)), -5f);
			DownSum += PartSizeY;
		}

		if (BackGround != null)
		{
			Transform BgTrans = BackGround.transform;

			Vector2 BgSize = Variable.GetVector2(TotalPartSized.x + BgPlusScaleX, TotalPartSized.y + BgPlusScaleY);

			BackGround.width = (int)BgSize.x;
			BackGround.height = (int)BgSize.y;
			BackgorundSize.x = (int)BgSize.x;
			BackgorundSize.y = (int)BgSize.y;

			// The offset is added to the position the background had before the first call.
			if (!BgBasePosSet)
			{
				BgBasePos = BgTrans.localPosition;
				BgBasePosSet = true;
			}
			BgTrans.localPosition = BgBasePos + Variable.GetVector3(BgPlusPosX, BgPlusPosY, 0);
		}

		// After clearing, the next call reads all children again unless parts are registered
		// first.
		PartsList.Clear();
	}

	Vector2 TotalPartSize(GameObject[] objs)
	{
		// Starting from Vector2.one keeps the width at least 1 and adds 1 to the summed height.
		// SetGruopSize runs on each part before its Size is read.
		Vector2 Result = Vector2.one;

		foreach (GameObject Result1 in objs)
		{
			Result1.GetComponent<GroupSizeHelper>().SetGruopSize();

			if (Result.x < Result1.GetComponent<GroupSizeHelper>().Size.x)
			{
				Result.x = Result1.GetComponent<GroupSizeHelper>().Size.x;
			}

			Result.y = Result.y + Result1.GetComponent<GroupSizeHelper>().Size.y;
		}

		return Result;
	}
}
