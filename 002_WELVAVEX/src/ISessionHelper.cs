/*
 * Declares the session contract for the Dradevo service: querying token and EULA state, logging
 * in, linking, logging out, withdrawing and showing its UI. Operations that reach the service take
 * a DradevoRequest callbackObject parameter.
 */
using UnityEngine;

public interface ISessionHelper
{
    // Session Info
    bool IsOpened();
    bool HasToken();
    bool IsAllowedEULA();
    string GetAccessToken();
    string GetRefreshToken();

    // Session Control
    void Login(AuthType authType, DradevoRequest callbackObject);
    /// <summary>
    /// This overload also passes an access token already obtained for the SNS that authType names.
    /// </summary>
    void Login(AuthType authType, string snsAccessToken, DradevoRequest callbackObject);
    void LoginByUI(DradevoRequest callbackObject);
    void LinkServiceWithAuthType(AuthType authType, DradevoRequest callbackObject);
    void LinkServiceWithAuthType(AuthType authType, string snsAccessToken, DradevoRequest callbackObject);
    void Logout(DradevoRequest callbackObject);
    void Withdraw(DradevoRequest callbackObject);
    void RequestProfile(DradevoRequest callbackObject);

    // UI for DradevoIDP
    void ShowDradevoMain();
    void ShowClickWrap(DradevoRequest callbackObject);
    void ShowEULA();
    /// <summary>
    /// DradevoProfileViewType starts at 1, so a default value 0 names no view.
    /// </summary>
    void ShowViewByType(DradevoProfileViewType viewType);
    void SetAllowedEULA(bool isAllowed);
    bool IsAlreadyLogin();
    /// <summary>
    /// Takes LanguageType, which starts at 1 (GAME_LANG_EN), not the zero-based LANGUAGE_TYPE.
    /// </summary>
    void SetGameLanguage(LanguageType languageType);
    void HideDradevoStart();

    /// <summary>
    /// The user key is a string here but an int in IUserHelper.AddFriend.
    /// </summary>
    void RequestMergeAccount(string userkey, DradevoRequest callbackObject);
    void RequestVerifyAccount(AuthType authType, DradevoRequest callbackObject);
}
