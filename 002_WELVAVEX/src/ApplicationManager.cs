/*
 * Passes a brightness value straight to NativeUtil.SetBrightness.
 */
using UnityEngine;

public class ApplicationManager {
	public void SetBrightness(int value){
		NativeUtil.SetBrightness(value);
	}
}
