/*
 * Draws one selection highlight, a square or circle image on a canvas, over a target, and can keep
 * it on that target every frame. Awake stores the component in the static Instance and caches its
 * parts. Start hides the highlight and creates the single follow coroutine, which
 * SetSelectionCanvas starts and HideSelectionCanvas stops. SetSelectionCanvas does nothing while
 * UIController.showUI is false. Each call first hides the previous selection, so only one target
 * is tracked at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionCanvas : MonoBehaviour
{
    public static SelectionCanvas Instance;
    
    private Canvas selectionCanvas;

    private static RectTransform rect;

    public Image selectionImageSprite;

    private static Transform transformToFollow;

    private System.Collections.IEnumerator followObject;

    private BubbleEffectHandler zoomInOutEffect;

    private void Awake()
    {
        Instance = this;
        
        rect = GetComponentInChildren<RectTransform>();
        selectionImageSprite = GetComponentInChildren<Image>();
        selectionCanvas = GetComponent<Canvas>();
        zoomInOutEffect = GetComponentInChildren<BubbleEffectHandler>();
    }

    private void Start()
    {
        HideSelectionCanvas();
        // The same enumerator object is reused, because StopCoroutine in HideSelectionCanvas needs
        // this exact reference to stop it.
        followObject = FollowObject();
    }

    /// <summary>
    /// Runs until stopped, copying the target's position and rotation once per frame, so
    /// transformToFollow must be set on every frame it runs.
    /// </summary>
    private System.Collections.IEnumerator FollowObject()
    {
        while (true)
        {
            rect.position = transformToFollow.position;
            rect.rotation = transformToFollow.rotation;
            yield return null;
        }
    }

    public void SetSelectionCanvas(Transform transToFollow, Vector2 size, bool shouldFollow, string layerName, int layerOrder, Color canvasColor, Enums.SelectionImage selectionImage)
    {
        if (UIController.showUI)
        {
            // Hiding first stops any running follow coroutine before the new target replaces the
            // old one.
            HideSelectionCanvas();

            transformToFollow = transToFollow;

            SetSelectionCanvasSizeAndPosition(size, transformToFollow.position, transToFollow.eulerAngles);

            selectionCanvas.sortingLayerName = layerName;
            selectionCanvas.sortingOrder = layerOrder;

            // Any other SelectionImage value keeps the circle sprite that HideSelectionCanvas has
            // just set.
            switch (selectionImage)
            {
                case Enums.SelectionImage.Square:
                    selectionImageSprite.sprite = DataPlaceholder.Instance.genericSquare;
                    break;
                case Enums.SelectionImage.Circle:
                    selectionImageSprite.sprite = DataPlaceholder.Instance.genericCircle;
                    break;
            }
            
            selectionImageSprite.color = canvasColor;

            rect.gameObject.SetActive(true);
            if (shouldFollow)
            {
                StartCoroutine(followObject);
            }

            zoomInOutEffect.EnableBubbleEffect(0.1f, 2);
        }
    }

    public void SetSelectionCanvasSizeAndPosition(Vector2 size, Vector3 position, Vector3 rotation)
    {
        rect.sizeDelta    = size;
        rect.position     = position;
        rect.eulerAngles  = rotation;
    }

    public void HideSelectionCanvas()
    {
        // Circle is the default sprite whenever the highlight is hidden.
        selectionImageSprite.sprite = DataPlaceholder.Instance.genericCircle;

        transformToFollow = null;
        if (followObject != null)
        {
            StopCoroutine(followObject);
        }

        rect.gameObject.SetActive(false);
    }
}
