/*
 * Defines enums for attachment points, body kinds, bind targets, facing and control source.
 */
using UnityEngine;

public enum ATTACH_TAG
{
    BODY,
    LEFT_HAND,
    RIGHT_HAND,
    HEAD,
    WEAPON,
    SPINE,
    PELVIS,
};

public enum BODY_TYPE
{
    ACTOR,
    OBJECT,
}

public enum BIND_TARGET_TYPE
{
	/// <summary>
	/// Starts at 1, so default(BIND_TARGET_TYPE) is 0 and matches no member, not even NONE.
	/// </summary>
	NONE = 1,
    MAIN,
    TARGET,
    MULTI,
	BUFF_ME,
	BUFF_ENEMY,
    REFLECT_ME,	// 어그로 시 스턴 효과
}

public enum DIRECTION_STATE
{
    LD_CONTROL_STATE_RIGHT,
    LD_CONTROL_STATE_LEFT,
    LD_CONTROL_STATE_MAX,
}

public enum CONTROL_TYPE
{
    None,
    PlayerControl,
    AI,
    NetComponent,
}
