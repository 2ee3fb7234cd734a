/*
 * After a randomized delay, removes this transform from the environment's earth patch list, waits
 * for its fade to the invisible color to finish, and then destroys the whole object.
 */
using System.Collections;
using UnityEngine;

public class SelfDestroy : MonoBehaviour
{
    public float time;

    [Range(1, 2)]
    public float MaxRandomizer;
    [Range(0, 1)]
    public float MinRandomizer;

    private float finalTime;

    private void Start()
    {
        // The delay is time multiplied by a random factor between the two limits; for example,
        // time 10 with a factor of 1.5 waits 15 seconds.
        finalTime = time * Utils.RandomRangeF(MinRandomizer, MaxRandomizer);

        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        yield return new WaitForSeconds(finalTime);
        Singleton<EnvironmentController>.Instance.allEarthPatches.Remove(transform);
        yield return StartCoroutine(UIController.Instance.FadeComponentColor(transform, Singleton<DataPlaceholder>.Instance.invisibleColorReference, 500));
        Destroy(gameObject);
    }
}
