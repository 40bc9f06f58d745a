/*
 * Base for UI objects that are not panels. On Start it replaces UI code keys in child inputs,
 * labels and popup list items with TableManager text, once LDRepository has finished loading.
 * OnDestroy sets bDestroy so subclasses can check whether the object is being destroyed.
 */
using UnityEngine;

public class BaseUIObject : MonoBehaviour
{
    protected GameManager myGM { get { return Singleton<GameManager>.instance; } }
    protected bool bDestroy = false;

    public virtual void Start()
    {
        this.InitParseText();
    }

    public virtual void OnDestroy()
    {
        bDestroy = true;
    }

    /// <summary>
    /// Same localization pass as BasePanel.InitParseText, without the popup font copy. It runs once
    /// from Start, so text set afterwards is not converted.
    /// </summary>
    private void InitParseText()
    {
        if (Singleton<GameManager>.instance.LDRepository.isLoadDone) {
            UIInput[] _UIInputs = transform.GetComponentsInChildren<UIInput>(true);
            foreach (UIInput _UIInput in _UIInputs) {
                if (!string.IsNullOrEmpty(_UIInput.defaultText))
                    _UIInput.defaultText = TableManager.ParseUICode(_UIInput.defaultText);
            }

            UILabel[] labels = transform.GetComponentsInChildren<UILabel>(true);
            foreach (UILabel label in labels)
            {
                if (!string.IsNullOrEmpty(label.text))
                    label.text = TableManager.ParseUICode(label.text);
            }
            
            UIPopupList[] popupLists = transform.GetComponentsInChildren<UIPopupList>(true);
            foreach (UIPopupList popupList in popupLists)
            {
                for(int i = 0; i < popupList.items.Count; ++i)
                {
                    if (!string.IsNullOrEmpty(popupList.items[i]))
                        popupList.items[i] = TableManager.ParseUICode(popupList.items[i]);
                }
            }
        }
    }
}
