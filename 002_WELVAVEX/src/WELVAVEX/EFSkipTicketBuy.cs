using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for buying skip tickets.
/// </summary>
public class EFSkipTicketBuy
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int count;
    }; // Req
    
    public class Ack : AckBase
    {
        public List<Asset> assets = new List<Asset>();     // (지하신전) Skip하고 받음.
    }; // Ack
}; // EFSkipTicketBuy
}
