/*
 * Keeps buffs in per-type lists for one Owner Controller. AttachBuff rolls a probability, adds a
 * new Buff under its type and starts it with Owner as target; the per-frame Update detaches
 * expired or targetless buffs and updates the rest. Each removal calls OnDetach before dropping
 * the buff.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffController : MonoBehaviour
{
    public	Controller							Owner;
	public	Dictionary<TypeConverter.TYPE, List<Buff>> BuffList	=  new Dictionary<TypeConverter.TYPE, List<Buff>>();

	/// <summary>
	/// True only if the type's list holds a buff; an emptied list left in the dictionary counts as
	/// absent.
	/// </summary>
	public bool GetType(TypeConverter.TYPE CheckType)
	{
		if(BuffList.ContainsKey(CheckType) == true)
		{
			if(BuffList[(CheckType)].Count > 0)
			{
				return true;
			}
		}
		
		return false;
	}

	public Buff GetBuff(TypeConverter.TYPE CheckType)
	{
		if(BuffList.ContainsKey(CheckType) == true)
		{
			if(BuffList[(CheckType)].Count > 0)
			{
				return BuffList[(CheckType)][0];
			}
		}
		
		return null;
	}

	public void DetachBuffAll(bool bForce = false)
	{
		foreach(List<Buff> subBuffList in BuffList.Values)
		{
			for(int i=0; i<subBuffList.Count; i++)
			{
				// Without bForce only cancelable buffs go; i-- keeps the index on the element
				// shifted into the removed slot.
				if(subBuffList[i].bCancelable == true || bForce == true)
				{
					subBuffList[i].OnDetach();
					subBuffList.RemoveAt(i);
					i--;
				}
			}
		}
	}
	public void DetachBuffByType(TypeConverter.TYPE CheckType, bool bForce = false)
	{
		if(BuffList.ContainsKey(CheckType) == true)
		{
			if(BuffList[(CheckType)].Count > 0)
			{
				for(int i=0; i<BuffList[(CheckType)].Count; i++)
				{
					if(bForce || BuffList[(CheckType)][i].bCancelable)
					{
						BuffList[(CheckType)][i].OnDetach();
						BuffList[(CheckType)].RemoveAt(i);
						// Removes just the first matching buff of the type, then stops.
						return;
					}
				}
			}
		}
	}

	public void AttachBuff(Controller Caster, TypeConverter.TYPE NewType, object[] oValues, float ContinousTime, float UseProbability = 1.0f, bool bCancelable = true, GameObject Effect = null, float Cycle = 0.0f)
	{
		if(Owner == null)
		{
			return;
		}

		// A roll at or above UseProbability rejects the buff: with 0.3, a roll of 0.5 rejects and
		// 0.2 attaches. The passed effect is destroyed since no buff will hold it.
		if(UseProbability <= Util.GetRandomValue(0.0f, 1.0f))
		{
			// Must Remove Effect Object..
			if(Effect != null)
			{
				ResourceManager.Destroy(Effect, 0f);
			}

			return;
		}
		
		Buff NewBuff														=  new Buff();

		if(BuffList.ContainsKey(NewType) == false)
		{
			BuffList.Add(NewType, new List<Buff>());
		}

		BuffList[(NewType)].Add(NewBuff);

		NewBuff.OnAttach(Caster, Owner, NewType, oValues, ContinousTime, bCancelable, Effect, Cycle);
	}

	private void Update()
	{
		foreach (List<Buff> subBuffList in BuffList.Values) {
						for (int Idx = 0; Idx < subBuffList.Count; Idx++)
								if (subBuffList [Idx] != null) {
										// A buff is removed when it has expired or when it has
										// no target; any other buff
										// keeps updating.
										if ((subBuffList [Idx].ContinousTime != 0.0f && Time.time - subBuffList [Idx].AttachTime > subBuffList [Idx].ContinousTime)
											|| subBuffList [Idx].IsDetach()) {				// Check exception..					Target is destroyed..
												// A ContinousTime of 0 never expires by time; with
												// AttachTime 10 and ContinousTime 5, the buff
												// detaches once Time.time passes 15.
												subBuffList [Idx].OnDetach ();

												if (subBuffList.Count > Idx) {
														subBuffList.RemoveAt (Idx);
														Idx--;
												}
										} else {
												subBuffList [Idx].Update ();
										}
								} else {
										subBuffList.RemoveAt (Idx);
										Idx--;
								}
				}
	}

	public void OwnerDie()
	{
		foreach(List<Buff> subBuffList in BuffList.Values)
		{
			for(int i=0; i<subBuffList.Count; ++i)
			{
				if(subBuffList[i] != null)
				{
					subBuffList[i].OnDetach();
				}
				subBuffList.RemoveAt(i);
				i--;
			}
		}
	}
}
