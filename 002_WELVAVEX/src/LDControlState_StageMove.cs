using UnityEngine;

/// <summary>
/// Run state that steers the pawn along a NavMesh path to the controller's destination and enters
/// the link at the last corner.
/// </summary>
public class LDControlState_StageMove : LDControlState
{
 	public float fMoveSpeed = 0;
	public float fLerpSpeed = 0;
    
	public int iPathIndex = 0;
	
	// 경로 저장소...
	public NavMeshPath kNavMeshPath = new NavMeshPath();
	
	public LDControlState_StageMove()
	{
	}

	//*********************************************************************************//
	// functions
	//*********************************************************************************//
	public override void OnInitialize()
	{
		base.OnInitialize ();
	}
	
	public override void OnAnimationEvent(string strEventName)
	{
		base.OnAnimationEvent (strEventName);
	}
	
	public override void OnEnterState()
	{
		base.OnEnterState ();
		
		SetAnimationState(AnimationState.State_Run);
		kLDPawn.GetTransform().LookAt(kLDPlayerController.GetDestination()); // 시작시에는 바로 목표를 바라보도록 고정....
		
		iPathIndex = 0; // 정점 인덱스 초기화...
		
		// Starting speed is a quarter of the full run speed; OnUpdateState eases it up or down
		// from here.
		fLerpSpeed = kLDPlayerController.GetLDPawnStat().MoveSpeed * TableManager.GetFixCByParameter("RUNNING_SPEED_COEF").Value * 0.25f;	
		fMoveSpeed = kLDPlayerController.GetLDPawnStat().MoveSpeed * TableManager.GetFixCByParameter("RUNNING_SPEED_COEF").Value;
		
        NavMeshAgent kNavMeshAgent = kLDPawn.GetNavMeshAgent();
		
		if(kNavMeshAgent != null) 
		{
			kNavMeshAgent.CalculatePath(kLDPlayerController.GetDestination(), kNavMeshPath);
		}
	}
	
	public override void OnLeaveState()
	{
		base.OnLeaveState ();
		
		// Stop is only called on an enabled agent, since the pawn is moved by Translate here
		// rather than by the agent.
		if(kLDPawn.GetNavMeshAgent().enabled == true)
		{
			// 알아서 fDestDistanceSqr을 적용해서 멈춰줌...
			kLDPawn.GetNavMeshAgent().Stop();
			kLDPawn.GetNavMeshAgent().velocity = Vector3.zero;
		}

		if(kLDPlayerController.linkGroup != null)
		{
			kLDPawn.GetTransform().LookAt(kLDPlayerController.linkGroup.transform.position);
		}
		else
		{
			kLDPawn.GetTransform().LookAt(kLDPlayerController.GetDestination());
		}
		
		// Keeps only yaw, so looking at a higher or lower point never tilts the pawn.
		kLDPawn.GetTransform().eulerAngles = Variable.GetVector3(0, kLDPawn.GetTransform().eulerAngles.y, 0);
	}
	
	public override void OnUpdateState()
	{
		base.OnUpdateState();
		
		Vector3 PlayerPos	= kLDPlayerController.GetPawnPosition();
		Vector3 DestPos		= kLDPlayerController.GetDestination();
		
		PlayerPos.y 		= 0; // 상하 이동 금지...
		DestPos.y 			= 0; // 상하 이동 금지...
		
		// NavMeshAgent를 이용하여 경로 찾기...
		NavMeshAgent kNavMeshAgent = kLDPawn.GetNavMeshAgent();

		if(kNavMeshAgent != null && kNavMeshPath != null)
		{
			// The path is recalculated every frame, so the destination may move while running.
			kNavMeshAgent.CalculatePath(kLDPlayerController.GetDestination(), kNavMeshPath);
			
			// 최소 목표점이 0번이므로 이미 원점점을 가리키고 있을 경우 다음 정점을	바라보도록 조작.
			iPathIndex = (kNavMeshPath.corners.Length > 0 && kNavMeshPath.corners[0] - kLDPlayerController.GetPawnPosition() != Vector3.zero)? 0 : 1;
			if(kNavMeshPath.corners.Length <= iPathIndex) return;
			
			// 정점을 바라보도록...
			kLDPawn.GetTransform().LookAt(kNavMeshPath.corners[iPathIndex]);
			
			// 이동 속도 조절...
			bool bStopPosition	= (kNavMeshPath.corners.Length == (iPathIndex + 1)) && ((PlayerPos - kNavMeshPath.corners[iPathIndex]).magnitude < 2.5f);
			// Away from the final corner the speed eases toward 1.7x but is capped at full speed;
			// within 2.5 units of the final corner it eases toward 0.2x.
			fLerpSpeed 			= (!bStopPosition)? Mathf.Min(Mathf.Lerp(fLerpSpeed, fMoveSpeed * 1.7f, Time.deltaTime), fMoveSpeed) : Mathf.Lerp(fLerpSpeed, fMoveSpeed * 0.2f, Time.deltaTime);
			
			// 이동...
			{
				// 다음 목표 정점을 구합니다...
				Vector3 direction = kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position;
				Vector3 directionN = direction.normalized;
				
				// 다음 정점을 향한 방향으로 정해진 속도만큼 이동...
				kLDPawn.transform.Translate(directionN * Mathf.Min((kNavMeshPath.corners[iPathIndex] - PlayerPos).magnitude, fLerpSpeed * Time.deltaTime), Space.World);
				
				// 정점과의 거리가 일정거리 이하로 주어질 경우 다음 정점을 바라도록 합니다...
				if((kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).magnitude <= 1f)
				{
					// 다음 정점이 있을 경우...
					if(kNavMeshPath.corners.Length > (iPathIndex + 1))
					{
						// 다음 정점으로 바라보도록 설정...
						iPathIndex++;
					}
					else
					{
						kLDPlayerController.LinkEnter();
					}
				}
			}
		}
	}
}
