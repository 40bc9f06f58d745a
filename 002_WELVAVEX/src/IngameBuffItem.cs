/*
 * One icon slot that stacks several stat buffs. AddBuff and RemoveBuff keep the list and the count
 * label in step, and BuffRemainTime adds up the stack's remaining time.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameBuffItem : MonoBehaviour
{
	#region Member variables..
	public UISprite IconSprite;
	public UILabel CountLabel;
	List<LDAffector_StatBuff> buffList = new List<LDAffector_StatBuff>();
	#endregion

	#region Punction member functions..
	public void AddBuff(LDAffector_StatBuff NewBuff)
	{
		buffList.Add(NewBuff);
		// The count appears only for two or more buffs; with a single buff the label is blank.
		CountLabel.text = (buffList.Count <= 1) ? string.Empty : buffList.Count.ToString();
	}
	public bool RemoveBuff(LDAffector_StatBuff NewBuff)
	{
		buffList.Remove(NewBuff);
		CountLabel.text = (buffList.Count <= 1) ? string.Empty : buffList.Count.ToString();
		// A false result means the slot has no buffs left.
		if (buffList.Count > 0)
			return true;
		return false;
	}
	public float BuffRemainTime
	{
		get
		{
			float fRemainTime = 0.0f;
			for(int i = 0; i < buffList.Count; ++i)
			{
				// A remaining time of -1 or less counts as 999.9, so one such buff plus one with
				// 5.0 left gives 1004.9.
				if (buffList[i].fRemainTime <= -1.0f)
					fRemainTime += 999.9f;
				else
					fRemainTime += buffList[i].fRemainTime;
			}
			return fRemainTime;
		}
	}
	#endregion
}
