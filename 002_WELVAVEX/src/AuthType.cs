/// <summary>
/// 인증 타입
/// </summary>
public enum AuthType
{

    //-------------------------------------------------------
    // [ 비연동, 내부용 ]
    //-------------------------------------------------------

    NONE            = 0 ,   // 없음 
    /// <summary>
    /// Values are explicit and run from 0 to 11; a new entry takes the next free number rather than
    /// shifting these.
    /// </summary>
    GUEST           = 1 ,   // 비회원 
    NEST            = 2 ,   // 네스트 


    //-------------------------------------------------------
    // [ 직접 연동 ]
    //-------------------------------------------------------

    DRADEVO          = 3 ,   // 회원 DB 식별자 
    FACEBOOK        = 4 ,   // "페이스북" 페이스북 앱 권한 인증 (SDK)  
    GOOGLE_PLUS     = 5 ,   // "구글 +" 구글 회원 인증   
    TWITTER         = 6 ,   // "트위터" 트위터 글쓰기 앱 권한 인증 (SDK)   
    NAVER           = 7 ,   // "네이버" 네이버 회원 인증   


    //-------------------------------------------------------
    // [ 간접 연동 ( by INStore ) ]
    //-------------------------------------------------------
    GOOGLE_PLAY     = 8 ,   // "구글 플레이" 구글 회원 인증    


    //-------------------------------------------------------
    // [ refresh token 보내기 ]
    //-------------------------------------------------------
    REFRESH_TOKEN    = 9 , // 특별한 조건으로 새로운 Access Token을 다시 만들어 로그인 진행
    /// <summary>
    /// REFRESH_TOKEN, JOIN and RETRY_API choose how to log in, not which account provider.
    /// </summary>
    JOIN             = 10 , // 기존 계정에 대해 가입만 진행



    // retry 인증
    RETRY_API        = 11
}
