/*
 * Alternates two sprites between the bright and faded colours every second, forever. Each flasher
 * starts after a random 0–2 second delay, so several flashers do not blink in sync.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightFlasher : MonoBehaviour
{
    public SpriteRenderer light1;
    public SpriteRenderer light2;

    public Color bright;
    public Color fade;

    void Start()
    {
        StartCoroutine(FlashLights());    
    }

    IEnumerator FlashLights()
    {
        yield return new WaitForSeconds(Utils.RandomRangeF(0f, 2f));

        while (true)
        {
            light1.color = bright;
            light2.color = fade;

            yield return new WaitForSeconds(1f);

            light1.color = fade;
            light2.color = bright;

            yield return new WaitForSeconds(1f);
        }
    }
}
