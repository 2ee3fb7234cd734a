// Stand-in for the Online Maps plugin's controls (OnlineMapsControlBase, OnlineMapsUIImageControl): a left press over the map is a click on it.
using System;
using UnityEngine;

public class OnlineMapsControlBase : MonoBehaviour
{
    public static OnlineMapsControlBase instance;

    public bool allowAddMarkerByM = true;
    public bool allowUserControl = true;
    public bool allowZoom = true;
    public bool zoomInOnDoubleClick = true;
    public bool isMapDrag;
    public OnlineMapsMarkerBase dragMarker;

    public Action OnMapClick;
    public Action OnMapZoom;

    protected virtual void Awake()
    {
        instance = this;
    }

    // The map's rect is centred on the screen, as GetCoords takes it.
    private void Update()
    {
        if (!Input.GetMouseButtonDown(0) || OnMapClick == null) return;
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        Vector3 mouse = Input.mousePosition;
        if (Math.Abs(mouse.x - Screen.width / 2f) <= size.x / 2f && Math.Abs(mouse.y - Screen.height / 2f) <= size.y / 2f) OnMapClick();
    }

    // Coordinates under the mouse: Web-Mercator tiles (the world is 256*2^zoom pixels wide), the
    // map's position at the screen centre, screen y growing upward.
    public void GetCoords(out double lng, out double lat)
    {
        OnlineMaps map = GetComponent<OnlineMaps>();
        if (map == null) map = OnlineMaps.instance;
        double cLng = map != null ? map.longitude : 0, cLat = map != null ? map.latitude : 0;
        int z = map != null ? map.zoom : 1;

        double size = 256.0 * Math.Pow(2, z);
        double latRad = Math.Clamp(cLat, -85.05112878, 85.05112878) * Math.PI / 180.0;
        double px = (cLng + 180.0) / 360.0 * size;
        double py = (1.0 - Math.Log(Math.Tan(latRad) + 1.0 / Math.Cos(latRad)) / Math.PI) / 2.0 * size;

        Vector3 mouse = Input.mousePosition;
        px += mouse.x - Screen.width / 2.0;
        py -= mouse.y - Screen.height / 2.0;

        lng = px / size * 360.0 - 180.0;
        lng = ((lng + 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
        lat = Math.Atan(Math.Sinh(Math.PI * (1.0 - 2.0 * py / size))) * 180.0 / Math.PI;
    }
}

public class OnlineMapsUIImageControl : OnlineMapsControlBase
{
}
