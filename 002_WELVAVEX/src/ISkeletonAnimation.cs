/*
 * Describes a Spine skeleton animator: its bone-update events, a LateUpdate step and its Skeleton.
 */
using UnityEngine;
using Spine;

public interface ISkeletonAnimation
{
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;

    void LateUpdate();
    Skeleton Skeleton { get; }
}
