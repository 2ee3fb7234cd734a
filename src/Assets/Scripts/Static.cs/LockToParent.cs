/*
 * Each frame copies the parent's world rotation onto this object. It requires a parent.
 */
using UnityEngine;

public class LockToParent : MonoBehaviour {
	void Update () {
        transform.eulerAngles = transform.parent.eulerAngles;
	}
}
