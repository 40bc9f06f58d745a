/*
 * Shows a paged intro dialogue on a left or right speaker side. Init takes the segment list from
 * the relay data, pauses game time and shows the first segment. SelectNext either completes the
 * current typewriter line or shows the next segment, and an empty list hides the panel. Destroy
 * restores the game speed and, in the intro dungeon, fires the intro's end action; escape hides
 * the spine portraits behind a pause panel and restores them on return.
 */
using System.Collections.Generic;

public class DialoguePanel : BasePanel
{
   public enum TYPE
   {
      NONE = 0,
      INTRO = 1,
   }

   /// <summary>
   /// Consumed from the front. Init stores the relay list reference itself, so removals here also
   /// shrink the caller's list.
   /// </summary>
   private List<RowDataContainer.Introtex.DataSegment> intro = new List<RowDataContainer.Introtex.DataSegment>();

   /// <summary>
   /// True while the current line is still typing; cleared by DirectionEnd.
   /// </summary>
   private bool bDirection;

   private TYPE curType;

   // EscapeReturn
   private bool bEscapeReturnLeftNPCSpineActive;
   private bool bEscapeReturnRightNPCSpineActive;

   // Inspector
   public UnityEngine.GameObject LeftNPCGroup = null;
   public UnityEngine.GameObject LeftNPCSpineRoot = null;
   public UILabel LeftNPCNameLabel = null;

   public UnityEngine.GameObject LeftTextGroup = null;
   public UILabel LeftTextLabel = null;
   public UILabel LeftArrowLabel = null;

   public UnityEngine.GameObject RightNPCGroup = null;
   public UnityEngine.GameObject RightNPCSpineRoot = null;
   public UILabel RightNPCNameLabel = null;
   public UILabel RightArrowLabel = null;

   public UnityEngine.GameObject RightTextGroup = null;
   public UILabel RightTextLabel = null;

   // Override
   public override void Init(UI_PANEL panel, BaseUIRelayData data)
   {
      base.Init(panel, data);

      // Only an exact List of Introtex segments switches to INTRO. Any other type leaves curType
      // NONE, so the panel shows with both sides hidden.
      if(data.relayValue.GetType() == typeof(List<RowDataContainer.Introtex.DataSegment>))
      {
         this.curType = TYPE.INTRO;
         this.intro = (List<RowDataContainer.Introtex.DataSegment>)data.relayValue;
      }
      Set();
      Show();
   }

   private void Set()
   {
      switch(curType)
      {
         case TYPE.INTRO:
            {
               // A time scale of 0 freezes time-scaled gameplay while the dialogue is open;
               // Destroy restores it.
               UnityEngine.Time.timeScale = 0;
            }
            break;
      }
   }

