/// <summary>
/// Shows a number of grade markers by enabling the first count children, then re-lays them out with
/// the grid. It also writes a reward grade or range into a label.
/// </summary>
public class GradeGroup : UnityEngine.MonoBehaviour
{
   public UILabel rewardLabel = null;
   public UIGrid grid = null;

   public void SetGrade(int count)
   {
      for (int i = 0; i < this.gameObject.transform.childCount; i++)
      {
         this.gameObject.transform.GetChild(i).gameObject.SetActive(false);
      }

      // If count exceeds the child count, no markers are shown. For example, 5 children with count
      // 7 leaves all hidden.
      if (this.gameObject.transform.childCount >= count)
      {
         for (int i = 0; i < count; i++)
         {
            this.gameObject.transform.GetChild(i).gameObject.SetActive(true);
         }
      }
      // Repositioned after toggling so the grid lays out only the visible markers.
      grid.Reposition();
   }

   public void Init()
   {
      for (int i = 0; i < this.gameObject.transform.childCount; i++)
      {
         this.gameObject.transform.GetChild(i).gameObject.SetActive(false);
      }
   }

   public void SetRewardGrade(int min, int max)
   {
      // Equal bounds print a single value, such as "3"; otherwise a range such as "3~5".
      if (min == max)
         rewardLabel.text = min.ToString();
      else
         rewardLabel.text = min.ToString() + "~" + max.ToString();
   }
}
