/*
 * Opens a gate on request and closes it after five seconds without a new request. A request made
 * during that window keeps the gate open for another five seconds.
 */
using System.Collections;
using UnityEngine;

public class CheckPointGateController : PlaceableStructure {
    public Transform normalRoadEntryPoint;
    public Transform serviceRoadExitPoint;
    public Transform serviceRoadEntryPoint;
    public Transform normalRoadExitPoint;
    public Animator animator;

    bool gateShouldOpen = false;
    bool gateIsOpen = false;
    WaitForSeconds halfSecondWait = new WaitForSeconds(0.5f);
    WaitForSeconds fiveSecondWait = new WaitForSeconds(5);

    public void RequestGateOpening() {
        gateShouldOpen = true;
        AttemptOpenGate();
    }

    /// <summary>
    /// While the gate is marked open, no second loop starts; extra requests only set the flag that
    /// the running loop checks.
    /// </summary>
    public void AttemptOpenGate() {
        if (!gateIsOpen) {
            StartCoroutine(ControlGate());
        }
    }

    IEnumerator ControlGate() {
        gateIsOpen = true;
        while (gateIsOpen) {
            gateShouldOpen = false;
            animator.Play("Gate_Open");
            yield return fiveSecondWait;
            if (!gateShouldOpen) {
                animator.Play("Gate_Close");
                gateIsOpen = false;
                yield return halfSecondWait;
            }
        }
    }
}
