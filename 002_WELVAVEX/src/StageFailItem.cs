/*
 * Base for the stage-fail advice cards. Set stores the advice type, its two values and the
 * game-end data, and binds the button to ButtonClick. Subclasses call base.Set first and then read
 * the stored fields. They also call base.ButtonClick first, so StageFailPanel.SetEndInfo receives
 * the end info and stage row before the scene change they reserve.
 */
using UnityEngine;

#pragma warning disable

public class StageFailItem : MonoBehaviour {
    protected GameManager myGM { get { return Singleton<GameManager>.instance; } }

    public GameObject Button;
    public UILabel titleLabel;
    public UILabel descLabel;

    protected int adviceType;
    protected int adviceValue1;
    protected int adviceValue2;

    protected WELVAVEX.GameEnd.Ack endAck;
    protected RowDataContainer.StageInfo.DataSegment stageData;

    public virtual void Awake()
    {
        // Inactive children are included. Each label with non-empty text has that text treated as
        // a UI code and replaced by its parsed value when the component awakes.
        foreach(UILabel label in transform.GetComponentsInChildren<UILabel>(true))
        {
            if (!string.IsNullOrEmpty(label.text))
                label.text = TableManager.ParseUICode(label.text);
        }

    }

    public virtual void Set(int _adviceType, int _adviceValue1, int _adviceValue2, WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
    {
        adviceType = _adviceType;
        adviceValue1 = _adviceValue1;
        adviceValue2 = _adviceValue2;
        endAck = _endAck;
        stageData = _stageData;

        // Assigning onClick replaces any handler set before, so calling Set again does not add a
        // second click handler.
        UIEventListener.Get(Button).onClick = ButtonClick;
    }

    public virtual void ButtonClick(GameObject go)
    {
        StageFailPanel.SetEndInfo(endAck, stageData);
    }

}
