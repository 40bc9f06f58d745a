/**********************************************
	
	IntroAnimation 
	=====================
	Intro 씬에서 사용하는 Trigger Event 중 Animation 을 사용할 경우 Call 받는 클래스입니다.
		
**********************************************/
using UnityEngine;

/// <summary>
/// Plays named clips on the legacy Animation component and reports their end through a callback.
/// </summary>
public class IntroAnimation : MonoBehaviour {

    public delegate void EndAnimationCallBack(string AnimationName);



    public EndAnimationCallBack endAnimationCallBack;   
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
    //Animation 을 이용 할 경우.

    public void PlayAnimation(string AnimationName)
    {
        animation.Play(AnimationName);
    }
    public void EndAnimation(string AnimationName)
    {
        // endAnimationCallBack must be assigned before this runs, because it is invoked without a
        // null check.
        endAnimationCallBack(AnimationName);
    }
}
