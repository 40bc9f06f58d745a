/*
 * Adds a spark effect to an NGUI button. On each click a spark prefab is attached to the button,
 * sized from the button's tween target sprite and drawn above every widget under the button. It is
 * destroyed when its ring tween ends.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class LDButtonController : ButtonController
{
    public override void Start()
    {
		base.Start ();
        InitClickSpark();
	}

    void InitClickSpark()
    {
        GetComponent<UIButton>().onClick.Add(new EventDelegate(ButtonClick));
    }

    void ButtonClick()
    {
        GameObject Spark = ResourceManager.LoadPrefap("UI/SparkSprite");

        Util.AttatchChild(Spark, gameObject, Vector3.one);

        int maxDepth = 0;

        // Collected after the spark is attached, so the spark's own widgets count toward the
        // maximum depth; the ring is then placed one above the rect.
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget Widget in widgets)
            maxDepth = Mathf.Max(Widget.depth, maxDepth);

        Vector2 ButtonSize = Vector2.zero;
        // Without a tween target sprite the size stays zero and the rect is given zero size; for a
        // 200 by 80 button the ring is (200 + 80) * 0.4 = 112 square.
        if (GetComponent<UIButton>().tweenTarget != null && GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>() != null)
            ButtonSize = GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().localSize;

        (Spark.transform.Find("Rect")).GetComponent<UISprite>().depth = maxDepth + 10;
		(Spark.transform.Find("Rect")).GetComponent<UISprite>().SetDimensions((int)ButtonSize.x, (int)ButtonSize.y);

        (Spark.transform.Find("Ring")).GetComponent<UISprite>().depth = maxDepth + 11;
		(Spark.transform.Find("Ring")).GetComponent<UISprite>().SetDimensions((int)((ButtonSize.x + ButtonSize.y) * 0.4f), (int)((ButtonSize.x + ButtonSize.y) * 0.4f));

        Destroy(Spark, (Spark.transform.Find("Ring")).GetComponent<UITweener>().duration);
    }
}
