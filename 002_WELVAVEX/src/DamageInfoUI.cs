/*
 * Floating combat text over a character. A caller binds the character with SetPlayer, then calls
 * one Set* method, which fills the labels, picks start and end points in UI space, stamps
 * StartTime, raises bStart and starts a fade-in tween. Update then runs two timed phases on this
 * shared state: first the label slides from StartPosition toward DestPosition, then it fades out
 * linearly and destroys its own GameObject. Every frame, UpdatePosition shifts the points by how
 * far the character moved on screen, so the text follows a moving target. SetSmite layers an
 * affinity caption over a count already shown and recolours it.
 */
using UnityEngine;
using System.Linq;
using System;

public class DamageInfoUI : MonoBehaviour
{
#region Variable
	/// <summary>
	/// Set by SetPlayer; its collider extents size the offsets used in SetPosition.
	/// </summary>
	[HideInInspector]
	public GameObject Player;
	/// <summary>
	/// Cached by SetPlayer; SetPosition and UpdatePosition read it, and UpdatePosition does nothing
	/// while it or cachedTrs is null.
	/// </summary>
	private Transform playerCachedTrs;
	/// <summary>
	/// Character's UI-space position from the previous frame; UpdatePosition subtracts it from the
	/// current one to get the per-frame shift.
	/// </summary>
	private Vector3 prevPlayerUIPosition;
	private Transform cachedTrs;
	/// <summary>
	/// How the label travels after it appears: UP and DOWN give a destination above or below the
	/// start, NONE and SCALEDOWN keep it in place, and SCALEDOWN also triggers a zoom animation in
	/// SetScale.
	/// </summary>
	public enum DirectionType
	{
		TYPE_NONE, TYPE_UP, TYPE_DOWN, TYPE_SCALEDOWN,
	}

	public enum PositionType
	{
		TYPE_HEAD, TYPE_BODY, TYPE_BOTTOM, TYPE_CHEST,
	}

	/// <summary>
	/// Count methods take the side as an int and cast it to this enum, so 0, 1 and 2 map to NONE,
	/// LEFT and RIGHT.
	/// </summary>
	public enum HorizonDrection
	{
		TYPE_NONE, TYPE_LEFT, TYPE_RIGHT,
	}

	/// <summary>
	/// Hit kind passed to SetSmite; each plain variant and its link or miss variant share one scale
	/// and colour there.
	/// </summary>
	public enum Damage
	{
		NORMAL_DAMAGE, NORMAL_DAMAGE_LINK_ACTION, CRITICAL_DAMAGE, CRITICAL_DAMAGE_LINK_ACTION, SKILL_NORMAL_DAMAGE, SKILL_NORMAL_DAMAGE_MISS, SKILL_CRITICAL_DAMAGE, SKILL_CRITICAL_DAMAGE_MISS, DOT_DAMAGE,
	}

#endregion

	public UILabel DamageLabel;
	/// <summary>
	/// SmiteLabel may be unassigned; every method that touches it checks for null first.
	/// </summary>
	public UILabel SmiteLabel;
	/// <summary>
	/// Holds link, critical or miss captions; Init, SetAlpha and Update tolerate null here, but the
	/// Set*Count methods write to it directly.
	/// </summary>
	public UILabel LinkLabel;

	public Color DamageColor, CriticalDamageColor, DotDamageColor, DefenceColor, HealColor, MpHealColor, CoinColor;
	public Color DodgeColor;
	public Color MissColor;
	public Color SkillColor, SkillCriColor;
	public Color ImmuneColor;
	public Color ResistanceColor;
	public Color FailColor;
	public Color SmiteColor; //상성, 양상성 UI 색 설정
	public Color WeakColor; //상성, 양상성 UI 색 설정
	public Color LinkColor; //연계스킬 포인트 UI 색 설정
	public Color SmiteDmgColor, SmiteCriDmgColor, SmiteSkillDmgColor, SmiteSkillCriDmgColor; // 데미지 UI 색깔 - 상성
	public Color WeakDmgColor, WeakCriDmgColor, WeakSkillDmgColor, WeakSkillCriDmgColor; // 데미지 UI 색깔 - 약성

