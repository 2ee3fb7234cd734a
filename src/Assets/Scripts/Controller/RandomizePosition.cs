/*
 * On start, shifts this object's local position by a random amount of up to randomizeValue on each
 * axis and its z angle by up to randomizeRotation degrees, then destroys only this component, not
 * the object.
 */
using UnityEngine;

public class RandomizePosition : MonoBehaviour
{
    public Vector2 randomizeValue = new Vector2(1f, 1f);
    public float randomizeRotation = 10f;

    void Start()
    {
        float rotation = Utils.RandomRangeF(-randomizeRotation, randomizeRotation);
        Vector2 movement = new Vector2(Utils.RandomRangeF(-randomizeValue.x, randomizeValue.x), Utils.RandomRangeF(-randomizeValue.y, randomizeValue.y));

        transform.localPosition = new Vector2(transform.localPosition.x - movement.x, transform.localPosition.y - movement.y);

        transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - rotation);

        Destroy(this);
    }
}
