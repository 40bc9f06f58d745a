/*
 * Holds the outcome of one hit: the damage amount, critical, hit, miss and reflect flags, the hit
 * attribute type and a link parameter.
 */
using WELVAVEX;
using UnityEngine;

public class LDDamageResult
{
    public float Damage = 0.0f;
    public bool bCritical = false;
    public bool bHit = false;
    public bool bMiss = false;
    public int nHitAttributeType = 0;
    public string LinkParameter;
    public bool bReflect = false;
}
