/// <summary> 아이콘과 하나 이상의 레이블을 가진 Currency 객체 </summary>
public class CurrencyGroup : UnityEngine.MonoBehaviour
{
   /// <summary>
   /// Parallel slot arrays: index i pairs currencyIcon[i] with currencyLabel[i].
   /// </summary>
   public UILabel[] currencyLabel = null;
   public UISprite[] currencyIcon = null;

   /// <summary>
   /// One currency entry: its type, a count and an optional long value, passed together to the
   /// count label formatter.
   /// </summary>
   public class CurrencySet
   {
      public int currencyType = 0;
      public int currencyCount = 0;
      public long currencyValue = 0;

      public CurrencySet() { }

      public CurrencySet(int _currencyType, int _currencyCount, long _currencyValue = 0)
      {
         currencyType = _currencyType;
         currencyCount = _currencyCount;
         currencyValue = _currencyValue;
      }
   }

   /// <summary>
   /// Fills only slot 0 and leaves all other slots untouched. Nothing happens if either array is
   /// empty or its first entry is null.
   /// </summary>
   public void SetCurrency(int currencyCount, int currencyType, long currencyValue = 0)
   {
      if (currencyIcon.Length > 0 && currencyIcon[0] != null &&
         currencyLabel.Length > 0 && currencyLabel[0] != null)
      {
         Singleton<GameManager>.instance.UIManager.SetIcon(
            currencyIcon[0], Util.GetCurrencyIconSpriteName(currencyType, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
         Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyLabel[0], currencyType, currencyCount, currencyValue, false);
      }
   }

   /// <summary>
   /// Fills one slot per set, in order. A set whose index has no icon or label, or a null one, is
   /// skipped, but its slot still counts toward the hiding below.
   /// </summary>
   public void SetCurrency(params CurrencySet[] currencySetArray)
   {
      for (int i = 0; i < currencySetArray.Length; i++)
      {
         if (currencyIcon.Length > i && currencyIcon[i] != null &&
            currencyLabel.Length > i && currencyLabel[i] != null)
         {
            currencyIcon[i].gameObject.SetActive(true);
            Singleton<GameManager>.instance.UIManager.SetIcon(
                  currencyIcon[i], Util.GetCurrencyIconSpriteName(currencySetArray[i].currencyType, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
            currencyLabel[i].gameObject.SetActive(true);
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(
               currencyLabel[i], currencySetArray[i].currencyType, currencySetArray[i].currencyCount, currencySetArray[i].currencyValue, false);
         }
      }
      // Slots past the number of sets are hidden. For example, with 4 labels and 2 sets, labels 2
      // and 3 are switched off.
      for (int i = currencySetArray.Length; i < currencyLabel.Length; i++)
         currencyLabel[i].gameObject.SetActive(false);
      for (int i = currencySetArray.Length; i < currencyIcon.Length; i++)
         currencyIcon[i].gameObject.SetActive(false);
   }

   /// <summary>
   /// Same slot handling as SetCurrency, but the label text is written directly as "X " plus the
   /// count (for example "X 5"). The UIManager formatter is bypassed and currencyValue is not used.
   /// </summary>
   public void SetRewardCurrency(params CurrencySet[] currencySetArray)
   {
      for (int i = 0; i < currencySetArray.Length; i++)
      {
         if (currencyIcon.Length > i && currencyIcon[i] != null &&
            currencyLabel.Length > i && currencyLabel[i] != null)
         {
            currencyIcon[i].gameObject.SetActive(true);
            Singleton<GameManager>.instance.UIManager.SetIcon(
                  currencyIcon[i], Util.GetCurrencyIconSpriteName(currencySetArray[i].currencyType, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
            currencyLabel[i].gameObject.SetActive(true);
            currencyLabel[i].text = "X " + currencySetArray[i].currencyCount;
         }
      }
      for (int i = currencySetArray.Length; i < currencyLabel.Length; i++)
         currencyLabel[i].gameObject.SetActive(false);
      for (int i = currencySetArray.Length; i < currencyIcon.Length; i++)
         currencyIcon[i].gameObject.SetActive(false);
   }
}
