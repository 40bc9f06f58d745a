using UnityEngine;

public class MainFocusPlayerInfo : MainPlayerInfo
{
	public float offsetX;
	public float offsetY;
	
    // 이동동료 선택 창의 크기 값은 일정하나, 이동 동료의 Collider크기는 달라 위치가 바뀔 때가 생김
    // 캐릭터의 Collider를 고려한 위치 계산법으로 변경
    public override void ChangePosition()
	{
        Vector3 pos = playerTrans.position;
        Vector3 screenPos = PlayerInfoUI.WorldToUIPosition(pos, transform, 0);

		Vector3 adjustPos = pos;

        // bounds reads empty on a disabled collider, so it is enabled briefly to read its extents
        // and then put back the way it was.
        bool bActiveState = playerTrans.collider.enabled;
        playerTrans.collider.enabled = true;
		adjustPos.x -= playerTrans.collider.bounds.extents.x;
        playerTrans.collider.enabled = bActiveState;

		Vector3 adjustScreenPos = PlayerInfoUI.WorldToUIPosition(adjustPos, transform, 0);
        // The label moves by the screen width of half the collider plus offsetX. The y position is
        // fixed at offsetY rather than following the player.
        float offset = (adjustScreenPos.x - screenPos.x) + offsetX;
        screenPos.x += offset;
		screenPos.y = offsetY;
		transform.localPosition = screenPos;		
	}
}
