/*
 * Drives one gem on a rotating shop carousel. SetItem loads the model for a shop category, places
 * it on the carousel radius, and wires up its animation events and clicks. Rotate sets a target
 * yaw, and Update interpolates this root's local yaw toward it over fRotateTime of real time,
 * wrapping through 360 in the chosen direction. The CurrentIndex setter treats index 0 as the
 * focused slot and tweens the model's scale and tilt to match. Hide fades the _TintColor alpha and
 * then deactivates the root; Show restores it. Open starts the summon animation, and its
 * "Summon_End" event opens the result panel with the stored purchase reply.
 */
using UnityEngine;

public class JewelItemRoot : MonoBehaviour
{
    public float fRotateTime = 0.5f;
    public float fFocusSize = 0.8f;
    public float fDefaultSize = 0.7f;
    private int mCurrentIndex;
    public int CurrentIndex
    {
        get { return mCurrentIndex; }
        // Index 0 means focused: bSelect is true, the model scales to fFocusSize and tilts by
        // fFocusRot. Any other index uses the default size and rotation. These tweens always last
        // 0.5s, whatever fRotateTime is.
        set
        {
            mCurrentIndex = value;
            if(value == 0)
            {
                animator.SetBool("bSelect", true);
                TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fFocusSize);
                TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fFocusRot, 0, 0))).quaternionLerp = true;
            }
            else
            {
                animator.SetBool("bSelect", false);
                TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fDefaultSize);
                TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fDefaultRot, 0, 0))).quaternionLerp = true;
            }
        }
    }

    /// <summary>
    /// Set only in SetItem; Rotate changes CurrentIndex but leaves RealIndex as it is.
    /// </summary>
    public int RealIndex;
    /// <summary>
    /// 1 makes Update increase yaw; any other value makes it decrease.
    /// </summary>
    private int Direction = 1;
    public GameObject ItemObj;

    private float StartTime;
    private float fRotateY;
    private float fOldRotateY;
    public float fDefaultRot;
    public float fFocusRot = -25;
    private Vector3 vEuler;
    private Animator animator;

    #region Hide

    private float HideStartTime;
    private float fHideTime;
    private bool bHideAnimation;
    #endregion
    public GameObject SummonStartEffect;
    public GameObject SummonBombEffect;
    private WELVAVEX.EFShopBuyGoods.Ack BuyAck;
    public System.Action<GameObject> OnClick;
    public void SetItem(float fRadius, int Index, float _fRotateY, RowDataContainer.ShopCategory.DataSegment Data)
    {
        // Old and target yaw start equal, so Update begins no rotation until Rotate is called.
        fOldRotateY = fRotateY = _fRotateY;
        // The model comes from the first goods entry of the category, loaded from "UI/Shop/" plus
        // that entry's Icon.
        RowDataContainer.Goods.DataSegment _data = TableManager.GetGoodsByCategory(Data.Category_Type)[0];
        ItemObj = Instantiate(Resources.Load("UI/Shop/" + _data.Icon)) as GameObject;
        ItemObj.transform.parent = transform;
        //오른쪽 축 고정이기 때문에 오른쪽 Point의 Local 좌표에 위치 시킴.
        ItemObj.transform.localPosition = Variable.GetVector3(0, 0, fRadius);
        ItemObj.transform.localScale = Vector3.one * fDefaultSize;
        ItemObj.transform.localEulerAngles = Vector3.zero;
        // The loaded prefab must carry AnimationEventCall and Animator components.
        ItemObj.GetComponent<AnimationEventCall>().CallBack = AnimationEventCallFunc;
        ItemObj.AddComponent<InputObject>().OnClick = ItemOnClick;
        // Starts as zero because the model's angles were just reset. Update then writes only y
        // into it and applies it to this root, so x and z stay 0.
        vEuler = ItemObj.transform.localEulerAngles;
        animator = ItemObj.GetComponent<Animator>();
        //각도에 의해 결정된 index와 동일하게 index를 맞춤.
        RealIndex = CurrentIndex = Index;
    }

    private void ItemOnClick(GameObject go)
    {
        if (OnClick != null)
            OnClick(gameObject);
    }
    public void SetNewLabel(bool bShow)
    {
    }

    public void AnimationEventCallFunc(string EventName)
    {
        switch (EventName)
        {
            case "Summon_Bomb":
                NGUITools.AddChild(ItemObj, SummonBombEffect);
                break;
            case "Summon_End":
                // Deactivating the root also stops Update. BuyAck must have been stored by Open
                // beforehand.
                gameObject.SetActive(false);
                Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);

                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL, new BaseUIRelayData(UI_PANEL.LUCKY_BOX_RESULT_PANEL, BuyAck));
                break;
        }
    }

    public void Rotate(int _Index, float fNewRotateY, int iDirection = 1)
    {
        Direction = iDirection;
        // The setter starts the focus or default tweens immediately, before the yaw starts
        // turning.
        CurrentIndex = _Index;
        fRotateY = fNewRotateY;
        // Starting from the current yaw lets a new Rotate take over smoothly from one still in
        // progress.
        fOldRotateY = transform.localEulerAngles.y;
        // Uses real time, so timeScale has no effect on the rotation or on the fade.
        StartTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// 사라지는 보석
    /// </summary>
    public void Hide(float HideTime)
    {
        bHideAnimation = true;
        fHideTime = HideTime;
        HideStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 다시 보여지는 보석
    /// </summary>
    public void Show()
    {
        // Puts _TintColor alpha back to 1 on every material, including materials on inactive
        // children.
        foreach (Renderer rd in ItemObj.GetComponentsInChildren<Renderer>(true))
        {
            if (rd.materials == null)
                continue;
            foreach (Material mr in rd.materials)
            {
                Color c = mr.GetColor("_TintColor");
                c.a = 1;
                mr.SetColor("_TintColor", c);
            }
        }
        gameObject.SetActive(true);
        // Repeats the CurrentIndex setter's focus logic without changing the index.
        if (CurrentIndex == 0)
        {
            animator.SetBool("bSelect", true);
            TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fFocusSize);
            TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fFocusRot, 0, 0))).quaternionLerp = true;
        }
        else
        {
            animator.SetBool("bSelect", false);
            TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fDefaultSize);
            TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fDefaultRot, 0, 0))).quaternionLerp = true;
        }
    }
    
    /// <summary>
    /// 보석 구매
    /// </summary>
    public void Open(int Count,WELVAVEX.EFShopBuyGoods.Ack _BuyAck)
    {
        BuyAck = _BuyAck;
        animator.SetBool("bSelect", false);
        NGUITools.AddChild(ItemObj, SummonStartEffect);
        // A count of 1 plays the single-summon animation; any other count sets bTenth.
        if (Count == 1)
            animator.SetBool("bOnce", true);
        else
            animator.SetBool("bTenth", true);
    }

    void Update()
    {
        if(bHideAnimation)
        {
            if(Time.realtimeSinceStartup - HideStartTime <= fHideTime)
            {
                foreach(Renderer rd in ItemObj.GetComponentsInChildren<Renderer>(true))
                {
                    if (rd.materials == null)
                        continue;
                    foreach (Material mr in rd.materials)
                    {
                        Color c = mr.GetColor("_TintColor");
                        // The alpha falls linearly: with HideTime 1 and 0.25s elapsed, alpha is
                        // 0.75.
                        c.a = (fHideTime - (Time.realtimeSinceStartup - HideStartTime)) / fHideTime;
                        mr.SetColor("_TintColor", c);
                    }
                }
            }
            else
            {
                foreach (Renderer rd in ItemObj.GetComponentsInChildren<Renderer>(true))
                {
                    if (rd.materials == null)
                        continue;
                    foreach (Material mr in rd.materials)
                    {
                        Color c = mr.GetColor("_TintColor");
                        c.a = 0;
                        mr.SetColor("_TintColor", c);
                    }
                }
                bHideAnimation = false;
                // Deactivating the root stops Update, so neither the fade nor the rotation runs
                // again until Show.
                gameObject.SetActive(false);
            }
        }
        // A rotation is in progress while the old yaw differs from the target; the finishing
        // branch makes them equal.
        if(fOldRotateY != fRotateY)
        {
            if (Time.realtimeSinceStartup - StartTime <= fRotateTime)
            {
                float fTemp = 0f;
                if (Direction == 1)
                {
                    // When moving forward past 360: from old 300 to target 60 the span is 120. At
                    // 3/4 of fRotateTime that gives 90, so 390, which wraps to 30.
                    if (fOldRotateY > fRotateY)
                        fTemp = (fRotateY + 360f - fOldRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;
                    else
                        fTemp = (fRotateY - fOldRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;
                }
                else
                {
                    // When moving in reverse past 0: from old 60 to target 300 the span is 120,
                    // negated. At 3/4 that gives -90, so -30, which wraps to 330.
                    if (fOldRotateY < fRotateY)
                        fTemp = (fOldRotateY +360f - fRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;
                    else
                        fTemp = (fOldRotateY - fRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;
                    fTemp *= -1;
                }
                if (fOldRotateY + fTemp > 360)
                    vEuler.y = fOldRotateY+ fTemp - 360;
                else if(fOldRotateY + fTemp < 0)
                    vEuler.y = 360 + (fOldRotateY + fTemp);
                else
                    vEuler.y = fOldRotateY + fTemp;
                transform.localRotation = Quaternion.Euler(vEuler);
            }
            else
            {
                // Once fRotateTime has passed, the yaw snaps exactly to the target.
                vEuler.y = fRotateY;
                fOldRotateY = fRotateY;
                transform.localRotation = Quaternion.Euler(vEuler);
            }
        }
    }
}