	/// <summary>
	/// Length of each of the two Update phases and twice the fade-in tween length; with the default
	/// 0.3 the label moves for 0.3 s, fades over another 0.3 s and is gone about 0.6 s after a Set*
	/// call. SetMpHealCount can override it.
	/// </summary>
	public float DestroyTime = 0.3f;
	public bool bHorizonDirectionUse = true;

	public float DamageScale, CriticalDamageScale, DotDamageScale, DefenceScale, HealScale, MpHealScale, CoinScale;
	public float DodgeScale;
	public float SkillScale, SkillCriScale;
	public float ImmuneScale;
	public float ResistanceScale;
	public float FailScale;
	public float SmiteDmgScale, SmiteCriDmgScale, SmiteSkillDmgScale, SmiteSkillCriDmgScale; // 상성
	public float WeakDmgScale, WeakCriDmgScale, WeakSkillDmgScale, WeakSkillCriDmgScale; // 약성

	/// <summary>
	/// Reset at the start of each phase, so Update measures elapsed time within the current phase
	/// only.
	/// </summary>
	private float StartTime;

	public DirectionType DamageDirection = DirectionType.TYPE_UP;
	public DirectionType CriticalDamageDirection = DirectionType.TYPE_UP;
	public DirectionType DefenceDirection = DirectionType.TYPE_UP;
	public DirectionType HealDirection = DirectionType.TYPE_UP;
	public DirectionType CoinDirection = DirectionType.TYPE_UP;
	public DirectionType DodgeDirection = DirectionType.TYPE_UP;
	public DirectionType MissDirection = DirectionType.TYPE_UP;
	public DirectionType SkillDirection = DirectionType.TYPE_UP;
	public DirectionType SkillCriDirection = DirectionType.TYPE_UP;
	public DirectionType ResistanceDirection = DirectionType.TYPE_UP;
	public DirectionType FailDirection = DirectionType.TYPE_UP;
	public DirectionType DotDamageDirection = DirectionType.TYPE_UP;

	public PositionType DamagePosition = PositionType.TYPE_HEAD;
	public PositionType CriticalDamagePosition = PositionType.TYPE_HEAD;
	public PositionType DefencePosition = PositionType.TYPE_HEAD;
	public PositionType HealPosition = PositionType.TYPE_HEAD;
	public PositionType CoinPosition = PositionType.TYPE_HEAD;
	public PositionType DodgePosition = PositionType.TYPE_HEAD;
	public PositionType MissPosition = PositionType.TYPE_HEAD;
	public PositionType SkillPosition = PositionType.TYPE_HEAD;
	public PositionType SkillCriPosition = PositionType.TYPE_HEAD;
	public PositionType ResistancePosition = PositionType.TYPE_HEAD;
	public PositionType FailPosition = PositionType.TYPE_HEAD;
	public PositionType DotDamagePosition = PositionType.TYPE_HEAD;
	public enum NoneDamage
	{
		DEFENCE,
		HEAL,
		MP,
		DODGE,

		IMMUNE,
		RESISTANCE,
		FAIL,

		MISS,
	}

	/// <summary>
	/// Stay at NONE unless a count method overwrites one from its HorizonDir argument.
	/// </summary>
	private HorizonDrection DamageHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection CriticalDamageHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection DefenceHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection HealHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection CoinHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection DodgeHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection MissHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection SkillHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection SkillCriHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection ResistanceHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection FailHorizonDirection = HorizonDrection.TYPE_NONE;
	private HorizonDrection DotDamageHorizonDirection = HorizonDrection.TYPE_NONE;

	/// <summary>
	/// Slide duration; once it passes, the move lerp stops even if DestroyTime is longer, leaving
	/// the label at its last lerped point.
	/// </summary>
	private float MoveTime = 0.3f;

