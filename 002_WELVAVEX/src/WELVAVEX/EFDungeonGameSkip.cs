using JsonFx.Json;

namespace WELVAVEX
{
    public class EFDungeonGameSkip
    {
        /// <summary>
        /// Sends exactly the fields of EFGameSkip.Req.
        /// </summary>
        public class Req : EFGameSkip.Req     // LET BE CAREFUL!
	    {
        }; // Req
    
        public class Ack : EFGameSkip.Ack
        {
            public int friendStage;
        }; // Ack
    }; // EFDungeonGameSkip
}
