/*
 * Places and sizes a drag rectangle sprite following the mouse, with a child text label showing
 * the cell count. One UpdateDragger overload stretches in both axes from snapped drag steps, and
 * the other stretches along a single axis from a fixed start position. ResetDragger hides the
 * rectangle by scaling it to zero, and Awake must run before any other call because it caches the
 * components.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

// Used on "drag area"
public class DraggerManager : MonoBehaviour
{
    // Variables
    private Text draggerText;
    private RectTransform rectTransform;
    private SpriteRenderer draggerSprite;
    
    
    private void Awake()
    {
        // Find these components
        draggerText = GetComponentInChildren<Text>();
        rectTransform = GetComponentInChildren<RectTransform>();
        draggerSprite = GetComponent<SpriteRenderer>();
    }

    
    /// <summary>
    /// The centre is the mouse position plus half the steps. The scale is snapSize minus the offset
    /// plus the absolute steps: snapSize 1, offset 0 and steps (3, -2) give a shift of (1.5, -1)
    /// and a scale of (4, 3).
    /// </summary>
    public void UpdateDragger(Vector2 mousePosition, Vector2 steps, Vector2 snapOffset, float snapSize, bool enableText)
    {
        // Update position
        transform.position = new Vector3(mousePosition.x + steps.x / 2, mousePosition.y + steps.y / 2, 0);

        // Update scale
        transform.localScale = new Vector3()
        {
            x = snapSize - snapOffset.x + Math.Abs(steps.x),
            y = snapSize - snapOffset.y + Math.Abs(steps.y),
            z = 1
        };


        // Update grid values
        if(enableText)
        {
            // The label counts cells as absolute steps over snapSize, plus one. For the example
            // above that gives "4X3"; the int cast truncates, so partial cells are dropped.
            int curX = (int)(Math.Abs(steps.x / snapSize) + 1);
            int curY = (int)(Math.Abs(steps.y / snapSize) + 1);
            draggerText.text = curX.ToString() + "X" + curY.ToString();
        }
        else
            draggerText.text = String.Empty;

        // Update scale
        rectTransform.localScale = Utils.SetRectTransformToAspectRatio(steps);
        // The label is rotated by the camera's rotation so it keeps the same angle relative to the
        // view.
        rectTransform.eulerAngles = new Vector3(0, 0, (float)CameraController.Instance.cameraRotation);
    }


    /// <summary>
    /// The coordinate across the drag stays pinned to startPos. When Xaxis is false, the grid
    /// size's x and y are swapped, so the object's width lies across the drag and its length grows
    /// along it.
    /// </summary>
    public void UpdateDragger(Vector2 mousePosition, Vector2 steps, Vector2 snappOffset, float snapSize, Vector2 objectGridSize, bool Xaxis, Vector2 startPos)
    {
        if(Xaxis)
        {
            // Update position
            transform.position = new Vector3(mousePosition.x + steps.x / 2, startPos.y, 0);

            // Update scale
            transform.localScale = new Vector3()
            {
                x = objectGridSize.x + (int)Math.Abs(steps.x),
                y = objectGridSize.y,
                z = 1
            };
            draggerText.text = String.Empty;
        }
        else
        {
            // Update position
            transform.position = new Vector3(startPos.x, mousePosition.y + steps.y / 2, 0);

            // Update scale
            transform.localScale = new Vector3()
            {
                x = objectGridSize.y,
                y = objectGridSize.x + (int)Math.Abs(steps.y),
                z = 1
            };
            draggerText.text = String.Empty;
        }

        // Update scale
        rectTransform.localScale = Utils.SetRectTransformToAspectRatio(steps);
        rectTransform.eulerAngles = new Vector3(0, 0, (float)CameraController.Instance.cameraRotation);
    }



    public void SetDraggerSpriteColor(Color32 color)
    {
        draggerSprite.color = color;
    }

    /// <summary>
    /// Zero scale hides the sprite without disabling the object, so a later UpdateDragger call
    /// makes it visible again.
    /// </summary>
    public void ResetDragger()
    {
        transform.localScale = Vector3.zero;
        transform.position = Vector3.zero;
        draggerText.text = String.Empty;
    }
}