	/// <summary>
	/// UI-space endpoints written by SetPosition, shifted by UpdatePosition and frozen to the
	/// current spot when the fade phase begins.
	/// </summary>
	private Vector3 StartPosition;
	private Vector3 DestPosition;

	/// <summary>
	/// bStart marks that a Set* method ran; bEnd switches Update from the move phase to the
	/// fade-and-destroy phase.
	/// </summary>
	private bool bStart;
	private bool bEnd;

	/// <summary>
	/// Clears caption text so nothing from a previous hit shows; LinkLabel also gets its configured
	/// colour here.
	/// </summary>
	private void Init()
	{
		if (SmiteLabel != null)
			SmiteLabel.text = string.Empty;
		if (LinkLabel != null)
		{
			LinkLabel.text = string.Empty;
			LinkLabel.color = LinkColor;
		}
	}

	/// <summary>
	/// Must run before any Set* method, since SetPosition reads the cached transforms and the
	/// player's collider; it also seeds prevPlayerUIPosition so the first UpdatePosition frame sees
	/// no jump.
	/// </summary>
	public void SetPlayer(GameObject player)
	{
		Init();

		Player = player;
		playerCachedTrs = player.transform;
		prevPlayerUIPosition = PlayerInfoUI.WorldToUIPosition(playerCachedTrs.position, transform);
		cachedTrs = transform;
	}

	/// <summary>
	/// Each display method follows one order: colour and text, SetPosition, timer start, fade-in
	/// from 0 to 1 over half of DestroyTime, then scale.
	/// </summary>
	public void SetCoinCount(int AddCoin)
	{
		DamageLabel.color = CoinColor;
		DamageLabel.text = "gold + " + AddCoin;
		SetPosition(CoinPosition, CoinDirection, CoinHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime/2f, 0f, 1f, 0f);
		SetScale(gameObject, CoinScale, CoinDirection);
	}

	public void SetHealCount(int AddHP)
	{
		DamageLabel.color = HealColor;
		DamageLabel.text = "+" + AddHP;
		SetPosition(HealPosition, HealDirection, HealHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, HealScale, HealDirection);
	}

	/// <summary>
	/// A nonzero fDestroyTime replaces DestroyTime before the fade-in tween and both Update phases
	/// read it. OptionStr goes on its own line above the number unless it is empty or "0"; for
	/// example "Regen" and 25 give "Regen\n+25".
	/// </summary>
	public void SetMpHealCount(int AddMpHP, string OptionStr = "", float fDestroyTime = 0f)
	{
		if(fDestroyTime != 0f)
			DestroyTime = fDestroyTime;
		
		DamageLabel.color = MpHealColor;
		DamageLabel.text = "+" + AddMpHP;
		if (false == string.IsNullOrEmpty(OptionStr) && OptionStr != "0")
		{
			DamageLabel.text = OptionStr + "\n" + DamageLabel.text;
		}
		SetPosition(HealPosition, HealDirection, HealHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, MpHealScale, HealDirection);
	}

	public void SetDodge()
	{
		DamageLabel.color = DodgeColor;
		DamageLabel.text = TableManager.ParseUICode("In_Game_UI_9");
		SetPosition(DodgePosition, DodgeDirection, DodgeHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, DodgeScale, DodgeDirection);
	}

	public void SetMiss()
	{
		DamageLabel.color = MissColor;
		DamageLabel.text = TableManager.ParseUICode("In_Game_UI_12");
		SetPosition(MissPosition, MissDirection, MissHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, DodgeScale, MissDirection);
	}

	public void SetResistance()
	{
		DamageLabel.color = ResistanceColor;
		DamageLabel.text = TableManager.ParseUICode("Ingame_UI_5");
		SetPosition(ResistancePosition, ResistanceDirection, ResistanceHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, ResistanceScale, ResistanceDirection);
	}

	public void SetFail()
	{
		DamageLabel.color = FailColor;
		DamageLabel.text = "FAIL";
		SetPosition(FailPosition, FailDirection, FailHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, FailScale, FailDirection);
	}

