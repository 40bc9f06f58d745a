/// <summary>
/// Shows one consumed-character slot: its icon and soul stone total, or an empty state. It also
/// plays a floating add-count popup and a flash-and-spark effect over the slot.
/// </summary>
public class Common_UsedCharacter : BaseUIObject
{
   // Inspector
   public UnityEngine.GameObject CharacterGroup = null;
   public UISprite CharIcon = null;
   public UILabel SoulStoneCountLabel = null;
   public UnityEngine.GameObject EmptyGroup;

   public UnityEngine.GameObject AddSoulStoneDirGroup = null;

   public UnityEngine.GameObject FlashEffRoot = null;
   public UnityEngine.GameObject FlashEffPref = null;
   public TweenAlpha SparkTA = null;

   // Hide Inspector
   [UnityEngine.HideInInspector]
   public WELVAVEX.EFCharacterSoulEx.SoulItem usedCharInfo = null;

   public void SetData(WELVAVEX.EFCharacterSoulEx.SoulItem _usedCharInfo, int selectCharNeedTransCount)
   {
      // charGrp 0 marks an empty slot. usedCharInfo is left as it was, so an earlier value stays
      // in place.
      if (_usedCharInfo.charGrp == 0)
      {
         ShowEmptyGroup();
         return;
      }

      CharacterGroup.SetActive(true);
      EmptyGroup.SetActive(false);
      FlashEffRoot.gameObject.SetActive(false);
      SparkTA.gameObject.SetActive(false);
      usedCharInfo = _usedCharInfo;
      var charProp = new LDCharacterProperty((int)usedCharInfo.charGrp);
      Singleton<GameManager>.instance.UIManager.SetIcon(CharIcon, charProp.CharacterIcon_Sq);

      // The shown total is the stored count times the required multiplier. For example, count 3
      // with multiplier 2 reads "x6".
      SoulStoneCountLabel.text = "x" + (usedCharInfo.count * selectCharNeedTransCount).ToString();
   }

   public void ShowAddSoulStoneDir(int addCount = 0)
   {
      if (this.usedCharInfo == null)
         return;

      AddSoulStoneDirGroup.SetActive(true);

      // The popup panel is placed one depth above the nearest parent panel so it draws over the
      // slot.
      AddSoulStoneDirGroup.GetComponent<UIPanel>().depth = this.gameObject.GetComponentInParent<UIPanel>().depth + 1;

      var icon = AddSoulStoneDirGroup.transform.FindChild("Sprite").GetComponent<UISprite>();
      var count = AddSoulStoneDirGroup.transform.FindChild("Label").GetComponent<UILabel>();

      // Alpha and position are set to their tween start values before replaying, so the popup does
      // not show a frame of its end state.
      icon.alpha = icon.GetComponent<TweenAlpha>().from;
      count.alpha = count.GetComponent<TweenAlpha>().from;
      count.transform.localPosition = count.GetComponent<TweenPosition>().from;

      foreach (var item in AddSoulStoneDirGroup.GetComponentsInChildren<UITweener>())
      {
         item.ResetToBeginning();
         item.PlayForward();
      }

      if (addCount != 0)
      {
         // Positive counts get an explicit "+" and negatives keep their own minus sign. For
         // example, 5 becomes "+5" and -2 becomes "-2"; 0 gives an empty label.
         count.text = (addCount <= 0) ? string.Empty : "+";
         count.text += addCount.ToString();
      }
      else
      {
         count.text = string.Empty;
      }
   }

   public void ShowEmptyGroup()
   {
      CharacterGroup.SetActive(false);
      EmptyGroup.SetActive(true);
   }

   public void ShowSparkEff(float delay)
   {
      // Old flash instances are cleared first so repeated calls do not stack effects.
      Util.RemoveAllChild(FlashEffRoot, false);
      FlashEffRoot.gameObject.SetActive(true);
      SparkTA.gameObject.SetActive(true);

      var flashEff = NGUITools.AddChild(FlashEffRoot, FlashEffPref);
      // The new flash gets render queue value 100 through its EFXUIRenderQueue component.
      flashEff.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(100);

      SparkTA.GetComponent<UISprite>().alpha = SparkTA.from;
      // The spark fade begins 0.3 s after the caller's delay and restarts from its start alpha.
      SparkTA.delay = delay + 0.3f;
      SparkTA.ResetToBeginning();
      SparkTA.PlayForward();
   }
}
