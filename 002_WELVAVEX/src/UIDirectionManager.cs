/*
 * Drives UI motion and one-shot visual effects for panels and widgets through static helpers. A
 * panel direction key is looked up in a fixed table that maps it to one or more animation kinds.
 * Each kind becomes a tween on the target GameObject, with start and end values taken from the
 * object's current transform, the screen size or optional custom data. Most tweens are handed to a
 * shared cleanup on finish and then invoke the caller's end callback. The remaining helpers load
 * effect prefabs, parent them under a given object and set render queue and transform; some also
 * spawn a text label that rises, fades and is destroyed on a timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic; //List, Dictionary 사용하려면 

/// <summary>
/// All members are static, so the class is used as a helper even though it derives from
/// MonoBehaviour. The Destroy and DestroyImmediate calls below resolve to the static methods it
/// inherits from UnityEngine.Object.
/// </summary>
public class UIDirectionManager : MonoBehaviour
{
    /// <summary>
    /// Animation kinds understood by SetAnimation. Explicit values pin CENTER_FROM_SCTOP at 3,
    /// SHAKE at 19 and TWEEN_SCALE_X at 31, so no member has 2, 18 or 30. Members after each pinned
    /// one count up from it, so adding more than one member before a pinned value makes two members
    /// share a number. An integer cast to 2, 18 or 30 reaches the default branch of SetAnimation.
    /// </summary>
    public enum ANIMAIONTYPE
    {
        CENTER_FROM_SCLEFT,
        CENTER_FROM_SCRIGHT,
        /// <summary>
        /// Pinned to 3, so CENTER_FROM_SCRIGHT is 1, the CENTER_TO_ members are 5 to 8 and FADE_IN
        /// is 9.
        /// </summary>
        CENTER_FROM_SCTOP = 3,
        CENTER_FROM_SCBOTTOM,

        CENTER_TO_SCLEFT,
        CENTER_TO_SCRIGHT,
        CENTER_TO_SCTOP,
        CENTER_TO_SCBOTTOM,

        FADE_IN,
        FADE_OUT,

        ZOOM_IN,
        ZOOM_OUT,

        ZOOM_IN_OUT_IN_OUT,
        ROTATION_X,
        ROTATION_Y,
        ROTATION_Z,
        CUSTOM_MOVE,

        /// <summary>
        /// Pinned to 19; CUSTOM_MOVE above is 17, and the MOVE_FROM_ and MOVE_TO_ members below run
        /// from 20 to 27.
        /// </summary>
        SHAKE = 19, // 좌우로 깜짝

        MOVE_FROM_LEFT, // 왼쪽에서 우측으로
        MOVE_FROM_RIGHT, // 우측에서 왼쪽으로
        MOVE_FROM_TOP, // 상에서 하로
        MOVE_FROM_BOTTOM, // 하에서 위로

        MOVE_TO_LEFT, // 우측에서 왼쪽으로
        MOVE_TO_RIGHT, // 왼쪽에서 우측으로
        MOVE_TO_TOP, // 하에서 상으로
        MOVE_TO_BOTTOM, // 상에서 하로

        HIGHLIGHT_TWINKLE, // 강조하과 반짝이기

        TWEEN_ALPHA_PINGPONG,

        /// <summary>
        /// Pinned to 31 after TWEEN_ALPHA_PINGPONG at 29; SCALE through DEALY_PUNCH follow as 32 to
        /// 36.
        /// </summary>
        TWEEN_SCALE_X = 31,

        SCALE,

        ZOOM_IN_OUT_IN_OUT_FAST,
        FAST_FADE_IN,
        FAST_MOVE_FROM_RIGHT,

        DEALY_PUNCH,
    }

    /// <summary>
    /// Maps each panel direction key to the animation kinds played together on one object.
    /// SetAnimationDirection starts every kind in an array at the same moment, so FADEIN_AND_ZOOMIN
    /// runs a 0.5 s alpha tween and a 0.5 s scale tween in parallel. A key missing from this table
    /// plays nothing.
    /// </summary>
    static Dictionary<BasePanel.DIRECTERTYPE, ANIMAIONTYPE[]> directionDic = new Dictionary<BasePanel.DIRECTERTYPE, ANIMAIONTYPE[]>
    {
        { BasePanel.DIRECTERTYPE.FADEIN , new ANIMAIONTYPE[] { ANIMAIONTYPE.FADE_IN } },
        { BasePanel.DIRECTERTYPE.FADEOUT , new ANIMAIONTYPE[] { ANIMAIONTYPE.FADE_OUT } },
        { BasePanel.DIRECTERTYPE.FADEIN_AND_ZOOMIN , new ANIMAIONTYPE[] { ANIMAIONTYPE.FADE_IN, ANIMAIONTYPE.ZOOM_IN } },
        { BasePanel.DIRECTERTYPE.FADEOUT_AND_ZOOMOUT , new ANIMAIONTYPE[] { ANIMAIONTYPE.FADE_OUT, ANIMAIONTYPE.ZOOM_OUT} },
        { BasePanel.DIRECTERTYPE.FADEIN_AND_MOVE_FROM_RIGHT , new ANIMAIONTYPE[] { ANIMAIONTYPE.FADE_IN, ANIMAIONTYPE.MOVE_FROM_RIGHT} },
        { BasePanel.DIRECTERTYPE.FADEOUT_AND_MOVE_TO_RIGHT , new ANIMAIONTYPE[] { ANIMAIONTYPE.FADE_OUT, ANIMAIONTYPE.MOVE_TO_RIGHT} },
        { BasePanel.DIRECTERTYPE.FAST_FADEIN_AND_MOVE_FROM_RIGHT , new ANIMAIONTYPE[] { ANIMAIONTYPE.FAST_FADE_IN, ANIMAIONTYPE.FAST_MOVE_FROM_RIGHT} },
        { BasePanel.DIRECTERTYPE.POPUP_SCALE_PUNCH, new ANIMAIONTYPE[] { ANIMAIONTYPE.DEALY_PUNCH} }
    };

    /// <summary>
    /// Starts every animation listed for the key and returns true if at least one of them started.
    /// The same endCallback is handed to each animation, so a two-kind entry such as
    /// FADEOUT_AND_ZOOMOUT invokes it twice, once as each tween finishes. An unknown key returns
    /// false without ever invoking endCallback.
    /// </summary>
    public static bool SetAnimationDirection(GameObject go, BasePanel.DIRECTERTYPE directerTypeKey, Action endCallback = null)
    {
        // Starts false and becomes true once any listed kind is accepted; an empty array would
        // leave it false.
        bool succed = false;

        if (directionDic.ContainsKey(directerTypeKey) == true)
        {
            // The kinds do not wait for one another: each SetAnimation call only sets up its tween
            // and returns, so all of them run over the same time span.
            foreach (ANIMAIONTYPE anitype in directionDic[directerTypeKey])
            {
                if (SetAnimation(go, anitype, endCallback) == true)
                    succed = true;
            }
        }

        return succed;
    }

    /// <summary>
    /// Sets up a tween for one animation kind on go and registers a finish handler; in most
    /// branches that handler passes the tween to RemoveAnimation and then calls endCallback. Every
    /// named kind returns true, and only the default branch returns false. CUSTOM_MOVE and SCALE
    /// read customData and need it non-null, while FADE_OUT reads it only when it is given.
    /// </summary>
    public static bool SetAnimation(GameObject go, ANIMAIONTYPE aniType, Action endCallback = null, CUSTOM_ANIMATION_DATA customData = null)
    {
        // Stays true unless the default branch runs.
        bool succed = true;

        switch (aniType)
        {
            // CENTER_FROM_ kinds slide along one axis from a quarter of the screen size away to 0
            // on that axis, keeping the other two coordinates. With Screen.width 1280,
            // CENTER_FROM_SCLEFT moves x from -320 to 0 in 0.5 s, wherever x was before the call.
            case ANIMAIONTYPE.CENTER_FROM_SCLEFT:
                // AddComponent always attaches a new TweenPosition, so each call adds its own
                // position tween to the object rather than reusing one already there.
                TweenPosition tpCenterFromLeft = go.AddComponent<TweenPosition>();
                {
                    tpCenterFromLeft.duration = 0.5f;
                    // Screen.width is an int, and dividing by 4f keeps the fraction, so a width of
                    // 1366 gives a start of x = -341.5.
                    tpCenterFromLeft.from = Variable.GetVector3(-Screen.width / 4f, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterFromLeft.to = Variable.GetVector3(0, go.transform.localPosition.y, go.transform.localPosition.z);
                    // The handler closes over this particular tween and hands it to
                    // RemoveAnimation before calling endCallback.
                    tpCenterFromLeft.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterFromLeft);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.CENTER_FROM_SCRIGHT:
                // Mirror of the left case: with Screen.width 1280 the object enters from x = 320
                // and ends at x = 0.
                TweenPosition tpCenterFromRight = go.AddComponent<TweenPosition>();
                {
                    tpCenterFromRight.duration = 0.5f;
                    tpCenterFromRight.from = Variable.GetVector3(Screen.width / 4f, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterFromRight.to = Variable.GetVector3(0, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterFromRight.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterFromRight);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // Top and bottom use Screen.height / 4 on y. With a height of 720, the object starts
            // at y = 180 here, or at y = -180 for CENTER_FROM_SCBOTTOM, and ends at y = 0.
            case ANIMAIONTYPE.CENTER_FROM_SCTOP:
                TweenPosition tpCenterFromTop = go.AddComponent<TweenPosition>();
                {
                    tpCenterFromTop.duration = 0.5f;
                    tpCenterFromTop.from = Variable.GetVector3(go.transform.localPosition.x, Screen.height / 4f, go.transform.localPosition.z);
                    tpCenterFromTop.to = Variable.GetVector3(go.transform.localPosition.x, 0, go.transform.localPosition.z);
                    tpCenterFromTop.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterFromTop);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.CENTER_FROM_SCBOTTOM:
                TweenPosition tpCenterFromBottom = go.AddComponent<TweenPosition>();
                {
                    tpCenterFromBottom.duration = 0.5f;
                    tpCenterFromBottom.from = Variable.GetVector3(go.transform.localPosition.x, -Screen.height / 4f, go.transform.localPosition.z);
                    tpCenterFromBottom.to = Variable.GetVector3(go.transform.localPosition.x, 0, go.transform.localPosition.z);
                    tpCenterFromBottom.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterFromBottom);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // CENTER_TO_ kinds start from the current local position and end a quarter screen away
            // on one axis, keeping the others. With Screen.width 1280, CENTER_TO_SCLEFT ends at x
            // = -320 wherever x started.
            case ANIMAIONTYPE.CENTER_TO_SCLEFT:
                TweenPosition tpCenterToLeft = go.AddComponent<TweenPosition>();
                {
                    tpCenterToLeft.duration = 0.5f;
                    tpCenterToLeft.from = Variable.GetVector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterToLeft.to = Variable.GetVector3(-Screen.width / 4f, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterToLeft.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterToLeft);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.CENTER_TO_SCRIGHT:
                TweenPosition tpCenterToRight = go.AddComponent<TweenPosition>();
                {
                    tpCenterToRight.duration = 0.5f;
                    tpCenterToRight.from = Variable.GetVector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterToRight.to = Variable.GetVector3(Screen.width / 4f, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterToRight.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterToRight);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // With Screen.height 720 this ends at y = 180, and CENTER_TO_SCBOTTOM below ends at y
            // = -180.
            case ANIMAIONTYPE.CENTER_TO_SCTOP:
                TweenPosition tpCenterToTop = go.AddComponent<TweenPosition>();
                {
                    tpCenterToTop.duration = 0.5f;
                    tpCenterToTop.from = Variable.GetVector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterToTop.to = Variable.GetVector3(go.transform.localPosition.x, Screen.height / 4f, go.transform.localPosition.z);
                    tpCenterToTop.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterToTop);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.CENTER_TO_SCBOTTOM:
                TweenPosition tpCenterToBottom = go.AddComponent<TweenPosition>();
                {
                    tpCenterToBottom.duration = 0.5f;
                    tpCenterToBottom.from = Variable.GetVector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCenterToBottom.to = Variable.GetVector3(go.transform.localPosition.x, -Screen.height / 4f, go.transform.localPosition.z);
                    tpCenterToBottom.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCenterToBottom);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Moves from the current local position to customData.ToPosition in 0.5 s; customData
            // must be supplied for this kind.
            case ANIMAIONTYPE.CUSTOM_MOVE:
                TweenPosition tpCustomMove = go.AddComponent<TweenPosition>();
                {
                    tpCustomMove.duration = 0.5f;
                    tpCustomMove.from = Variable.GetVector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                    tpCustomMove.to = customData.ToPosition;
                    tpCustomMove.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpCustomMove);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // TweenAlpha.Begin sets a 0.5 s duration and a target alpha of 1. From is then forced
            // to 0.3, so the fade always starts partly visible instead of at the value Begin
            // recorded.
            case ANIMAIONTYPE.FADE_IN:
                TweenAlpha taIn = TweenAlpha.Begin(go, 0.5f, 1f);
                {
                    taIn.from = 0.3f;
                    taIn.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(taIn);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // Same as FADE_IN but 0.35 s long, the same as FAST_MOVE_FROM_RIGHT, so the
            // FAST_FADEIN_AND_MOVE_FROM_RIGHT pair ends both tweens together.
            case ANIMAIONTYPE.FAST_FADE_IN:
                TweenAlpha taFastIn = TweenAlpha.Begin(go, 0.35f, 1f);
                {
                    taFastIn.from = 0.3f;
                    taFastIn.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(taFastIn);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Fades from fully opaque to 0 in 0.5 s, and the start is forced to 1 even if the
            // object was already dimmer. A non-null customData delays the start by its delayTime;
            // null means no delay.
            case ANIMAIONTYPE.FADE_OUT:
                TweenAlpha taOut = TweenAlpha.Begin(go, 0.5f, 0f);
                {
                    taOut.from = 1;
                    taOut.delay = customData == null ? 0 : customData.delayTime;
                    taOut.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(taOut);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Grows from an absolute scale of 0.5 on every axis to the scale the object has now.
            // At scale (2,2,2) it runs from 0.5 to 2, not from 1 to 2.
            case ANIMAIONTYPE.ZOOM_IN:
                TweenScale tzIn = TweenScale.Begin(go, 0.5f, go.transform.localScale);
                {
                    tzIn.from = (Vector3.one / 2f);
                    tzIn.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tzIn);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // Shrinks from the current scale to an absolute 0.5 on every axis, so the object is
            // left at half size rather than hidden.
            case ANIMAIONTYPE.ZOOM_OUT:
                TweenScale tzOut = TweenScale.Begin(go, 0.5f, (Vector3.one / 2f));
                {
                    tzOut.from = go.transform.localScale;
                    tzOut.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tzOut);
                        if (endCallback != null)
                            endCallback();
                    }));
                                }
                break;
            // The 0.5 target passed to Begin is only a placeholder, because to and from are both
            // replaced from customData, which must be non-null. This tween runs for 0.2 s.
            case ANIMAIONTYPE.SCALE:
                TweenScale tsScale = TweenScale.Begin(go, 0.2f, (Vector3.one / 2f));
                {
                    tsScale.to = customData.ToScale;
                    tsScale.from = customData.FromScale;
                    tsScale.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tsScale);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // Three chained scale tweens relative to the starting scale s, each started from the
            // previous one's finish handler. They run 3s to 0.8s in 0.3 s, then 0.8s to 1.2s in
            // 0.25 s, then 1.2s back to s in 0.2 s, 0.75 s in all. The first frame jumps to three
            // times the size.
            case ANIMAIONTYPE.ZOOM_IN_OUT_IN_OUT:
                // Copies the scale once before any stage runs, so every stage is relative to the
                // scale at call time rather than to a value changed by an earlier stage.
                var scale1 = Variable.GetVector3(go.transform.localScale.x, go.transform.localScale.y, go.transform.localScale.z);
                var scale2 = scale1 * 3f;
                var scale3 = scale1 * 0.8f;
                var scale4 = scale1 * 1.2f;
                var scale5 = scale1;
                {
                    var ts1 = TweenScale.Begin(go, 0.3f, scale3);
                    ts1.from = scale2;
                    ts1.onFinished.Add(new EventDelegate(() =>
                    {
                        // Each stage's tween is destroyed immediately, before the next Begin, so
                        // Begin attaches a fresh TweenScale instead of finding and reusing the one
                        // whose handler is still running.
                        DestroyImmediate(ts1);
                        var ts2 = TweenScale.Begin(go, 0.25f, scale4);
                        ts2.from = scale3;
                        ts2.onFinished.Add(new EventDelegate(() =>
                        {
                            DestroyImmediate(ts2);
                            var ts3 = TweenScale.Begin(go, 0.2f, scale5);
                            ts3.from = scale4;
                            // Only the last stage's handler calls endCallback, so the caller is
                            // notified once, after all three stages.
                            ts3.onFinished.Add(new EventDelegate(() =>
                            {
                                RemoveAnimation(ts1);
                                if (endCallback != null)
                                    endCallback();
                            }));
                        }));
                    }));
                }
                break;
            // Same three-stage bounce with shorter stages of 0.25, 0.2 and 0.15 s, 0.6 s in all;
            // the scale factors 3, 0.8, 1.2 and 1 are unchanged.
            case ANIMAIONTYPE.ZOOM_IN_OUT_IN_OUT_FAST:
                var ScaleFast1 = Variable.GetVector3(go.transform.localScale.x, go.transform.localScale.y, go.transform.localScale.z);
                var ScaleFast2 = ScaleFast1 * 3f;
                var ScaleFast3 = ScaleFast1 * 0.8f;
                var ScaleFast4 = ScaleFast1 * 1.2f;
                var ScaleFast5 = ScaleFast1;
                {
                    var ts1 = TweenScale.Begin(go, 0.25f, ScaleFast3);
                    ts1.from = ScaleFast2;
                    ts1.onFinished.Add(new EventDelegate(() =>
                    {
                        DestroyImmediate(ts1);
                        var ts2 = TweenScale.Begin(go, 0.2f, ScaleFast4);
                        ts2.from = ScaleFast3;
                        ts2.onFinished.Add(new EventDelegate(() =>
                        {
                            DestroyImmediate(ts2);
                            var ts3 = TweenScale.Begin(go, 0.15f, ScaleFast5);
                            ts3.from = ScaleFast4;
                            ts3.onFinished.Add(new EventDelegate(() =>
                            {
                                RemoveAnimation(ts1);
                                if (endCallback != null)
                                    endCallback();
                            }));
                        }));
                    }));
                }
                break;

            // Rotation kinds turn from 90 degrees about one axis to the current local rotation in
            // 0.5 s. The start is absolute, so an object already tilted still starts ROTATION_X at
            // exactly (90, 0, 0).
            case ANIMAIONTYPE.ROTATION_X:
                TweenRotation trX = TweenRotation.Begin(go, 0.5f, go.transform.localRotation);
                {
                    trX.from = Variable.GetVector3(90f, 0, 0);
                    trX.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(trX);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.ROTATION_Y:
                TweenRotation trY = TweenRotation.Begin(go, 0.5f, go.transform.localRotation);
                {
                    trY.from = Variable.GetVector3(0, 90f, 0);
                    trY.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(trY);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.ROTATION_Z:
                TweenRotation trZ = TweenRotation.Begin(go, 0.5f, go.transform.localRotation);
                {
                    trZ.from = Variable.GetVector3(0, 0, 90f);
                    trZ.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(trZ);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // iTween shakes the position by up to 0.025 on x and y for 0.48 s with no finish hook
            // here. endCallback therefore runs right away, before the shake has played, and no
            // tween component is passed to RemoveAnimation.
            case ANIMAIONTYPE.SHAKE:
                iTween.ShakePosition(go, iTween.Hash("x", 0.025, "y", 0.025, "loopType", "none", "time", 0.48));
                if (endCallback != null)
                    endCallback();
                break;

            // MOVE_FROM_ kinds differ from CENTER_FROM_ by being relative: they start a quarter
            // screen away from the current local position and return to it. With Screen.width 1280
            // and x at 100, MOVE_FROM_LEFT runs x from -220 to 100.
            case ANIMAIONTYPE.MOVE_FROM_LEFT:
                TweenPosition tpMoveFromLeft = go.AddComponent<TweenPosition>();
                {
                    tpMoveFromLeft.duration = 0.5f;
                    // The tween's own transform is go's transform, since the component was just
                    // added to go.
                    tpMoveFromLeft.from = tpMoveFromLeft.transform.localPosition + Variable.GetVector3(-Screen.width / 4f, 0, 0);
                    tpMoveFromLeft.to = tpMoveFromLeft.transform.localPosition;
                    tpMoveFromLeft.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveFromLeft);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // With Screen.width 1280 and x at 100, the object enters from x = 420 and returns to
            // 100.
            case ANIMAIONTYPE.MOVE_FROM_RIGHT:
                TweenPosition tpMoveFromRight = go.AddComponent<TweenPosition>();
                {
                    tpMoveFromRight.duration = 0.5f;
                    tpMoveFromRight.from = tpMoveFromRight.transform.localPosition + Variable.GetVector3(Screen.width / 4f, 0, 0);
                    tpMoveFromRight.to = tpMoveFromRight.transform.localPosition;
                    tpMoveFromRight.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveFromRight);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // A 0.35 s variant of MOVE_FROM_RIGHT, paired with FAST_FADE_IN in the direction
            // table.
            case ANIMAIONTYPE.FAST_MOVE_FROM_RIGHT:
                TweenPosition tpFastMoveFromRight = go.AddComponent<TweenPosition>();
                {
                    tpFastMoveFromRight.duration = 0.35f;
                    tpFastMoveFromRight.from = tpFastMoveFromRight.transform.localPosition + Variable.GetVector3(Screen.width / 4f, 0, 0);
                    tpFastMoveFromRight.to = tpFastMoveFromRight.transform.localPosition;
                    tpFastMoveFromRight.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpFastMoveFromRight);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // With Screen.height 720 and y at 0, MOVE_FROM_TOP starts at y = 180 and
            // MOVE_FROM_BOTTOM at y = -180; both end at 0.
            case ANIMAIONTYPE.MOVE_FROM_TOP:
                TweenPosition tpMoveFromTop = go.AddComponent<TweenPosition>();
                {
                    tpMoveFromTop.duration = 0.5f;
                    tpMoveFromTop.from = tpMoveFromTop.transform.localPosition + Variable.GetVector3(0, Screen.height / 4f, 0);
                    tpMoveFromTop.to = tpMoveFromTop.transform.localPosition;
                    tpMoveFromTop.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveFromTop);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.MOVE_FROM_BOTTOM:
                TweenPosition tpMoveFromBottom = go.AddComponent<TweenPosition>();
                {
                    tpMoveFromBottom.duration = 0.5f;
                    tpMoveFromBottom.from = tpMoveFromBottom.transform.localPosition + Variable.GetVector3(0, -Screen.height / 4f, 0);
                    tpMoveFromBottom.to = tpMoveFromBottom.transform.localPosition;
                    tpMoveFromBottom.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveFromBottom);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // MOVE_TO_ kinds leave the current position for a point a quarter screen away and stay
            // there once the tween is handed to RemoveAnimation. With Screen.height 720 and y at
            // 50, MOVE_TO_BOTTOM ends at y = -130.
            case ANIMAIONTYPE.MOVE_TO_LEFT:
                TweenPosition tpMoveToLeft = go.AddComponent<TweenPosition>();
                {
                    tpMoveToLeft.duration = 0.5f;
                    tpMoveToLeft.from = tpMoveToLeft.transform.localPosition;
                    tpMoveToLeft.to = tpMoveToLeft.transform.localPosition + Variable.GetVector3(-Screen.width / 4f, 0, 0);
                    tpMoveToLeft.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveToLeft);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            // With Screen.width 1280 and x at 0, the object ends at x = 320; this is the exit half
            // of the FADEOUT_AND_MOVE_TO_RIGHT pair.
            case ANIMAIONTYPE.MOVE_TO_RIGHT:
                TweenPosition tpMoveToRight = go.AddComponent<TweenPosition>();
                {
                    tpMoveToRight.duration = 0.5f;
                    tpMoveToRight.from = tpMoveToRight.transform.localPosition;
                    tpMoveToRight.to = tpMoveToRight.transform.localPosition + Variable.GetVector3(Screen.width / 4f, 0, 0);
                    tpMoveToRight.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveToRight);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.MOVE_TO_TOP:
                TweenPosition tpMoveToTop = go.AddComponent<TweenPosition>();
                {
                    tpMoveToTop.duration = 0.5f;
                    tpMoveToTop.from = tpMoveToTop.transform.localPosition;
                    tpMoveToTop.to = tpMoveToTop.transform.localPosition + Variable.GetVector3(0, Screen.height / 4f, 0);
                    tpMoveToTop.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveToTop);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;
            case ANIMAIONTYPE.MOVE_TO_BOTTOM:
                TweenPosition tpMoveToBottom = go.AddComponent<TweenPosition>();
                {
                    tpMoveToBottom.duration = 0.5f;
                    tpMoveToBottom.from = tpMoveToBottom.transform.localPosition;
                    tpMoveToBottom.to = tpMoveToBottom.transform.localPosition + Variable.GetVector3(0, -Screen.height / 4f, 0);
                    tpMoveToBottom.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tpMoveToBottom);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Runs once over 2 s from 0 to 1, so alpha equals the curve value. The curve is read
            // on normalized time: alpha is 0.2 at 0.2 s, 0 at 0.4 s, 0.2 at 0.6 s and 0 at 1.0 s.
            // Past its last key the curve stays at 0 for the second half.
            case ANIMAIONTYPE.HIGHLIGHT_TWINKLE:
                TweenAlpha taTwinkle = TweenAlpha.Begin(go, 2f, 1f);
                {
                    taTwinkle.style = UITweener.Style.Once;
                    taTwinkle.animationCurve = new AnimationCurve(new Keyframe(0.1f, 0.2f, 0f, 1f), new Keyframe(0.2f, 0f, 0f, 1f), new Keyframe(0.3f, 0.2f, 0f, 1f), new Keyframe(0.5f, 0f, 1f, 0f));
                    taTwinkle.from = 0f;
                    taTwinkle.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(taTwinkle);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Swings alpha between 0 and 1 with a 1 s leg. Its finish handler calls endCallback
            // but never passes the tween to RemoveAnimation, so this TweenAlpha stays on the
            // object.
            case ANIMAIONTYPE.TWEEN_ALPHA_PINGPONG:
                var taPingPong = TweenAlpha.Begin(go, 1f, 1f);
                {
                    taPingPong.style = UITweener.Style.PingPong;
                    taPingPong.from = 0f;
                    taPingPong.onFinished.Add(new EventDelegate(() =>
                    {
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Scales from (current x, 0.2, 0.2) to (1, 1, 1) in 0.5 s. At x = 1 only y and z grow
            // from 0.2 to 1; any other x also moves to 1.
            case ANIMAIONTYPE.TWEEN_SCALE_X:
                float fDuration = 0.5f;

                var tweenScale = TweenScale.Begin(go, fDuration, Vector3.one);
                {
                    tweenScale.from = Variable.GetVector3(go.transform.localScale.x, 0.2f, 0.2f);
                    tweenScale.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tweenScale);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Waits 0.1 s, then runs for 0.15 s. TweenScale mixes from 0.8 to 1 by the curve value
            // without clamping. A curve value of 1 at start and end gives scale 1, and 1.2 at the
            // middle gives 0.8 + 0.2 × 1.2 = 1.04, a small overshoot past full size.
            case ANIMAIONTYPE.DEALY_PUNCH:
                float fDelayDuration = 0.15f;

                var tsDelay = TweenScale.Begin(go, fDelayDuration, Vector3.one);
                {
                    tsDelay.from = Variable.GetVector3(0.8f, 0.8f, 0.8f);
                    tsDelay.delay = 0.1f;
                    tsDelay.animationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
                    tsDelay.onFinished.Add(new EventDelegate(() =>
                    {
                        RemoveAnimation(tsDelay);
                        if (endCallback != null)
                            endCallback();
                    }));
                }
                break;

            // Reached only by integer values that match no member, such as 2, 18 or 30.
            // endCallback still runs at once and the method returns false, unlike an unknown key
            // in SetAnimationDirection, which calls nothing.
            default:
                if (endCallback != null)
                    endCallback();
                succed = false;
                break;
        }

        return succed;
    }

    /// <summary>
    /// Shared cleanup for finished tweens; callers pass the tween component, not its GameObject, to
    /// ResourceManager.Destroy with no delay.
    /// </summary>
    public static void RemoveAnimation(UnityEngine.Object go)
    {
        ResourceManager.Destroy(go, 0f);
    }

    /// <summary>
    /// Reuses the slider's UISliderSmoothValue if one is present and adds one otherwise, so
    /// repeated calls pass each new range to the same component instead of adding another.
    /// </summary>
    public static void StartSliderSmoothValue(UISlider slider, float startValue, float endValue, float duration = 2f, bool _isFullShow = false)
    {
        UISliderSmoothValue var = slider.gameObject.GetComponent<UISliderSmoothValue>();
        if (var == null)
            var = slider.gameObject.AddComponent<UISliderSmoothValue>();

        var.StartSliderSmoothValue(startValue, endValue, duration, _isFullShow);
    }

    //구매시에 보리 올라가는것과 동시에 나오는 게이지 들어온다는 표시 이펙트
    public static void ShowGetGoldEnergyEff(GameObject parent, float xPos, float yPos, float zPos)
    {
        // Loads the prefab, sets its render queue to 500 and attaches it under parent. The 180
        // degree turn about y, the scale of 100 and the position are written after attaching, so
        // they are taken relative to parent.
        GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_buying_gold");
        effect.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
        Util.AttatchChild(effect ,parent);
        effect.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
        effect.transform.localScale = Vector3.one * 100f;
        effect.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);
    }

	//구매시에 꼬리 올라가는 이펙트
    public static void ShowGetFellowEff(GameObject parent, float xPos, float yPos, float zPos)
    {
        // Same render queue, rotation, scale and placement as ShowGetGoldEnergyEff, with a
        // different prefab.
        GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_get_fellow");
        effect.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
        Util.AttatchChild(effect, parent);
        effect.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
        effect.transform.localScale = Vector3.one * 100f;
        effect.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);
    }

	//획득했을때에 나오는 이펙트	(스테미너)
    public static void ShowCommonEff(GameObject parent, Vector3 pos, string labelValue, int effUIRenderQueue, int labelDepth, float delayTime = 0f)
    {
        // The effect and its label are built in one closure so the same steps can run now or later
        // from a timer.
        Action CreateEff = () =>
        {
            // Effect
            GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_common");
            // Reuses an EFXUIRenderQueue already on the instance or adds one, then applies the
            // caller's queue value.
            if (effect.GetComponent<EFXUIRenderQueue>() != null)
                effect.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(effUIRenderQueue);
            else
                effect.AddComponent<EFXUIRenderQueue>().SetUIRenderQueue(effUIRenderQueue);
            Util.AttatchChild(effect, parent);
            effect.transform.localPosition = pos;

            // Label
            GameObject labelObject = ResourceManager.LoadPrefap("UI/UpgradeEffectLabel");
            Util.AttatchChild(labelObject, parent);
            labelObject.transform.localPosition = pos;
            // The label prefab needs a UIPanel on its root, which receives labelDepth.
            labelObject.GetComponent<UIPanel>().depth = labelDepth;

            // After a 0.3 s delay the label rises 150 units above pos over 0.7 s while fading to
            // alpha 0.
            var tp = TweenPosition.Begin(labelObject, 0.7f, Variable.GetVector3(pos.x, pos.y + 150f, pos.z));
            tp.from = labelObject.transform.localPosition;
            tp.delay = 0.3f;
            var ta = TweenAlpha.Begin(labelObject, 0.7f, 0f);
            ta.delay = 0.3f;
            // The label object is destroyed 0.7 s after this call while its rise and fade begin at
            // 0.3 s, so it is removed 0.4 s into the 0.7 s motion.
            Destroy(tp.gameObject, 0.7f);

            // The text is set only if a UILabel is found somewhere under the label object.
            UILabel label = labelObject.transform.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = labelValue;
            }
        };

        // A positive delay goes through the game's timer group; zero or a negative delay builds
        // the effect at once.
        if (delayTime > 0)
        {
            // The timer is registered under the name ShowCommonEff, which ShowCommonBigEff also
            // uses.
            GameManager.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                // Parent may have been destroyed by the time the timer fires. Unity's overloaded
                // == reports a destroyed object as null, so the effect is skipped in that case.
                if (parent == null)
                    return;
                CreateEff();
            }, "ShowCommonEff", delayTime);
        }
        else
        {
            CreateEff();
        }
    }

    //획득했을때에 나오는 이펙트	(수정, 다른 기아나 전설카드 제작등등)
    public static void ShowCommonBigEff(GameObject parent, Vector3 pos, string labelValue, int effUIRenderQueue, int labelDepth, float delayTime = 0f)
    {
        // Same as ShowCommonEff with the larger prefab; timing, label motion, destroy delay and
        // timer name all match.
        Action CreateEff = () =>
        {
            // Effect
            GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_common_big");
            if (effect.GetComponent<EFXUIRenderQueue>() != null)
                effect.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(effUIRenderQueue);
            else
                effect.AddComponent<EFXUIRenderQueue>().SetUIRenderQueue(effUIRenderQueue);
            Util.AttatchChild(effect, parent);
            effect.transform.localPosition = pos;

            // Label
            GameObject labelObject = ResourceManager.LoadPrefap("UI/UpgradeEffectLabel");
            Util.AttatchChild(labelObject, parent);
            labelObject.transform.localPosition = pos;
            labelObject.GetComponent<UIPanel>().depth = labelDepth;

            var tp = TweenPosition.Begin(labelObject, 0.7f, Variable.GetVector3(pos.x, pos.y + 150f, pos.z));
            tp.from = labelObject.transform.localPosition;
            tp.delay = 0.3f;
            var ta = TweenAlpha.Begin(labelObject, 0.7f, 0f);
            ta.delay = 0.3f;
            Destroy(tp.gameObject, 0.7f);

            UILabel label = labelObject.transform.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = labelValue;
            }
        };

        if (delayTime > 0)
        {
            GameManager.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                // Same destroyed-parent check as in ShowCommonEff.
                if (parent == null)
                    return;
                CreateEff();
            }, "ShowCommonEff", delayTime);
        }
        else
        {
            CreateEff();
        }
    }

    //카드 강화 이펙트
    public static void ShowGetUpgradeEff(GameObject parent, float xPos, float yPos, float zPos, string labelValue, int labelDepth = 1500)
    {
        // Effect
        GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
        // Fixed render queue 500, 180 degree y turn and scale 100, as in ShowGetGoldEnergyEff.
        effect.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
        Util.AttatchChild(effect, parent);
        effect.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
        effect.transform.localScale = Vector3.one * 100f;
        effect.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);

        // Label
        GameObject labelObject = ResourceManager.LoadPrefap("UI/UpgradeEffectLabel");
        Util.AttatchChild(labelObject, parent);
        labelObject.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);
        labelObject.GetComponent<UIPanel>().depth = labelDepth;

        // The label rises 150 units over 0.7 s after a 0.3 s delay while fading out. The 1 s
        // destroy delay below matches the 0.3 + 0.7 s the two tweens take.
        var tp = TweenPosition.Begin(labelObject, 0.7f, Variable.GetVector3(xPos, yPos + 150f, zPos));
        tp.from = labelObject.transform.localPosition;
        tp.delay = 0.3f;
        var ta = TweenAlpha.Begin(labelObject, 0.7f, 0f);
        ta.delay = 0.3f;
        Destroy(tp.gameObject, 1f);

        // Here the label prefab needs a UILabel below its root, because the text is set without a
        // null check.
        UILabel label = labelObject.transform.GetComponentInChildren<UILabel>();
        label.text = labelValue;
    }

    //스탯 업 이펙트
    public static void ShowStatUpEff(GameObject parent, float xPos, float yPos, float zPos, string labelValue, int labelDepth = 1500)
    {
        // Effect
        GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_complete_produce");
        // Render queue 100 is applied through SetUIRenderQueue, and only the position is written,
        // 80 units below the label.
        effect.AddComponent<EFXUIRenderQueue>().SetUIRenderQueue(100);
        Util.AttatchChild(effect, parent);
        effect.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);

        // Label
        GameObject labelObject = ResourceManager.LoadPrefap("UI/UpgradeEffectLabel");
        Util.AttatchChild(labelObject, parent);
        labelObject.transform.localPosition = Variable.GetVector3(xPos, yPos + 80f, zPos);
        labelObject.GetComponent<UIPanel>().depth = labelDepth;
        // The child must be named Label. Each of these four lines looks it up again by that name
        // to set white text with an outline offset of 3 by 3.
        labelObject.transform.Find("Label").GetComponent<UILabel>().color = Color.white;
        labelObject.transform.Find("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
        labelObject.transform.Find("Label").GetComponent<UILabel>().effectColor = Variable.GetColor(99, 80, 0);
        labelObject.transform.Find("Label").GetComponent<UILabel>().effectDistance = Variable.GetVector2(3f, 3f);

        // Every TweenScale on the label root is rewound and played forward, so the label's own
        // scale animation starts from its beginning for this instance.
        TweenScale[] scaleHolder = labelObject.GetComponents<TweenScale>();
        foreach (TweenScale scale in scaleHolder)
        {
            scale.ResetToBeginning();
            scale.PlayForward();
        }

        // The label needs at least one TweenScale, because its lifetime is the duration of the one
        // GetComponent returns.
        Destroy(labelObject, labelObject.GetComponent<TweenScale>().duration);

        UILabel label = labelObject.transform.GetComponentInChildren<UILabel>();
        label.text = labelValue;
    }

    // UI용 이펙트 생성하는 함수 (카메라 뎁스조정 / 로컬좌표 / 로컬각도 / 스케일)
    public static GameObject ShowUIEff(GameObject parent, GameObject NewEffect, Vector3 localPosition, Vector3 localEuler, float fScale = 1f, int OverDepth = 0)
    {
        // Works on an effect the caller already created. It attaches it under parent, applies
        // OverDepth as its render queue through a reused or new EFXUIRenderQueue, then sets
        // rotation, uniform scale and position. It returns the same object so the caller can keep
        // or destroy it; the defaults leave scale at 1 and queue at 0.
        Util.AttatchChild(NewEffect, parent);

        if (NewEffect.GetComponent<EFXUIRenderQueue>() == null)
            NewEffect.AddComponent<EFXUIRenderQueue>().SetUIRenderQueue(OverDepth);
        else
            NewEffect.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(OverDepth);

        NewEffect.transform.localEulerAngles = localEuler;
        NewEffect.transform.localScale = Vector3.one * fScale;
        NewEffect.transform.localPosition = localPosition;

        return NewEffect;
    }


    //인트로 이펙트
    public static GameObject ShowIntroEff(GameObject parent, float xPos, float yPos, float zPos)
    {
        // Placed and scaled like ShowGetGoldEnergyEff, but returns the instance so the caller can
        // control or remove it.
        GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_scenario_direct");
        effect.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
        Util.AttatchChild(effect, parent);
        effect.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
        effect.transform.localScale = Vector3.one * 100f;
        effect.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);

        return effect;
    }

    //소환 섬광 이펙트
    public static void ShowSpiritGetEff(GameObject parent, float xPos, float yPos, float zPos)
    {
        // Render queue 5 and scale 400, against 3 and 200 in ShowSpiritGetBackEff, so this flash
        // has the higher queue value and twice the scale.
        GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_card_flash");
        if (effect.GetComponent<EFXUIRenderQueue>() == null)
            effect.AddComponent<EFXUIRenderQueue>().SetUIRenderQueue(5);
        else
            effect.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(5);
        Util.AttatchChild(effect, parent);
        effect.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
        effect.transform.localScale = Vector3.one * 400f;
        effect.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);
    }

    //소환 섬광 이펙트 2탄
    public static void ShowSpiritGetBackEff(GameObject parent, float xPos, float yPos, float zPos)
    {
        // Companion to ShowSpiritGetEff with queue 3 and scale 200. Both take the same position
        // arguments, so calling both with the same numbers places the two effects on the same
        // spot.
        GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_card_flare");
        if (effect.GetComponent<EFXUIRenderQueue>() == null)
            effect.AddComponent<EFXUIRenderQueue>().SetUIRenderQueue(3);
        else
            effect.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(3);
        Util.AttatchChild(effect, parent);
        effect.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
        effect.transform.localScale = Vector3.one * 200f;
        effect.transform.localPosition = Variable.GetVector3(xPos, yPos, zPos);
    }
}