	/// <summary>
	/// Placed with the dodge position and direction settings, but coloured and scaled with the
	/// immune values.
	/// </summary>
	public void SetImmune()
	{
		DamageLabel.color = ImmuneColor;
		DamageLabel.text = TableManager.ParseUICode("In_Game_UI_10");
		SetPosition(DodgePosition, DodgeDirection, DodgeHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, ImmuneScale, DodgeDirection);
	}

	/// <summary>
	/// HorizonDir is stored before SetPosition runs; without bLinkAction, LinkLabel is cleared so
	/// earlier caption text does not linger.
	/// </summary>
	public void SetDamageCount(int Damage, int HorizonDir = 0, bool bLinkAction = false) //int우측 좌측
	{
		DamageLabel.color = DamageColor;
		DamageLabel.text = Damage.ToString();

		if(bLinkAction)
			LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_05");
		else
			LinkLabel.text = string.Empty;

		DamageHorizonDirection = (HorizonDrection)HorizonDir;
		SetPosition(DamagePosition, DamageDirection, DamageHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, DamageScale, DamageDirection);
	}

	/// <summary>
	/// Plain white text at the character's feet, rising, at scale 0.8; no fade-in tween is started
	/// here, so the labels keep their current alpha until the fade phase.
	/// </summary>
	public void SetStringLabel(string valueString)
	{
		DamageLabel.color = Color.white;
		DamageLabel.text = valueString;
		SetPosition(PositionType.TYPE_BOTTOM, DirectionType.TYPE_UP, HorizonDrection.TYPE_NONE);

		StartTime = Time.time;
		bStart = true;
		SetScale(gameObject, 0.8f, DirectionType.TYPE_UP);
	}

	/// <summary>
	/// hitAttributeType 1 shows the smite caption, -1 the weak caption, 0 clears it, and any other
	/// value changes nothing. The damage type picks a scale applied to DamageLabel's own GameObject
	/// rather than the root, and a colour that replaces the one the count method set, so this must
	/// be called after that method. Only the 1 case restarts the timer and fade-in.
	/// </summary>
	public void SetSmite(int hitAttributeType, Damage damageType) //상성, 약
	{
		if(SmiteLabel == null)
		{
			return;
		}

		if(hitAttributeType == 0)
		{
			SmiteLabel.text = string.Empty;
		}
		else
		if(hitAttributeType == 1)
		{
			SmiteLabel.text = TableManager.ParseUICode("In_Game_UI_6");
			SmiteLabel.color = SmiteColor;

			StartTime = Time.time;
			bStart = true;

			SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
			// The direction passed to SetScale here and in the weak branch only decides whether
			// the zoom animation is added.
			switch (damageType)
			{
				case Damage.NORMAL_DAMAGE:
				case Damage.NORMAL_DAMAGE_LINK_ACTION:
				SetScale(DamageLabel.gameObject, SmiteDmgScale, CriticalDamageDirection);
				DamageLabel.color = SmiteDmgColor;
				break;

				case Damage.CRITICAL_DAMAGE:
				case Damage.CRITICAL_DAMAGE_LINK_ACTION:
				SetScale(DamageLabel.gameObject, SmiteCriDmgScale, CriticalDamageDirection);
				DamageLabel.color = SmiteCriDmgColor;
				break;

				case Damage.SKILL_NORMAL_DAMAGE:
				case Damage.SKILL_NORMAL_DAMAGE_MISS:
				SetScale(DamageLabel.gameObject, SmiteSkillDmgScale, CriticalDamageDirection);
				DamageLabel.color = SmiteSkillDmgColor;
				break;

				case Damage.SKILL_CRITICAL_DAMAGE:
				case Damage.SKILL_CRITICAL_DAMAGE_MISS:
				SetScale(DamageLabel.gameObject, SmiteSkillCriDmgScale, CriticalDamageDirection);
				DamageLabel.color = SmiteSkillCriDmgColor;
				break;

				default:
				SetScale(DamageLabel.gameObject, SmiteDmgScale, CriticalDamageDirection);
				DamageLabel.color = SmiteDmgColor;
				break;
			}
		}
		else
		if(hitAttributeType == -1)
		{
			SmiteLabel.text = TableManager.ParseUICode("In_Game_UI_7");
			SmiteLabel.color = WeakColor;
			
			switch (damageType)
			{
				case Damage.NORMAL_DAMAGE:
				case Damage.NORMAL_DAMAGE_LINK_ACTION:
				SetScale(DamageLabel.gameObject, WeakDmgScale, DamageDirection);
				DamageLabel.color = WeakDmgColor;
				break;

				case Damage.CRITICAL_DAMAGE:
				case Damage.CRITICAL_DAMAGE_LINK_ACTION:
				SetScale(DamageLabel.gameObject, WeakCriDmgScale, DamageDirection);
				DamageLabel.color = WeakCriDmgColor;
				break;

				case Damage.SKILL_NORMAL_DAMAGE:
				case Damage.SKILL_NORMAL_DAMAGE_MISS:
				SetScale(DamageLabel.gameObject, WeakSkillDmgScale, DamageDirection);
				DamageLabel.color = WeakSkillDmgColor;
				break;

				case Damage.SKILL_CRITICAL_DAMAGE:
				case Damage.SKILL_CRITICAL_DAMAGE_MISS:
				SetScale(DamageLabel.gameObject, WeakSkillCriDmgScale, DamageDirection);
				DamageLabel.color = WeakSkillCriDmgColor;
				break;

				default:
				SetScale(DamageLabel.gameObject, WeakDmgScale, DamageDirection);
				DamageLabel.color = WeakDmgColor;
				break;
			}
		}
	}

