/*
 * Runs physics on a hidden copy of this Spine skeleton object. Start clones it, strips joints,
 * rigidbodies and colliders from the original, and pairs copy bones that have a Rigidbody with
 * same-named original bones. Each FixedUpdate moves the copy's root to this transform and writes
 * each paired bone's local pose back onto the original.
 */
using UnityEngine;
using System.Collections.Generic;

//The shadow of a Kinematic body will trail follow behind a pace behind. Instead of driving the shadow through physics, just use the same animationState and apply it to the whole shadow.
public class SkeletonUtilityKinematicShadow : MonoBehaviour {
	public Transform parent;
	Dictionary<Transform, Transform> shadowTable;
	GameObject shadowRoot;
	public bool hideShadow = true;

	void Start () {		
		// Cloning must come before the destroy block below, so the copy keeps the physics
		// components that the original then loses.
		shadowRoot = (GameObject)Instantiate(gameObject);		
		if (hideShadow) {
			shadowRoot.hideFlags = HideFlags.HideInHierarchy;
		}

		if (parent == null) {
			shadowRoot.transform.parent = transform.root;
		} else {
			shadowRoot.transform.parent = parent;
		}

		shadowTable = new Dictionary<Transform, Transform>();

		// Removes this script from the copy so the copy does not keep running it.
		Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());
		shadowRoot.transform.position = transform.position;
		shadowRoot.transform.rotation = transform.rotation;
		// relativeScale is the world length of one local x unit, so a scale of 2 gives 2. The copy
		// is reset to scale 1, and joint anchors are multiplied by this value to keep their world
		// spacing.
		Vector3 dirWorldSpace = transform.TransformPoint(Vector3.right);
		float relativeScale = Vector3.Distance(transform.position, dirWorldSpace);
		shadowRoot.transform.localScale = Vector3.one;

		Joint[] joints = shadowRoot.GetComponentsInChildren<Joint>();
		foreach (Joint j in joints) {
			j.connectedAnchor *= relativeScale;
		}

		//destroy other components except bone proxies and transforms for shadow.
		{
			Joint[] otherJoints = GetComponentsInChildren<Joint>();
			foreach (Joint otherJoint in otherJoints) {
				Destroy(otherJoint);
			}

			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody b in bodies) {
				Destroy(b);
			}

			Collider[] colliders = GetComponentsInChildren<Collider>();
			foreach (Collider c in colliders) {
				Destroy(c);
			}
			
			SkeletonUtilityBone[] bones = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
			SkeletonUtilityBone[] existingBones = GetComponentsInChildren<SkeletonUtilityBone>();
			foreach (SkeletonUtilityBone existingBone in existingBones) {
				// Skips the original's own bone. Only bones whose copy has a Rigidbody get paired,
				// and the first name match wins.
				if (existingBone.gameObject == gameObject) continue;

				foreach (SkeletonUtilityBone shadowBone in bones) {
					if (shadowBone.GetComponent<Rigidbody>() == null) continue;

					if (shadowBone.boneName == existingBone.boneName) {
						shadowTable.Add(shadowBone.transform, existingBone.transform);
						break;
					}
				}				
			}

			foreach (SkeletonUtilityBone s in bones) {
				Destroy(s);
			}
		}
	}

	void FixedUpdate () {
		// Needs the Rigidbody that the copy cloned from this object at Start; without it,
		// GetComponent returns null here.
		shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
		shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);

		foreach (KeyValuePair<Transform,Transform> pair in shadowTable) {
			pair.Value.localPosition = pair.Key.localPosition;
			pair.Value.localRotation = pair.Key.localRotation;
		}
	}
}
