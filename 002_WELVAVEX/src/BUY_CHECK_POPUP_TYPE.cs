/// <summary>
/// Popup kinds for confirming diamond box purchases. DIA, SPIRIT and VIP_SPECIAL are second names
/// for the same three values.
/// </summary>
public struct BUY_CHECK_POPUP_TYPE
{
    public const int NONE = 0;
    public const int LuckyBoxDia = 1;
    public const int SpiritLuckyBoxDia = 2;
    public const int VIPBoxDia = 3;
    public const int DIA = LuckyBoxDia, SPIRIT = SpiritLuckyBoxDia, VIP_SPECIAL = VIPBoxDia;
}