	public void SetDotDamageCount(int Damage, int HorizonDir = 0) //int우측 좌측
	{
		DamageLabel.color = DotDamageColor;
		DamageLabel.text = Damage.ToString();
		DamageHorizonDirection = (HorizonDrection)HorizonDir;
		SetPosition(DotDamagePosition, DotDamageDirection, DotDamageHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, DotDamageScale, DotDamageDirection);
	}

	/// <summary>
	/// LinkLabel always carries the critical caption; with bLinkAction the link caption is appended
	/// on a second line.
	/// </summary>
	public void SetCriticalDamageCount(int Damage, int HorizonDir = 0, bool bLinkAction = false) //int우측 좌측
	{
		DamageLabel.color = CriticalDamageColor;
		DamageLabel.text = Damage.ToString();

		if(bLinkAction)
			LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07") + "\n" + TableManager.ParseUICode("Skill_Description_Added_05");
		else
			LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07");

		CriticalDamageHorizonDirection = (HorizonDrection)HorizonDir;
		SetPosition(CriticalDamagePosition, CriticalDamageDirection, CriticalDamageHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, CriticalDamageScale, CriticalDamageDirection);
	}

	/// <summary>
	/// With bMiss, the miss caption is shown in LinkLabel under the number; otherwise LinkLabel is
	/// cleared.
	/// </summary>
	public void SetSkillDamageCount(int Damage, int HorizonDir = 0, bool bMiss = false) //int우측 좌측
	{
		DamageLabel.color = SkillColor;
		DamageLabel.text = Damage.ToString();

		if(bMiss)
			LinkLabel.text = TableManager.ParseUICode("In_Game_UI_12");
		else
			LinkLabel.text = string.Empty;
		
		SkillHorizonDirection = (HorizonDrection)HorizonDir;
		SetPosition(SkillPosition, SkillDirection, SkillHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, SkillScale, SkillDirection);
	}

	public void SetSkillCriticalDamageCount(int Damage, int HorizonDir = 0, bool bMiss = false) //int우측 좌측
	{
		DamageLabel.color = SkillCriColor;
		DamageLabel.text = Damage.ToString();

		if(bMiss)
			LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07") + "\n" + TableManager.ParseUICode("In_Game_UI_12");
		else
			LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07");

		SkillHorizonDirection = (HorizonDrection)HorizonDir;
		SetPosition(SkillCriPosition, SkillCriDirection, SkillCriHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, SkillCriScale, SkillCriDirection);
	}

