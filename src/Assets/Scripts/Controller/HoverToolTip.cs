/*
 * Shows a tooltip through the shared HoverPanel while the pointer is over this element: entering
 * shows the text at the mouse position plus textOffset, Update moves the panel with the mouse each
 * frame, and leaving hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string headerToDisplay;

    [TextArea]
    public string textToDisplay;

    public Vector2 textOffset;

    public bool showPanel;

    /// <summary>
    /// Drives the per-frame follow in Update; only DisplayToolTip and HideToolTip set it.
    /// </summary>
    private bool mouseEnter;

    public Enums.PositionInText textPosition;

    public Color textColor = Color.white;

    public void DisplayToolTip()
    {
        mouseEnter = true;

        Vector3 tempPosition = Singleton<CameraController>.Instance.GetMousePosition();

        // z is forced to 0; for example, mouse (300, 200) with offset (10, -20) gives (310, 180,
        // 0).
        Vector3 panelPosition = new Vector3(tempPosition.x + textOffset.x, tempPosition.y + textOffset.y, 0f);

        HoverPanel.Instance.DisplayPanel(textToDisplay, panelPosition, textPosition, textColor, showPanel, headerToDisplay);
    }

    public void HideToolTip()
    {
        mouseEnter = false;

        HoverPanel.Instance.HidePanel();
    }

    void Update()
    {
        if (mouseEnter)
        {
            Vector3 tempPosition = Singleton<CameraController>.Instance.GetMousePosition();

            HoverPanel.Instance.UpdatePanelPosition(new Vector2(tempPosition.x + textOffset.x, tempPosition.y + textOffset.y));
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        DisplayToolTip();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideToolTip();
    }
}
