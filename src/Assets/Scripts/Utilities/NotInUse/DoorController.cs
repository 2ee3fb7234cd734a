/*
 * Plays the door-open animation on request and closes the door three seconds after the last
 * request. A request made while the door is open only sets doorShouldOpen, and the running
 * coroutine then loops for another three seconds instead of closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    public Animator animator;

    private bool doorShouldOpen;
    private bool doorIsOpen;

    private void Awake() {
        animator = GetComponent<Animator>();
    }

    public void RequestDoorOpening() {
        doorShouldOpen = true;
        AttemptOpenDoor();
    }

    public void AttemptOpenDoor() {
        // The doorIsOpen check keeps a second coroutine from starting while one is holding the
        // door open.
        if (this.gameObject.activeInHierarchy && !doorIsOpen) {
            StartCoroutine(ControlDoor());
        }
    }

    private IEnumerator ControlDoor() {
        while (doorShouldOpen) {

            doorShouldOpen = false;

            doorIsOpen = true;
            animator.SetBool("OpenDoors", true);

            yield return new WaitForSeconds(3f);

            if (!doorShouldOpen) {
                animator.SetBool("OpenDoors", false);
                doorIsOpen = false;
                yield return new WaitForSeconds(0.5f); // Wait to let the doors shut
            }
        }
    }
}
