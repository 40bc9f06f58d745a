/*
 * Shows the advancement-complete result. Init unpacks a property and character pair from the relay
 * data and fills the CharacterAdvenceInfoScript on the same object. It then spawns a background
 * effect that stays hidden for 0.2 seconds before it appears.
 */
using UnityEngine;
using System.Collections;
using WELVAVEX;

public class CharacterAdvenceResultPanel : BasePanel
{

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        object[] dataArray = data.relayValue as object[];


        // relayValue must be an object[] holding the LDCharacterProperty at index 0 and the
        // Character at index 1.
        SetData((LDCharacterProperty)dataArray[0], (WELVAVEX.Character)dataArray[1]);

        GameObject bg = UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_advancement_complete"),Variable.GetVector3(0f,0f,100f),Vector3.zero,1f, -2);
        bg.SetActive(false);
        StartCoroutine(DleayShowBgEff(bg));
    }

    IEnumerator DleayShowBgEff(GameObject BgEff)
    {
        yield return new WaitForSeconds(0.2f);

        // The check skips the effect if it was destroyed during the wait.
        if(BgEff != null) {
            BgEff.SetActive(true);
        }
    }

    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    public void SetData(LDCharacterProperty charProperty, WELVAVEX.Character charInfo)
    {
        // The script receives itemAdvance one below the stored value, and the increment after it
        // puts the value back on the same Character object.
        charInfo.itemAdvance--;
        gameObject.GetComponent<CharacterAdvenceInfoScript>().SetData(charProperty,charInfo);
        charInfo.itemAdvance++;
    }

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }
}
