/*
 * Shows a floating name plate over a player object. SetInfo fills the name, grade, level, battle
 * point and attribute icon, records the start time and places the widget over the player.
 * LateUpdate then moves it every frame and destroys it once the player is gone or inactive. When
 * fTimer is positive, it fades the plate over the last half second and destroys it at fTimer
 * seconds.
 */
using UnityEngine;

public class MainPlayerInfo : MonoBehaviour {
	public LDGrade ldGrade;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel BattlePointLabel;
    public UISprite AttributeIcon;

    /// <summary>
    /// Set by SetInfo; ChangePosition reads it without a null check, so SetInfo must run before
    /// ChangePosition is called.
    /// </summary>
    protected Transform playerTrans;
	/// <summary>
	/// Lifetime in seconds; zero or less keeps the plate until the player object goes away or is
	/// deactivated.
	/// </summary>
	public float fTimer = 2;
	float StartTime;

    public float GradeScale = 1f;

	Transform CachedTrans;
	UIWidget CachedUIWidget;
	
	void Awake ()
	{
		CachedTrans  =  transform;
		CachedUIWidget = GetComponent<UIWidget>();
	}

	

	public void SetInfo(GameObject Player, string Name, int iGrade, int iLevel = 0, int iBattlePoint = 0, int iAttributeIndex = 0)
    {
        NameLabel.text = Name;
        ldGrade.SetGrade(iGrade, GradeScale, false);

        if (LevelLabel != null)
        {
            LevelLabel.text = "Lv." + iLevel.ToString();
        }

        // A battle point of zero leaves the label's existing text unchanged.
        if(BattlePointLabel != null && iBattlePoint != 0)
        {
            BattlePointLabel.text = Variable.GetString(TableManager.ParseUICode("Battle_Point_2"),
                                                ": ",
                                                iBattlePoint.ToString());
        }

        if (AttributeIcon != null)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(AttributeIcon, Util.GetAttributeIconName((ATTRIBUTE)iAttributeIndex));
        }

        playerTrans = Player.transform;
		ChangePosition ();
		
		StartTime = Time.time;

        // The grade gets a depth one above its nearest parent panel so it draws on top; with no
        // parent panel the depth is left as it is.
        UIPanel uiPanel = NGUITools.FindInParents<UIPanel>(ldGrade.gameObject);

        if (uiPanel != null)
        {
            UIManager.SetPanelDepth(ldGrade.gameObject, uiPanel.depth + 1);
        }
	}

	public virtual void ChangePosition()
	{
		Vector3 worldPos = playerTrans.position;
		Vector3 position = PlayerInfoUI.WorldToUIPosition(worldPos, CachedTrans);

		Vector3 tempwp = worldPos;
		bool bBackup = playerTrans.collider.enabled;
		playerTrans.collider.enabled = true;
		// A point 1.5 units above the top of the collider's bounds is projected too; the collider
		// is switched on only for this read and its earlier state is put back.
		tempwp.y += playerTrans.collider.bounds.extents.y + 1.5f;
		playerTrans.collider.enabled = bBackup;
		Vector3 pos2 = PlayerInfoUI.WorldToUIPosition(tempwp, CachedTrans);

		// Adding the projected height difference puts the plate at the projected head point, e.g.
		// a base y of 100 and a head y of 160 give 160.
		float fHeight = pos2.y - position.y;
		
		position.y += fHeight;
		position.z = 0;

		CachedTrans.localPosition = position;
    }
	void LateUpdate()
	{
		if (playerTrans == null || !playerTrans.gameObject.activeSelf)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		if (playerTrans != null)
			ChangePosition();

		if (fTimer > 0)
		{
			if (Time.time - StartTime >= fTimer)
			{
				GameObject.Destroy(gameObject);
				return;
			}

			// With fTimer 2: at 1.0 s elapsed, 1.0 s remains and alpha stays 1; at 1.75 s, 0.25 s
			// remains and alpha is 0.5.
			float fRemainTime = fTimer - (Time.time - StartTime);

			if (fRemainTime > 0.5f)
			{
				CachedUIWidget.alpha = 1f;
			}
			else
			{
				CachedUIWidget.alpha = fRemainTime / 0.5f;
			}
		}
	}
}
