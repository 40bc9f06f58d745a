/*
 * Two UI layer codes: TOP is 1 and GNB is 2.
 */
using UnityEngine;

public struct UI_TYPE
{
    public const int TOP = 1;
    public const int GNB = 2;
}
