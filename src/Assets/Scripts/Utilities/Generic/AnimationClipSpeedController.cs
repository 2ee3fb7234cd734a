/*
 * Sets the animator's playback speed once at start, either a random value between minSpeed and
 * maxSpeed or fixedSpeed.
 */
using UnityEngine;

public class AnimationClipSpeedController : MonoBehaviour
{
    public Animator animator;
    public float maxSpeed;
    public float minSpeed;
    public float fixedSpeed;
    public bool randomizeSpeed;

    private void Start() {

        if (randomizeSpeed) {
            animator.speed = Utils.RandomRangeF(minSpeed, maxSpeed);
        } else {
            animator.speed = fixedSpeed;
        }
    }

}
