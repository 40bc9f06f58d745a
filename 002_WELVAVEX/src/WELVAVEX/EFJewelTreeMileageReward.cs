/*
 * Req has no fields of its own; Ack returns an int mileage and a GameReward.
 */
namespace WELVAVEX
{
    public class EFJewelTreeMileageReward
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public int mileage;
            public GameReward rewards = new GameReward();
        }
    }
}