	/// <summary>
	/// Shows the defence caption with the amount in brackets, e.g. 40 gives the caption followed by
	/// "(40)".
	/// </summary>
	public void SetDefenceCount(int Damage)
	{
		DamageLabel.color = DefenceColor;
		DamageLabel.text = TableManager.ParseUICode("In_Game_UI_11") + "(" + Damage.ToString() + ")";
		SetPosition(DefencePosition, DefenceDirection, DefenceHorizonDirection);

		StartTime = Time.time;
		bStart = true;

		SetAlpha(DestroyTime / 2f, 0f, 1f, 0f);
		SetScale(gameObject, DefenceScale, DefenceDirection);
	}

	/// <summary>
	/// Builds a world point on the character, converts it to UI space for StartPosition, and
	/// derives DestPosition from the direction. A random horizontal offset of -0.5, 0 or 0.5 world
	/// units spreads out labels from simultaneous hits.
	/// </summary>
	private void SetPosition(PositionType CurType, DirectionType CurDir, HorizonDrection CurHorizonDir)
	{
		float fLabelPosValue = 2.9f;
		Vector3 LabelPosition = Vector3.zero;
		
		float[] sGapList = { -0.5f, 0f, 0.5f };
		float sRandomGap = sGapList[UnityEngine.Random.Range(0, 3)];
		// Heights come from the collider's half-height: with extents.y of 1, HEAD sits 2.9 units
		// up, BODY and CHEST 0.5 units up, and BOTTOM at the pivot; CHEST also shifts toward
		// negative z by 0.8 of extents.z.
		switch (CurType)
		{
			case PositionType.TYPE_HEAD:
			LabelPosition = playerCachedTrs.position + Variable.GetVector3(sRandomGap, Player.collider.bounds.extents.y * fLabelPosValue, 0);
			break;

			case PositionType.TYPE_BODY:
			LabelPosition = playerCachedTrs.position + Variable.GetVector3(sRandomGap, (Player.collider.bounds.extents.y / 2f), 0);
			break;

			case PositionType.TYPE_BOTTOM:
			LabelPosition = playerCachedTrs.position + Variable.GetVector3(sRandomGap, 0, 0);
			break;

			case PositionType.TYPE_CHEST:
			LabelPosition = playerCachedTrs.position + Variable.GetVector3(sRandomGap, (Player.collider.bounds.extents.y / 2f), -(Player.collider.bounds.extents.z * 0.8f));
			break;
		}

		StartPosition = PlayerInfoUI.WorldToUIPosition(LabelPosition, cachedTrs);

		// UP targets a point half-height plus 1.2 units higher, so with extents.y of 1 it rises
		// 2.2 world units; DOWN drops by half the half-height.
		switch (CurDir)
		{
			case DirectionType.TYPE_NONE:
			case DirectionType.TYPE_SCALEDOWN:
			DestPosition = StartPosition;
			break;

			case DirectionType.TYPE_UP:
			DestPosition = PlayerInfoUI.WorldToUIPosition(LabelPosition + Variable.GetVector3(0, Player.collider.bounds.extents.y + 1.2f, 0), cachedTrs);
			break;

			case DirectionType.TYPE_DOWN:
			DestPosition = PlayerInfoUI.WorldToUIPosition(LabelPosition - Variable.GetVector3(0, Player.collider.bounds.extents.y / 2f, 0), cachedTrs);
			break;
		}

		// Caps upward travel at 150 UI units; a downward or flat move never exceeds the limit and
		// is left alone.
		if (DestPosition.y - StartPosition.y > 150f)
			DestPosition.y = StartPosition.y + 150f;
	}

