/*
 * Wraps a TrailRenderer: Start puts it on the layerName sorting layer at order 1 and keeps it
 * disabled until ShowTrail is called.
 */
using UnityEngine;

public class Trail : MonoBehaviour 
{
    public TrailRenderer trail;

    public string layerName;

    private void Awake()
    {
        trail = GetComponent<TrailRenderer>();
    }

    private void Start ()
    {
        trail.sortingLayerName  = layerName;
        trail.sortingOrder      = 1;

        HideTrail();
    }

    public void ShowTrail()
    {
        trail.enabled = true;
    }

    public void HideTrail()
    {
        trail.enabled = false;
    }
}
