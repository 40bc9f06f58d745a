/*
 * Carries what a panel needs when it opens: the target UI_PANEL and one relay value. The params
 * constructor packs several arguments into one object array, which the receiver can then index.
 * ReservedDelayPanel records a panel to show after a delay, with its argument, its timers and a
 * result callback. CurrencyLabel bundles currency widgets and counts with colors for affordable
 * and unaffordable states.
 */
using UnityEngine;

//=============================================================================
// BaseUIRelayData
//=============================================================================

#region BaseUIRelayData
public class BaseUIRelayData
{
    #region Private Member Valiable
    //UI 패널 
    private UI_PANEL   mPanel;
    //UI 패널에 넘길 부가 정보
    private object    mRelayValue;
    #endregion Private Member Valiable

    /// <summary>
    /// Stores the value as given. The params overload also lands here through its (object) cast, so
    /// (panel, 1, callback) is stored as object[]{1, callback}. A single non-array argument binds
    /// here directly, so relayValue is that object itself and not a one-element array.
    /// </summary>
    public BaseUIRelayData(UI_PANEL _panel, object _relayValue)
    {
        mPanel = _panel;
        mRelayValue = _relayValue;
    }

    /// <summary>
    /// Several values arrive as one object array.
    /// </summary>
    public BaseUIRelayData(UI_PANEL _panel, params object[] _relayValues) : this(_panel, (object)_relayValues)
    {
    }

    #region Properties
    public UI_PANEL panel
    {
        get { return mPanel;      }
    }

    public object relayValue
    {
        get { return mRelayValue; }
    }
    #endregion Properties

    #region Public Method
    /// <summary>
    /// Replaces only the relay value; panel has no setter and stays as constructed.
    /// </summary>
    public void SetRelayValue(object _relayValue)
    {
        mRelayValue = _relayValue;
    }

    #endregion Public Method

}
#endregion BaseUIRelayData


#region ReservedDelayPanel
public class ReservedDelayPanel
{
    public UI_PANEL                                     enPanel;
    public System.Object                                kArgument;
    public float                                        fShowDelay;
    /// <summary>
    /// The constructor does not set this field, so it starts at 0.
    /// </summary>
    public float                                        fAccumTime;
    public UIManager.delegate_DelayedShowPanel          kResultCallback;

    public ReservedDelayPanel(UI_PANEL _enPanel, System.Object _kArgument, float _fShowDelay, UIManager.delegate_DelayedShowPanel _kResultCallback)
    {
        enPanel                 = _enPanel;
        kArgument               = _kArgument;
        fShowDelay              = _fShowDelay;
        kResultCallback         = _kResultCallback;
    }

    /// <summary>
    /// Drops only the callback reference; panel, argument and timers keep their values.
    /// </summary>
    public void Clear()
    {
        kResultCallback         = null;
    }
};
#endregion ReservedDelayPanel
#region CurrencyLabel 재화 라벨
public class CurrencyLabel
{
    public UILabel label;
    public int currencyType;
    public int currencyCount;
    public long currencyValue;

    public UISprite BackGroundTexture;

    public UILabel textLabel;
    public UILabel textCountLabel01;
    public UILabel textCountLabel02;

    /// <summary>
    /// Defaults are white when the currency can be bought and red when it cannot; both are public
    /// and can be overridden.
    /// </summary>
    public Color buyAbleColor = Color.white;
    public Color buyNotAbleColor = Color.red;
}
#endregion CurrencyLabel 재화 라벨
