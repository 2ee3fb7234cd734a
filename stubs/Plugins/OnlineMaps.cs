// Stand-in for the Online Maps plugin's map component (OnlineMaps, OnlineMapsCache): keeps its position, zoom and markers.
using System;
using UnityEngine;

public class OnlineMaps : MonoBehaviour
{
    public static OnlineMaps instance;

    public OnlineMapsMarker[] markers = new OnlineMapsMarker[0];
    public double longitude, latitude;
    private int _zoom = 1;

    public int zoom
    {
        get { return _zoom; }
        set { _zoom = Math.Clamp(value, 1, 20); }
    }

    public Vector2 position
    {
        get { return new Vector2((float)longitude, (float)latitude); }
        set { SetPosition(value.x, value.y); }
    }

    private void Awake()
    {
        instance = this;
    }

    public void SetPosition(double lng, double lat)
    {
        longitude = lng;
        latitude = lat;
    }

    public void SetPositionAndZoom(double lng, double lat, int z)
    {
        SetPosition(lng, lat);
        zoom = z;
    }

    public OnlineMapsMarker AddMarker(double lng, double lat, string label)
    {
        OnlineMapsMarker marker = new OnlineMapsMarker();
        marker.position = new Vector2((float)lng, (float)lat);
        marker.label = label;
        return AddMarker(marker);
    }

    public OnlineMapsMarker AddMarker(OnlineMapsMarker marker)
    {
        Array.Resize(ref markers, markers.Length + 1);
        markers[markers.Length - 1] = marker;
        return marker;
    }

    public void RemoveAllMarkers()
    {
        markers = new OnlineMapsMarker[0];
    }

    /// <summary>
    /// Empty in this stub, so nothing is drawn or refreshed; the plugin's Redraw redraws the map
    /// with its current position, zoom and markers.
    /// </summary>
    public void Redraw()
    {
    }
}

public class OnlineMapsCache : MonoBehaviour
{
}
