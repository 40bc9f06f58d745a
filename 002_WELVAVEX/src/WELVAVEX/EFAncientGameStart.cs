/*
 * Game start request gains a ticket field; reply gains a reset date.
 */
using System;

using JsonFx.Json;

namespace WELVAVEX
{
public class EFAncientGameStart
{
    public class Req : GameStart.Req
    {
        public int ticket;
    }; // Req

    public class Ack : GameStart.Ack
    {
        public DateTime resetDate;
    }; // Ack
};
}
