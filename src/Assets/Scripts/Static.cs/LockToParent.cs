using UnityEngine;

public class LockToParent : MonoBehaviour {
	void Update () {
        transform.parent.eulerAngles = transform.eulerAngles;
	}
}
