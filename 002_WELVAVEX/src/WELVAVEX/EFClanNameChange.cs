/*
 * Req sends a name string through ReqClan; Ack returns a name and an int ticket.
 */
namespace WELVAVEX
{
    public class EFClanNameChange
    {
        public class Req : ReqClan
        {
            public string name;
        }
        public class Ack : AckBase
        {
            public string name;
            public int ticket;
        }
    }
}
