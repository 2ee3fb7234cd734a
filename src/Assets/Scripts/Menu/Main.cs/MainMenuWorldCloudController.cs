/*
 * Moves a decorative cloud from right to left across the main menu forever. Each pass draws a new
 * speed, scale, flip, sorting layer and colour, and the cloud drifts to a random point past the
 * left edge. It then reappears just past the right edge. The spawn margin and the cloud colours
 * come from MainMenuWorldEnvironmentController.Instance, which must be assigned before this Awake
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuWorldCloudController : MonoBehaviour
{
    float movementSpeed;
    SpriteRenderer spriteRenderer;

    float spawnAreaOffset;
    float sizeIndex;

    private void Awake()
    {
        spriteRenderer = base.transform.GetComponent<SpriteRenderer>();

        spawnAreaOffset = MainMenuWorldEnvironmentController.Instance.environmentAreaSpawnOffset;
    }

    void Start()
    {
        base.StartCoroutine(Exist());
    }

    IEnumerator Exist()
    {
        // The first pass keeps the position the spawner gave the cloud, so initial clouds start
        // spread across the screen.
        ResetCloud(false);
        while (true)
        {
            yield return StartCoroutine(Float(GenerateEndPoint()));
            ResetCloud(true);
            yield return new WaitForSeconds(1f);
        }
    }

    public IEnumerator Float(Vector2 targetPosition)
    {
        while (true)
        {
            // Arrival within 1 unit of the target ends the pass.
            if (Utils.IsPositionWithinArea(transform.position, 1f, targetPosition))
            {
                yield break;
            }

            MovementController.Move(this.transform, targetPosition, movementSpeed);

            yield return null;
        }
    }

    void ResetCloud(bool setStartPosition)
    {
        // Speed is redrawn fresh in the 5–10 range, so it does not compound between passes.
        movementSpeed = Utils.RandomRangeF(5f, 10f);

        sizeIndex = Utils.RandomRangeF(25f, 60f);
        transform.localScale = new Vector3(sizeIndex, sizeIndex, 1);

        if (Utils.RandomRangeF(0f, 1f) < 0.5f)
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }

        if (Utils.RandomRangeF(0f, 1f) < 0.5f)
        {
            spriteRenderer.sortingLayerName = "Weather";
        }
        else
        {
            spriteRenderer.sortingLayerName = "Ground";
        }

        // About half of the clouds get the regular colour, a quarter the slightly transparent one
        // and a quarter the very transparent one.
        if (Utils.RandomRangeF(0f, 1f) < 0.5f)
        {
            spriteRenderer.color = MainMenuWorldEnvironmentController.Instance.regularCloudColor;
        }
        else if (Utils.RandomRangeF(0f, 1f) < 0.5f)
        {
            spriteRenderer.color = MainMenuWorldEnvironmentController.Instance.slightlyTransparentCloudColor;
        }
        else
        {
            spriteRenderer.color = MainMenuWorldEnvironmentController.Instance.veryTransparentCloudColor;
        }

        if (setStartPosition)
        {
            SetStartPosition();
        }
    }

    void SetStartPosition()
    {
        // Offsetting by the scale places the sprite just off the right edge. For example, a scale
        // of 40 on a 1920-wide screen gives x = 1960.
        transform.position = new Vector2(Screen.width + transform.localScale.x, Utils.RandomRangeF(-spawnAreaOffset, Screen.height + spawnAreaOffset));
    }

    Vector2 GenerateEndPoint()
    {
        // The end x sits beyond the left margin by the cloud's scale. For example, an offset of
        // 100 and a scale of 40 give x = -140, so the cloud leaves the view completely.
        return new Vector2(-spawnAreaOffset - transform.localScale.x, Utils.RandomRangeF(-spawnAreaOffset, Screen.height + spawnAreaOffset));
    }
}
