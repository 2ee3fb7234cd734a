/*
 * Draws one stand row in the flight schedule: a header showing the stand name in uppercase, and a
 * row background that can be darkened and restored to its set colour. InitializeContainer must run
 * before the other methods, because they use the references it caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlightScheduleRowContainerUI : MonoBehaviour {

    private Image headerBackgroundImage;
    private Image rowBackgroundImage;
    private Text standNameText;

    private Transform standNameDisplay;
    private LayoutElement layout;

    /// <summary>
    /// Saved by SetRowBackgroundColor and reapplied by ResetColor. Until it is set, it is the
    /// default, fully transparent black.
    /// </summary>
    private Color originalColor;

    public void InitializeContainer() {
        standNameDisplay = transform.Find("StandNameDisplay").transform;
        // Takes the first Image found under the stand name display, including inactive ones and
        // the display object itself.
        headerBackgroundImage = standNameDisplay.GetComponentInChildren<Image>(true);
        rowBackgroundImage = GetComponent<Image>();
        // Takes the first Text under the row, including inactive children.
        standNameText = GetComponentInChildren<Text>(true);
        layout = GetComponent<LayoutElement>();
    }

    public void SetContainerValues(string standName, Color backgroundColor) {
        standNameText.text = standName.ToUpper();
        headerBackgroundImage.color = backgroundColor;
        // The row height follows the flight planner's static slot height so rows line up with
        // flight slots.
        layout.preferredHeight = FlightPlannerPanelUI.flightSlotContainerHeight;
    }

    public void DarkenColor() {
        // Applies a translucent dark grey without touching originalColor, so ResetColor can undo
        // it.
        rowBackgroundImage.color = new Color32(100, 100, 100, 200);
    }

    public void ResetColor() {
        rowBackgroundImage.color = originalColor;
    }

    public void SetRowBackgroundColor(Color color) {
        originalColor = color;
        rowBackgroundImage.color = originalColor;
    }

    public Color GetRowBackgroundColor() {
        return originalColor;
    }

    /// <summary>
    /// Moving the display to the last sibling draws it above its siblings in the UI.
    /// </summary>
    public void SetNameDisplayAsLastSibling() {
        standNameDisplay.SetAsLastSibling();
    }
}