   private void Show()
   {
      // Both sides are hidden first so only the side picked by ImagePosition (0 left, 1 right)
      // becomes visible.
      LeftNPCGroup.SetActive(false);
      RightNPCGroup.SetActive(false);

      LeftTextGroup.SetActive(false);
      RightTextGroup.SetActive(false);

      switch (curType)
      {
         case TYPE.INTRO:
            {
               // This is how the dialogue ends: the SelectNext after the last segment finds the
               // list empty and hides the panel.
               if (intro.Count == 0)
               {
                  Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.DIALOGUE_PANEL);
                  return;
               }
               else
               {
                  bDirection = true;
                  TypewriterEffect dirObj = null;
                  switch (intro[0].ImagePosition)
                  {
                     case 0:
                        LeftNPCGroup.SetActive(true);
                        LeftTextGroup.SetActive(true);

                        UIManager.CreateSpineStoryIcon(intro[0].Image, LeftNPCSpineRoot);
                        LeftNPCNameLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Name);
                        LeftTextLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Story);
                        // The typewriter is added on first use and reused for later lines on the
                        // same label.
                        dirObj = LeftTextLabel.gameObject.GetComponent<TypewriterEffect>();
                        if (dirObj == null)
                           dirObj = LeftTextLabel.gameObject.AddComponent<TypewriterEffect>();

                        if (intro.Count > 1)
                        {
                           LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                        }
                        else
                        {
                           LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                        }
                        break;
                     case 1:
                        RightNPCGroup.SetActive(true);
                        RightTextGroup.SetActive(true);

                        UIManager.CreateSpineStoryIcon(intro[0].Image, RightNPCSpineRoot);
                        RightNPCNameLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Name);
                        RightTextLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Story);
                        dirObj = RightTextLabel.gameObject.GetComponent<TypewriterEffect>();
                        if (dirObj == null)
                           dirObj = RightTextLabel.gameObject.AddComponent<TypewriterEffect>();
                        if (intro.Count > 1)
                        {
                           RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                        }
                        else
                        {
                           RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                        }
                        break;
                  }

                  // RemoveAll drops every non-null callback before DirectionEnd is re-added, so
                  // exactly one handler is attached per line. The reset then restarts the typing.
                  dirObj.onFinished.RemoveAll(item => !(item == null));
                  dirObj.ResetToBeginning();
                  dirObj.onFinished.Add(new EventDelegate(DirectionEnd));

                  // The shown segment is removed so the next Show takes the following one.
                  intro.RemoveAt(0);
               }
            }
            break;
      }
   }

   /// <summary>
   /// Reached both when typing finishes on its own and when the player taps mid-line. Clearing the
   /// flag first makes any repeated call return early.
   /// </summary>
   private void DirectionEnd()
   {
      if (bDirection == false)
         return;

      bDirection = false;

      // Only one side is active per line; left is checked first.
      if (LeftNPCGroup.activeSelf)
      {
         if (LeftTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
            LeftTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
      }
      else if (RightNPCGroup.activeSelf)
      {
         if (RightTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
            RightTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
      }
   }

   // SelectNextButton
   public void SelectNext()
   {
      // The first tap completes the typing and the next tap advances, or closes when no segments
      // remain.
      if (bDirection)
      {
         DirectionEnd();
         return;
      }
      else
      {
         Show();
      }
   }

   public override void Destroy()
   {
      base.Destroy();

      // If GameManager is already gone, the time scale and intro callback are skipped.
      if (!Singleton<GameManager>.HasReferences())
         return;

      // A non-zero game speed setting selects the GAMEPLAY_SPEED_2 parameter; zero selects
      // GAMEPLAY_SPEED_1.
      UnityEngine.Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0 ?
          TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value;

      switch (curType)
      {
         case TYPE.INTRO:
            {
               if (Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1201) //인트로 던전
               {
                  // Runs after the time scale is restored. It reaches the current game state's
                  // IntroGameNew and invokes its end action if one is set.
                  var endAction = ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB as IntroGameNew).endIntroDialougeAction;
                  if (endAction != null)
                     endAction.Invoke();
               }
            }
            break;
      }
   }

   public override void Hide()
   {
      base.Hide();

      // Spine portraits are switched off as well as the panel itself.
      LeftNPCSpineRoot.SetActive(false);
      RightNPCSpineRoot.SetActive(false);
   }

   // OnEscape
   public override void OnEscape()
   {
      base.OnEscape();

      // Typing is completed before pausing so the line is whole when play resumes.
      if (bDirection)
      {
         DirectionEnd();
      }

      bEscapeReturnLeftNPCSpineActive = LeftNPCSpineRoot.activeSelf;
      bEscapeReturnRightNPCSpineActive = RightNPCSpineRoot.activeSelf;
      LeftNPCSpineRoot.SetActive(false);
      RightNPCSpineRoot.SetActive(false);

      float characterTimeScale = 0.0f;
      // The pause panel receives a time scale of 0 and this panel, for the return to
      // OnEscapeReturn.
      Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PAUSE_PANEL, new BaseUIRelayData(UI_PANEL.PAUSE_PANEL, characterTimeScale, this));
   }

   // OnEscapeReturn
   public override void OnEscapeReturn()
   {
      base.OnEscapeReturn();

      LeftNPCSpineRoot.SetActive(bEscapeReturnLeftNPCSpineActive);
      RightNPCSpineRoot.SetActive(bEscapeReturnRightNPCSpineActive);
   }
}
