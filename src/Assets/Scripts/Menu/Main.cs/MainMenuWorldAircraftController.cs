/*
 * Drives a decorative aircraft across the main menu in an endless loop. Each cycle gives the
 * aircraft a new random speed and scale, places it just off one screen edge, flies it toward
 * another off-screen point, then pauses before the next cycle. Positions are screen pixel
 * coordinates with a 100-unit margin outside the screen. The "Effects" child is enabled when each
 * flight starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuWorldAircraftController : MonoBehaviour
{
    Transform effectsTransform;

    public float movementSpeed;

    private void Awake()
    {
        // Requires a direct child named "Effects".
        effectsTransform = base.transform.Find("Effects").transform;
    }

    void Start()
    {
        base.StartCoroutine(Travel());
    }

    IEnumerator Travel()
    {
        while (true)
        {
            ResetAircraft();
            // Waits for the whole flight to finish before pausing for 1 to 3 seconds.
            yield return StartCoroutine(Fly(GenerateEndPoint()));
            yield return new WaitForSeconds(Utils.RandomRangeF(1f, 3f));
        }
    }

    public IEnumerator Fly(Vector2 targetPosition)
    {
        Utils.AttemptEnableDisableGameObject(effectsTransform.gameObject, true);

        while (true)
        {
            // The flight counts as arrived once the aircraft is within 1 unit of the target, which
            // ends this coroutine.
            if (Utils.IsPositionWithinArea(transform.position, 1f, targetPosition))
            {
                yield break;
            }

            MovementController.Move(this.transform, targetPosition, movementSpeed);
            MovementController.RotateTowards(this.transform, targetPosition, movementSpeed);

            yield return null;
        }
    }

    void ResetAircraft()
    {
        // The random factor compounds across cycles, so the speed drifts. For example, 10 becomes
        // 7.5 and then 5.625 after two 0.75 factors.
        movementSpeed = movementSpeed * Utils.RandomRangeF(0.75f, 1.25f);

        float newScale = Utils.RandomRangeF(1f, 3f);
        transform.localScale = new Vector3(newScale, newScale, 1);

        SetStartPoint();
    }

    void SetStartPoint()
    {
        float xPos;
        float yPos;

        // Picks a top or bottom edge with a random x, or a left or right edge with a random y,
        // each with even odds.
        if (Utils.RandomRangeF(0f, 1f) < 0.5f)
        {
            xPos = Utils.RandomRangeF(-100, Screen.width + 100);
            if (Utils.RandomRangeI(0, 1) < 0.5f)
            {
                yPos = Screen.height + 100;
            }
            else
            {
                yPos = -100;
            }
        }
        else
        {
            yPos = Utils.RandomRangeF(-100, Screen.height + 100);
            if (Utils.RandomRangeF(0, 1) < 0.5f)
            {
                xPos = -100;
            }
            else
            {
                xPos = Screen.width + 100;
            }
        }

        transform.position = new Vector2(xPos, yPos);
    }

    Vector2 GenerateEndPoint()
    {
        float xPos;
        float yPos;

        if (Utils.RandomRangeF(0f, 1f) < 0.5f)
        {
            xPos = Utils.RandomRangeF(-100, Screen.width + 100);
            // The top is chosen only when the aircraft is below the screen height. An aircraft
            // that starts at Screen.height + 100 therefore always ends at the bottom.
            if (Utils.RandomRangeI(0, 1) < 0.5f && transform.position.y < Screen.height)
            {
                yPos = Screen.height + 100;
            }
            else
            {
                yPos = -100;
            }
        }
        else
        {
            yPos = Utils.RandomRangeF(-100, Screen.height + 100);
            // The left end is chosen only when x > 0. An aircraft that starts at x = -100
            // therefore always heads to the right edge.
            if (Utils.RandomRangeF(0, 1) < 0.5f && transform.position.x > 0)
            {
                xPos = -100;
            }
            else
            {
                xPos = Screen.width + 100;
            }
        }

        return new Vector2(xPos, yPos);
    }
}
