/*
 * Req sends a target and a grade through ReqClan; Ack returns a target and a grade of the same
 * types.
 */
namespace WELVAVEX
{
    public class EFClanMemGradeSet
    {
        public class Req : ReqClan
        {
            public long target;
            public int grade;
        }
        public class Ack : AckBase
        {
            public long target;
            public int  grade;
        }
    }
}
