/*
 * Extends the plural damage skill with a chain: when one of its first projectiles hits, it looks
 * up a second target set from the skill's target table and spawns second projectiles at those
 * targets. Second projectiles are tracked in their own list. The skill returns to Ready only when
 * both lists are empty and the skill is not continuous, or straight away when it has no projectile
 * classes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SKILL_DAMAGE_CHAIN : SKILL_DAMAGE_PLURAL
{
	/// <summary>
	/// 발사체와 관계없이 스킬 진행중의 발사체 소멸을 위한 리스트 
	/// </summary>
	public List<LDProjectile> ltSecondSpawnedProjectiles = new List<LDProjectile>();

	public SKILL_DAMAGE_CHAIN()
	{

	}

	#region virtual functions for process
	public override void OnHItProjectile(LDProjectile kInstigatedBy, LDPlayerController[] arrAffectedTargets)
	{
		// Hits arriving with no current state, or in the Nonstate or Finish state, are ignored
		// entirely, including the base handling.
		if (kCurrentSequentialState == null || kCurrentSequentialState.enState == SkillEntity.StateType.Nonstate || kCurrentSequentialState.enState == SkillEntity.StateType.State_Finish)
			return;

		if (ltSpawnedProjectiles.Contains(kInstigatedBy))
		{
			// Type_Value[1] holds the index of the targeting row used for the chain; int.Parse
			// throws if it is not a number.
			RowDataContainer.Skills_Target.DataSegment kTargeting = TableManager.GetSkillTargetByTargetIndex(int.Parse(kProperty.GetSkillProperty().Type_Value[1]));
			TargetBase kTargetBase = TargetGenerator.GenerateTarget(kTargeting.Target_Type, kTargeting.Target_Count, kTargeting.Target_Value);

			LDPlayerController[] arrTargets = kLDPlayerController.FindTarget(kTargetBase);
			LDProjectile kSecondProjectile = SpawnSecondProjectile(kProperty.GetSkillProperty().Projectile_Effect, -1.0f);
			if (kSecondProjectile != null)
			{
				LDProjectile_Extends kSecondProjectile_Extends = kSecondProjectile.GetComponent<LDProjectile_Extends>();
				// A single-action projectile is sent once toward the centre of the bounds around
				// all found targets, and keeps the list of target pawns whose controller is not in
				// the Die state.
				if (kSecondProjectile_Extends != null && kSecondProjectile_Extends.bSingleAction == true)
				{
					List<LDPawn> ltTargetPawns = new List<LDPawn>();
					foreach (LDPlayerController item in arrTargets)
					{
						if (item.GetLDPawn() != null && item.GetCurrentState() as LDControlState_Die == null)
							ltTargetPawns.Add(item.GetLDPawn());
					}

					List<Transform> ltTargetTransforms = new List<Transform>();
					foreach (LDPlayerController item in arrTargets)
					{
						if (item.GetPawnTransform() != null)
							ltTargetTransforms.Add(item.GetPawnTransform());
					}

					Bounds kBounds = kSecondProjectile_Extends.TransformListToBounds(ltTargetTransforms.ToArray());
					kSecondProjectile_Extends.ltTargetPawns = new List<LDPawn>(ltTargetPawns.ToArray());

					if (kSecondProjectile_Extends.bFireToGround == true)
					{
						// Ground shots are placed directly at the bounds centre with no rotation;
						// the others start at the first projectile and fly toward the centre.
						kSecondProjectile.transform.position = kBounds.center;
						kSecondProjectile.transform.rotation = Quaternion.identity;
					}
					else
					{
						AdjustSecondProjectileLocation(kSecondProjectile, kInstigatedBy);
						kSecondProjectile_Extends.vSingleShotDestination = kBounds.center;
						kSecondProjectile_Extends.SetPrevDirection(Vector3.Normalize(kBounds.center - kSecondProjectile_Extends.transform.position));
					}
				}
				else
				{
					foreach (LDPlayerController item in arrTargets)
					{
						// The projectile already spawned is reused for the first target and a new
						// one is spawned for each other target; every one starts at the first
						// projectile's position and rotation.
						kSecondProjectile = arrTargets[0] != item ? SpawnSecondProjectile(kProperty.GetSkillProperty().Projectile_Effect, -1.0f) : kSecondProjectile;
						if (kSecondProjectile != null)
						{
							kSecondProjectile.kTargetPawn = item.GetPossessePawn() as LDPawn;
							AdjustSecondProjectileLocation(kSecondProjectile, kInstigatedBy);
						}
					}
				}

				arrTargets = null;
			}
		}

		base.OnHItProjectile(kInstigatedBy, arrAffectedTargets);
	}

	public virtual void AdjustSecondProjectileLocation(LDProjectile kProjectile, LDProjectile FirstProjectile)
	{
		kProjectile.transform.position = FirstProjectile.transform.position;
		kProjectile.transform.rotation = FirstProjectile.transform.rotation;
	}

	public virtual LDProjectile SpawnSecondProjectile(string strAssetPath, float fVelocity = -1.0f)
	{
		GameObject kProjectileObject = LDResourceManager.LoadBundlePrefab(strAssetPath);
		if (kProjectileObject == null)
			return null;

		LDProjectile kProjectile = kProjectileObject.GetComponent<LDProjectile>();
		if (kProjectile == null)
			return null;

		kProjectile.fVelocity = fVelocity > 0.0f ? fVelocity : kProjectile.fVelocity;
		kProjectile.kInstigator = this;

		// Registering here lets OnDestroyProjectile and OnFinishedAnimation wait for second
		// projectiles too.
		ltSecondSpawnedProjectiles.Add(kProjectile);

		return kProjectile;
	}

	/// <summary>
	/// Goes back to Ready at once when there are no projectile classes, or when a continuous skill
	/// has no projectiles of either kind left; otherwise the last destroyed projectile does it. The
	/// continuous flag is cleared on every call.
	/// </summary>
	public override void OnFinishedAnimation()
	{
		// 발사체 클래스가 있는지 체크하고, 없거나 지속 스킬일 경우 바로 시퀀셜 상태를 넘김
		if ((!bContinuous && !HasProjectileClasses()) || (bContinuous && (!HasProjectileClasses() || (HasProjectileClasses() && ltSpawnedProjectiles.Count <= 0 && ltSecondSpawnedProjectiles.Count <= 0))))
			SetSequentialState(StateType.State_Ready, true);

		bContinuous = false;
	}

	public override void OnDestroyProjectile(LDProjectile kInstigatedBy)
	{
		// 공격 이펙트 제거 (객체풀 사용의 이유로 발사체에서 제거)
		if (ltSpawnedProjectiles.Contains(kInstigatedBy))
			ltSpawnedProjectiles.Remove(kInstigatedBy);

		if (ltSecondSpawnedProjectiles.Contains(kInstigatedBy))
			ltSecondSpawnedProjectiles.Remove(kInstigatedBy);

		// 지속 스킬 및 모든 발사체가 제거되었다면 사이클 종료
		if (ltSpawnedProjectiles.Count <= 0 && ltSecondSpawnedProjectiles.Count <= 0 && !bContinuous)
			SetSequentialState(StateType.State_Ready, true);
	}
	#endregion
}
