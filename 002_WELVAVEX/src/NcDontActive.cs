/*
 * Destroys its own GameObject in Awake; OnEnable is left empty.
 */
using UnityEngine;

public class NcDontActive : NcEffectBehaviour {
	void Awake() {
		GameObject.Destroy( gameObject );
	}
	
	void OnEnable() {
	}
}
