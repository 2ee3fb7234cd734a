/*
 * Gives this object one random z rotation on wake, then removes this component.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour {

    private void Awake() {
        int random = Utils.GetRandomDegreeRotation();
        this.transform.eulerAngles = new Vector3(0, 0, random);
        Object.Destroy(this);
    }

}
