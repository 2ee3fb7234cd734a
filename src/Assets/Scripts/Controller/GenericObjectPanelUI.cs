/*
 * Base class for info panels that follow an object on screen. ShowPanel picks a follow routine
 * from referenceTransform or referenceVector, which subclasses set beforehand, and then activates
 * the panel. If updates are enabled, it also starts coroutines that call the overridable
 * UpdatePanel every updateTextFrequency seconds and move the panel each frame. HidePanel clears
 * the references and offsets and, unless a connection attempt is under way, stops those routines
 * and clears UIController.windowOpen.
 */
using System.Collections;
using UnityEngine;

public class GenericObjectPanelUI : MonoBehaviour, IObjectPanel
{
    protected RectTransform rect;

    /// <summary>
    /// Starts at 150, but HidePanel sets both offsets to 0, so later panels need SetOffset to get a
    /// horizontal offset back.
    /// </summary>
    protected float offsetX = 150f;

    protected float offsetY;

    protected Transform referenceTransform;

    private Vector3 referenceVector;

    /// <summary>
    /// Extra width that the Width property adds to the rect's own width; the clamping also uses it
    /// as a margin.
    /// </summary>
    private float width;

    private IEnumerator updatePanelPosition;

    private bool enableUpdate;

    protected float updateTextFrequency;

    protected bool lockPanel;

    public float Width
    {
        get
        {
            // The getter and setter differ: setting 40 on a 200-wide rect makes Width read 240.
            return rect.sizeDelta.x + width;
        }
        set
        {
            width = value;
        }
    }

    protected virtual void Awake()
    {
        rect = GetComponent<RectTransform>();

        updateTextFrequency = 3f;
    }

    public void SetOffset(Vector2 offset)
    {
        offsetX = offset.x;
        offsetY = offset.y;
    }

    protected void ShowPanel(bool enableUpdate)
    {
        if (UIController.showUI)
        {
            this.enableUpdate = enableUpdate;

            lockPanel = false;

            // referenceTransform wins if both are set, and a zero vector counts as no reference.
            if (referenceTransform != null)
            {
                updatePanelPosition = UpdatePanelPositionTransform();
            }
            else if (referenceVector != Vector3.zero)
            { 
                updatePanelPosition = UpdatePanelPositionVector();
            }
                
            gameObject.SetActive(true);

            UIController.windowOpen = true;

            if (enableUpdate)
            {
                StartCoroutine(UpdatePanelText());

                StartCoroutine(updatePanelPosition);
            }
            else
            {
                // Without updates the panel is placed once, straight from the transform's position
                // with no conversion to screen space.
                transform.position = new Vector3(referenceTransform.position.x + offsetX, referenceTransform.position.y + offsetY, 0f);
            }
        }
    }

    private IEnumerator UpdatePanelText()
    {
        while (true)
        {
            UpdatePanel();

            yield return new WaitForSeconds(updateTextFrequency);
        }
    }

    private IEnumerator UpdatePanelPositionTransform()
    {
        while (true)
        {
            if (referenceTransform != null && !lockPanel)
            {
                Vector3 panelPosition = Utils.ConvertWorldPointToScreen(referenceTransform.position);

                // The 1.1 factor adds a 10% margin: a 200-wide panel with width 0 gets a border of
                // 110, so x is clamped between 110 and Screen.width - 110.
                Vector2 border = new Vector2((Width / 2f) * 1.1f, (rect.sizeDelta.y / 2f) * 1.1f);

                rect.position = new Vector3(Utils.Clamp(panelPosition.x + offsetX, border.x + (width / 2f), Screen.width - border.x - (width / 2f)),
                    Utils.Clamp(panelPosition.y + offsetY, border.y, Screen.height - border.y));
            }
            
            yield return null;
        }
    }

    private IEnumerator UpdatePanelPositionVector()
    {
        while (true)
        {
            Vector3 panelPosition = Utils.ConvertWorldPointToScreen(referenceVector);

            rect.position = new Vector3(panelPosition.x + offsetX, panelPosition.y + offsetY, panelPosition.z);

            yield return null;
        }
    }

    public virtual void Initialize() { }

    public virtual void UpdatePanel() { }

    public virtual void HidePanel()
    {
        referenceTransform = null;
        
        referenceVector = Vector3.zero;

        updateTextFrequency = 5f;

        offsetX = 0f;
        offsetY = 0f;

        // During a connection attempt the routines keep running, and only the attempt flag is
        // cleared.
        if (!Singleton<ConnectionLineHandler>.Instance.ConnectionAttempted)
        {
            StopCoroutine(UpdatePanelText());

            UIController.windowOpen = false;
            
            if (updatePanelPosition != null)
            {
                StopCoroutine(updatePanelPosition);
            }
        }
        else
        { 
            Singleton<ConnectionLineHandler>.Instance.ResetConnectionAttempt();
        }

        gameObject.SetActive(false);
    }
}
