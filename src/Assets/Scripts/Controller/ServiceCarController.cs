/*
 * Drives a car with a 2D rigidbody in two ways: from the keyboard, and by a coroutine that steers
 * toward a scene object found by name. Awake scales both force fields by 1000 and caches the
 * target position. Start launches FollowPath. FixedUpdate refreshes rigidbodySpeed, and both the
 * key handling and the coroutine read that value, so turning only takes effect once the car is
 * moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServiceCarController : MonoBehaviour
{
    Rigidbody2D rb;
    public float accelerationForce;
    public float turnForce;
    Vector3 testPosition;
    float rigidbodySpeed;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        // Awake runs once per component, so the Inspector values are scaled once; a turnForce of
        // 0.5 becomes 500, and each call then applies that times Time.deltaTime.
        accelerationForce = accelerationForce * 1000;
        turnForce = turnForce * 1000;
        // The target is read once, so FollowPath steers to where that object stood at startup, not
        // to where it moves later.
        testPosition = GameObject.Find("AvoidTestObject (3)").transform.position;
    }

    private void Start()
    {
        StartCoroutine(FollowPath(testPosition));
    }

    private void FixedUpdate()
    {
        // FollowPath yields null and resumes once per frame, so it reads the speed from the most
        // recent physics step.
        rigidbodySpeed = rb.velocity.magnitude;

        if (Input.GetKey(KeyCode.T))
        {
            print("Forward");
            rb.AddRelativeForce(Vector2.right * Time.deltaTime * accelerationForce);
        }
        if (Input.GetKey(KeyCode.G))
        {
            print("Backwards");
            rb.AddRelativeForce(Vector2.left * Time.deltaTime * accelerationForce);
        }

        if (Input.GetKey(KeyCode.F))
        {
            print("Left");
            // Below a speed of 2 the left and right keys only print; no torque is applied.
            if (rigidbodySpeed > 2f)
            {
                rb.AddTorque(turnForce * Time.deltaTime);
            }
        }
        if (Input.GetKey(KeyCode.H))
        {
            print("Right");
            if (rigidbodySpeed > 2f)
            {
                rb.AddTorque(-turnForce * Time.deltaTime);
            }
        }
    }

    private void Accelerate()
    {
        rb.AddRelativeForce(Vector2.right * Time.deltaTime * accelerationForce);
    }

    private void Turn(float force)
    {
        rb.AddTorque(force * Time.deltaTime);
    }

    private IEnumerator FollowPath(Vector3 target)
    {
        while (transform.position != target)
        {
            Vector3 toTarget = target - transform.position;
            // The z of the cross product gives the side the target is on. With right=(1,0,0) and
            // toTarget=(0,1,0), z is 1, so Turn(+turnForce) applies counterclockwise torque; a
            // target below gives z=-1 and the opposite torque.
            Vector3 newAt = Vector3.Cross(transform.right, toTarget);

            print(newAt.normalized.z);

            // Steering needs a speed above 1, while acceleration is only applied below 2, so the
            // coroutine pushes the car up to about that speed and steers once it rolls.
            if (rigidbodySpeed > 1f)
            {
                if (newAt.normalized.z < 0)
                {
                    Turn(-turnForce);
                }
                else if (newAt.normalized.z > 0)
                {
                    Turn(turnForce);
                }
            }


            if (rigidbodySpeed < 2f)
            {
                Accelerate();
            }
            
            yield return null;
        }
    }
}
