using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for ending an immortal-mode stage.
/// </summary>
public class EFImmortalGameEnd
{
    /// <summary>
    /// Sends exactly the fields of EFImmortalLinkStart.Req, so any change to that request changes
    /// this one too.
    /// </summary>
    public class Req : EFImmortalLinkStart.Req     // LET BE CAREFUL!
    {
    }; // Req

    public class Ack : AckBase
    {
        /// <summary>
        /// Starts as an empty instance, so reading it never needs a null check even when the reply
        /// omits it.
        /// </summary>
        public Account.Immortal stage = new Account.Immortal();        // 다음 스테이지 정보
        public GameReward rewards = new GameReward();                  // 보상 정보
        public int maxLink;                                            // 최대 링크 갯수.
        public int lapTime;						                       // 클리어 시간.

        public int ranking;                                        // 현재 랭킹.
        /// <summary>
        /// Only meaningful when the stage was lost.
        /// </summary>
        public int change;                                         // Lose인 경우 어떤 변동 였나? 계단형으로..

        public Account.TimeGenAsset energy = new Account.TimeGenAsset();    // 정수
        public int accountExp;                                                                 // 계정 경험치
    }; // Ack
};  // EFImmortalGameEnd
}
