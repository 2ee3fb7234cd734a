/*
 * Draws one live line from a fixed anchor to the mouse cursor while a connection is being made,
 * and spawns lasting lines as children of a "Lines" child transform. EnableConnectionLine fixes
 * point 0 and starts a coroutine that moves point 1 to the cursor's world position every frame
 * until DisableConnectionLine clears isEnabled. The connectionAttempted flag is kept apart from
 * isEnabled: ResetConnectionLine clears both, while DisableConnectionLine leaves the attempt flag
 * set so code such as GenericObjectPanelUI.HidePanel can still read it.
 */
using System.Collections;
using UnityEngine;

public class ConnectionLineHandler : Singleton<ConnectionLineHandler>
{
    public GameObject connectionLinePrefab;

    /// <summary>
    /// Set true only inside the UpdateAttachmentLine coroutine and false by DisableConnectionLine;
    /// the coroutine ends on its next pass after it turns false.
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// Set by EnableConnectionLine and RestartConnectionAttempt and cleared only by
    /// ResetConnectionAttempt; hiding the line does not clear it.
    /// </summary>
    private bool connectionAttempted;

    private Transform connectionLinesTransform;

    private LineRenderer lineRenderer;

    /// <summary>
    /// Holds only the most recently spawned line; earlier ones are reached through
    /// connectionLinesTransform's children.
    /// </summary>
    private GameObject tempConnectionLines;

    public bool IsEnabled
    {
        get
        { 
            return isEnabled;
        }
    }

    public bool ConnectionAttempted
    {
        get
        { 
            return connectionAttempted;
        }
    }

    void Awake()
    {
        base.Awake();
        
        isEnabled = false;

        lineRenderer = transform.GetComponent<LineRenderer>();
        
        // Requires a direct child named "Lines"; every spawned line is parented there.
        connectionLinesTransform = transform.Find("Lines").transform;

        lineRenderer.sortingLayerName = "Weather";

        // SetColor writes to lineRenderer, so it has to run after the GetComponent call above.
        SetColor(Singleton<DataPlaceholder>.Instance.lightRedColor);
        
        lineRenderer.enabled = false;
    }

    public void EnableConnectionLine(Vector3 inputAnchorPosition)
    {
        connectionAttempted = true;

        lineRenderer.SetPosition(0, inputAnchorPosition);
        
        lineRenderer.enabled = true;
        
        // Each call starts another coroutine, and isEnabled is set inside that coroutine rather
        // than here.
        StartCoroutine(UpdateAttachmentLine());
    }

    public void DisableConnectionLine()
    {
        isEnabled = false;
        
        lineRenderer.enabled = false;
    }

    public void SetColor(Color color)
    {
        lineRenderer.startColor = Utils.GetTransparentColorByPercentage(color, 0.75f);
        
        lineRenderer.endColor = Utils.GetTransparentColorByPercentage(color, 0.75f);
    }

    public void ResetConnectionAttempt()
    {
        connectionAttempted = false;
    }

    public void RestartConnectionAttempt()
    {
        connectionAttempted = true;
    }

    public void ResetConnectionLine()
    {
        DisableConnectionLine();

        ResetConnectionAttempt();
    }

    public void SpawnConnectionLine(Vector3 anchorPoint, Vector3 targetPoint, Color color)
    {
        tempConnectionLines = Instantiate(connectionLinePrefab, connectionLinesTransform);

        LineRenderer tempLineRenderer = tempConnectionLines.GetComponent<LineRenderer>();
        tempLineRenderer.SetPosition(0, anchorPoint);
        tempLineRenderer.SetPosition(1, targetPoint);

        tempLineRenderer.sortingLayerName = "Weather";
        tempLineRenderer.startColor = Utils.GetTransparentColorByPercentage(color, 0.25f);
        tempLineRenderer.endColor = Utils.GetTransparentColorByPercentage(color, 0.25f);
    }

    public void DestroyAllConnectionLines()
    {
        for (int i = 0; i < connectionLinesTransform.childCount; i++)
        { 
            Destroy(connectionLinesTransform.GetChild(i).gameObject);
        }
    }

    private IEnumerator UpdateAttachmentLine()
    {
        isEnabled = true;
        
        while (true)
        {
            // Point 1 moves before the isEnabled check, so on the last pass it moves once more
            // before both points are zeroed.
            lineRenderer.SetPosition(1, Singleton<CameraController>.Instance.GetWorldPositionOnPlane(Input.mousePosition, 0f));

            if (!isEnabled)
            {
                break;
            }

            yield return null;
        }

        lineRenderer.SetPosition(0, Vector3.zero);
        lineRenderer.SetPosition(1, Vector3.zero);
    }
}
