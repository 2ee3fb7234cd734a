/*
 * Builds the main menu backdrop. It sizes the sky and the loading screen to the screen, picks a
 * sky colour from the current time of day and spawns a randomized number of clouds. Some clouds
 * start on screen and extra ones start just past the right edge. It also supplies the spawn margin
 * and cloud colours that each cloud reads, and a frame-counted colour fade used to darken the
 * loading screen before a scene change. Instance is assigned in Awake rather than through
 * Singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuWorldEnvironmentController : MonoBehaviour
{
    // Singleton
    public static MainMenuWorldEnvironmentController Instance;

    Light sun;
    SpriteRenderer sky;

    public Color skyMorningColor;
    public Color skyDayColor;
    public Color skyDawnColor;
    public Color skyNightColor;

    public float environmentAreaSpawnOffset;

    public int circaNbrOfClouds;
    public GameObject cloudPrefab;
    Transform cloudFolder;
    public Color regularCloudColor;
    public Color slightlyTransparentCloudColor;
    public Color veryTransparentCloudColor;

    SpriteRenderer loadingScreenBackground;
    public Color loadingScreenBackgroundColor;

    private void Awake()
    {
        Instance = this;

        // Overrides any inspector value, so clouds always use a 100-unit margin.
        environmentAreaSpawnOffset = 100f;

        sun = base.transform.Find("Sun").GetComponent<Light>();
        sky = base.transform.Find("Sky").GetComponent<SpriteRenderer>();
        cloudFolder = base.transform.Find("Clouds").transform;
        loadingScreenBackground = base.transform.Find("LoadingScreenBackground").GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        AdjustTransformSizeToMatchCamera(sky.transform);
        AdjustTransformSizeToMatchCamera(loadingScreenBackground.transform);

        SetSkyColor();

        SpawnClouds();
    }

    void SetSkyColor()
    {
        // Any day state without its own case falls back to the day colour.
        switch (Utils.GetDayStateFromDateTime(DateTime.Now))
        {
            case Enums.DayState.Morning:
                sky.color = skyMorningColor;
                break;
            case Enums.DayState.Noon:
                sky.color = skyDayColor;
                break;
            case Enums.DayState.Evening:
                sky.color = skyDawnColor;
                break;
            case Enums.DayState.Night:
                sky.color = skyNightColor;
                break;
            default:
                sky.color = skyDayColor;
                break;
        }
    }

    void SpawnClouds()
    {
        // Overwrites the field with a random count around its inspector value. For example, 20
        // becomes a value between 20 minus up to 10 and 20 plus up to 10.
        circaNbrOfClouds = Utils.RandomRangeI(circaNbrOfClouds - Utils.RandomRangeI(0f, 10f), circaNbrOfClouds + Utils.RandomRangeI(0f, 10f));

        for (int i = 0; i < circaNbrOfClouds; i++)
        {
            GameObject newCloud = Instantiate(cloudPrefab);
            newCloud.transform.SetParent(cloudFolder);
            // These clouds start anywhere on screen, so the sky is filled from the first frame.
            newCloud.transform.position = new Vector2(Utils.RandomRangeF(0, Screen.width), Utils.RandomRangeF(0, Screen.height));
            newCloud.SetActive(true);
        }


        // Adds about a quarter more clouds just off the right edge. For example, 20 gives 5 extra
        // clouds (i < 5), and 21 gives 6 (i < 5.25).
        for (int i = 0; i < Math.Abs(circaNbrOfClouds * 0.25f); i++)
        {
            GameObject newCloud = Instantiate(cloudPrefab);
            newCloud.transform.SetParent(cloudFolder);
            newCloud.transform.position = new Vector2(Screen.width + 100, Utils.RandomRangeF(0, Screen.height));
            newCloud.SetActive(true);
        }
    }

    public IEnumerator EnableLoadingScreen()
    {
        yield return StartCoroutine(FadeComponentColor(loadingScreenBackground.transform, loadingScreenBackgroundColor));
    }


    void AdjustTransformSizeToMatchCamera(Transform transformToAdjust)
    {
        // Scaling to the pixel size and centring at half the screen makes the sprite cover the
        // view. Integer division drops half a pixel on odd sizes, so a width of 1921 gives x =
        // 960.
        transformToAdjust.localScale = new Vector3(Screen.width, Screen.height, 1f);
        transformToAdjust.position = new Vector3(Screen.width / 2, Screen.height / 2);
    }

    /// <summary>
    /// Fades the first component found of Text, Image or SpriteRenderer, checked in that order. A
    /// transform with none of them ends at once without changing anything.
    /// </summary>
    public IEnumerator FadeComponentColor(Transform componentToFade, Color endColor)
    {
        Text textComponent = null;
        Image imageComponent = null;
        SpriteRenderer spriteRendererComponent = null;
        Color startColor;
        if (componentToFade.GetComponent<Text>() != null)
        {
            textComponent = componentToFade.GetComponent<Text>();
            startColor = textComponent.color;
        }
        else if (componentToFade.GetComponent<Image>() != null)
        {
            imageComponent = componentToFade.GetComponent<Image>();
            startColor = imageComponent.color;
        }
        else if (componentToFade.GetComponent<SpriteRenderer>() != null)
        {
            spriteRendererComponent = componentToFade.GetComponent<SpriteRenderer>();
            startColor = spriteRendererComponent.color;
        }
        else
        {
            yield break;
        }

        Color compareColor = startColor;
        float counter = 0f;
        float lerpValue = 0f;
        // The fade advances one step per frame over 250 frames, so its duration depends on the
        // frame rate.
        float lerpTime = 250f;

        while (!compareColor.Equals(endColor))
        {
            counter++;
            lerpValue = counter / lerpTime;
            if (textComponent != null)
            {
                textComponent.color = Color.Lerp(startColor, endColor, lerpValue);
            }
            else if (imageComponent != null)
            {
                imageComponent.color = Color.Lerp(startColor, endColor, lerpValue);
            }
            else if (spriteRendererComponent != null)
            {
                spriteRendererComponent.color = Color.Lerp(startColor, endColor, lerpValue);
            }

            // Color.Lerp clamps its value to 1 from frame 250 on.
            compareColor = Color.Lerp(startColor, endColor, lerpValue);

            // Stops after 401 frames in case the lerped colour never compares equal to endColor.
            if (counter > 400)
            {
                break;
            }

            yield return null;
        }
    }
}
