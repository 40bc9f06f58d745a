using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for retrying an immortal-mode stage.
/// </summary>
public class EFImmortalGameRetry
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public long stageIdx;
    }; // Req

    public class Ack : AckBase
    {
        // 재도전 후, 남아있는 기회
        public int retry;

        // 재소모되는 에셋
        public Asset asset = new Asset();
    }; // Ack
};  // EFImmortalGameRetry
}