	/// <summary>
	/// 지연된 UI갱신에 의해, 데미지 UI의 이동 후 위치가 튀는 현상을 막기 위한 Patch
	/// </summary>
	private void UpdatePosition()
	{
		if(playerCachedTrs == null || cachedTrs == null)
		{
			return;
		}
		Vector3 localPos = cachedTrs.position;
		Vector3 playerUIPosition = PlayerInfoUI.WorldToUIPosition(playerCachedTrs.position, cachedTrs);
		Vector3 gap = playerUIPosition - prevPlayerUIPosition;
		StartPosition += gap;
		DestPosition += gap;
		cachedTrs.position = localPos;
		cachedTrs.localPosition += gap;
		prevPlayerUIPosition = playerUIPosition;
	}

	/// <summary>
	/// Applies a uniform scale to the given object; only TYPE_SCALEDOWN adds the zoom in-out
	/// animation.
	/// </summary>
	private void SetScale(GameObject GO, float fScale, DirectionType CurDir = DirectionType.TYPE_NONE)
	{
		(GO).transform.localScale = Variable.GetVector3(fScale, fScale, fScale);
		if (CurDir == DirectionType.TYPE_SCALEDOWN)
			UIDirectionManager.SetAnimation(GO, UIDirectionManager.ANIMAIONTYPE.ZOOM_IN_OUT_IN_OUT, null);
	}

	/// <summary>
	/// Starts matching alpha tweens on DamageLabel and on whichever optional labels exist, so all
	/// captions fade in together; during the fade-out phase, Update writes alpha directly instead.
	/// </summary>
	private void SetAlpha(float duration, float from, float to, float delay = 0)
	{
		TweenAlpha T = TweenAlpha.Begin(DamageLabel.gameObject, duration, to);
		T.delay = delay;
		T.from = from;

		if(SmiteLabel != null)
		{
			TweenAlpha s = TweenAlpha.Begin(SmiteLabel.gameObject, duration, to);
			s.delay = delay;
			s.from = from;
		}

		if(LinkLabel != null)
		{
			TweenAlpha s = TweenAlpha.Begin(LinkLabel.gameObject, duration, to);
			s.delay = delay;
			s.from = from;
		}
	}

	// Update is called once per frame
	private void Update()
	{
		UpdatePosition();
		// Move phase, lasting until DestroyTime has elapsed since the Set* call.
		if (!bEnd && bStart)
		{
			if (bStart && ((Time.time - StartTime) < MoveTime))
			{
				// The lerp factor is elapsed time over MoveTime, e.g. 0.15 s into a 0.3 s move
				// puts the label halfway; z is pinned to -2.
				cachedTrs.localPosition = Variable.GetVector3(Mathf.Lerp(StartPosition.x, DestPosition.x, ((Time.time - StartTime) / MoveTime)), Mathf.Lerp(StartPosition.y, DestPosition.y, (Time.time - StartTime) / MoveTime), -2);
			}

			// Switching phases restarts the clock and freezes both endpoints at the current spot,
			// so the fade phase holds the label still while UpdatePosition keeps carrying it with
			// the character.
			if ((Time.time - StartTime) >= DestroyTime)
			{
				bEnd = true;

				StartTime = Time.time;
				StartPosition = cachedTrs.localPosition;
				DestPosition = cachedTrs.localPosition;
			}
		}
		else if (bEnd && bStart)
		{
			if ((Time.time - StartTime) < DestroyTime)
			{
				// Alpha falls linearly from 1 to 0, e.g. 0.15 s into a 0.3 s fade gives 0.5.
				DamageLabel.alpha = 1f - (Time.time - StartTime) / DestroyTime;
				if(SmiteLabel != null)
					SmiteLabel.alpha = 1f - (Time.time - StartTime) / DestroyTime;
				if(LinkLabel != null)
					LinkLabel.alpha = 1f - (Time.time - StartTime) / DestroyTime;

				cachedTrs.localPosition = Variable.GetVector3(cachedTrs.localPosition.x, Mathf.Lerp(StartPosition.y, DestPosition.y, (Time.time - StartTime) / DestroyTime), -2);
			}

			// Destroys the whole object once the fade phase ends, so each instance shows one value
			// only.
			if ((Time.time - StartTime) >= DestroyTime)
				Destroy(gameObject);
		}
	}
}
