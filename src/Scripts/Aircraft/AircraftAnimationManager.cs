/*
 * Drives flap, door and propeller animation by setting the Animator bool parameters flaps, doors
 * and prop; any animator left unassigned makes its calls do nothing.
 */
using UnityEngine;

public class AircraftAnimationManager : MonoBehaviour
{
    public Animator flapsAnimator = null;
    public Animator doorAnimator = null;
    public Animator propAnimator = null;

    public void ExtendFlaps()
    {
        if(flapsAnimator != null)
            flapsAnimator.SetBool("flaps", true);
    }

    public void RetractFlaps()
    {
        if(flapsAnimator != null)
            flapsAnimator.SetBool("flaps", false);
    }

    public void OpenDoors()
    {
        if (doorAnimator != null)
            doorAnimator.SetBool("doors", true);
    }

    public void CloseDoors()
    {
        if (doorAnimator != null)
            doorAnimator.SetBool("doors", false);
    }

    public void SetProp(bool spin)
    {
        if (propAnimator != null)
            propAnimator.SetBool("prop", spin);
    }
}
