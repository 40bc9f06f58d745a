/*
 * Moves the object from StartPos to EndPos along an arc over Duration seconds of real time, so the
 * movement ignores Time.timeScale. StartAni sets the path and the clock, Update moves the object
 * each frame, and GetPos adds a sideways bulge to the straight line.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Common_JewelTreeGainEff : MonoBehaviour
{
    struct STATE
    {
        public const int NONE = 0;
        public const int START = 1;
    }

    int                                     state;

    Vector3                                 StartPos;
    Vector3                                 EndPos;

    float                                   LerpHeight;
    float                                   startTime;
    float                                   Duration = 1f;

    public void StartAni(Vector3 startPos, Vector3 endPos, float duration, float lerpHeight)
    {
        state = STATE.START;

        StartPos = startPos;
        transform.localPosition = StartPos;

        EndPos = endPos;
        Duration = duration;

        LerpHeight = lerpHeight;

        startTime = Time.realtimeSinceStartup;

        // The arc height scales with distance: 450 or less gives a factor of 0.2, 1300 or more
        // gives 1.2, and 875 gives 0.7.
        LerpHeight *= Mathf.Lerp(0.2f, 1.2f, ((StartPos - EndPos).magnitude - 450f) / (1300f - 450f));
    }

    void Update()
    {
        if (state == STATE.NONE)
            return;

        float t = (Time.realtimeSinceStartup - startTime) / Duration;

        if (t < 1f)
            transform.localPosition = GetPos(t);
    }

    Vector3 GetPos(float t)
    {
        Vector3 a = (EndPos - StartPos).normalized;
        Vector3 b = Variable.GetVector3(0, 0, -1);

        // Crossing with (0,0,-1) gives the direction perpendicular to the path in the XY plane.
        // The sine offset is zero at both ends and peaks at t 0.5 with the full LerpHeight.
        Vector3 newa = Vector3.Cross(b, a);

        float lerpX = Mathf.Lerp(0f, 180f, t);
        float LerpOffset = Mathf.Sin(lerpX * Mathf.Deg2Rad);

        float offset = LerpOffset * LerpHeight;

        Vector3 returnValue = Vector3.Lerp(StartPos, EndPos, t) + newa.normalized * offset;

        return returnValue;
    }
}
