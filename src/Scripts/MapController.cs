/*
 * Drives an on-screen map used in three ways: picking the player's airport location, showing that
 * airport on the CEO panel, and showing a flight route on the flight panel. Awake caches the map
 * components from the same GameObject, and LoadMap picks a mode after ResetMap clears old markers.
 * Only the airport-picking mode subscribes OnMapClick and OnMapZoom, which place or move a single
 * marker and cap zoom. Other code reads that marker back through MapMarkerExists and
 * GetAirportLocationMapMarkerPosition, while the Display methods add markers and recenter for the
 * read-only modes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds the most recently woken map controller.
    /// </summary>
    public static MapController Instance;

    private OnlineMaps map;
    private OnlineMapsUIImageControl mapUI;
    private OnlineMapsCache mapCache;

    private RectTransform rectTransform;

    private Text loadingText;

    private void Awake()
    {
        Instance = this;
        
        map = transform.GetComponent<OnlineMaps>();
        mapUI = transform.GetComponent<OnlineMapsUIImageControl>();
        mapCache = transform.GetComponent<OnlineMapsCache>();

        rectTransform = transform.GetComponent<RectTransform>();

        // The loading label is expected as a child named "LoadingText" and starts hidden.
        loadingText = transform.Find("LoadingText").GetComponent<Text>();
        loadingText.gameObject.SetActive(false);
    }

    public void LoadMap(Enums.MapDisplayType mapDisplayType, Transform parentTransform)
    {
        // Clears markers and view first, so each mode starts from an empty map at zoom 1.
        ResetMap();

        switch (mapDisplayType)
        {
            // Only this mode is interactive: clicks place the airport marker and zoom is capped by
            // OnMapZoom.
            case Enums.MapDisplayType.SetAirportLocation:
                OnlineMapsControlBase.instance.OnMapClick += OnMapClick;
                OnlineMapsControlBase.instance.OnMapZoom += OnMapZoom;

                mapUI.allowAddMarkerByM = false;
                mapUI.allowUserControl = true;
                mapUI.allowZoom = true;
                mapUI.zoomInOnDoubleClick = true;

                break;
            // Read-only modes turn off all user input, then re-parent the map into the caller's
            // panel and resize it there.
            case Enums.MapDisplayType.CEOPanel:
                mapUI.allowAddMarkerByM = false;
                mapUI.allowUserControl = false;
                mapUI.allowZoom = false;
                mapUI.zoomInOnDoubleClick = false;

                transform.SetParent(parentTransform);
                rectTransform.sizeDelta = new Vector2(640, 640);
                rectTransform.localPosition = new Vector3(0, -122f, 0);

                break;
            case Enums.MapDisplayType.FlightPanel:
                mapUI.allowAddMarkerByM = false;
                mapUI.allowUserControl = false;
                mapUI.allowZoom = false;
                mapUI.zoomInOnDoubleClick = false;

                transform.SetParent(parentTransform);
                rectTransform.sizeDelta = new Vector2(320, 320);
                rectTransform.localPosition = new Vector3(0, 0, 0);

                break;
        }
    }

    private void OnMapClick()
    {
        // Reads the clicked geographic point; the values are stored as x = longitude and y =
        // latitude in float markers.
        double longitude, latitude;
        OnlineMapsControlBase.instance.GetCoords(out longitude, out latitude);

        string markerLabel = "Your Airport";

        // The first click creates the one airport marker, and later clicks just move it, so
        // markers[0] is always the airport.
        if (map.markers.Length == 0)
        {
            OnlineMaps.instance.AddMarker(longitude, latitude, markerLabel);
            // Long-pressing the marker lets it be dragged (see OnMarkerLongPress).
            map.markers[0].OnLongPress += OnMarkerLongPress;

            if (AirportCreationMenuUI.Instance != null)
            {
                // Placing a location may now allow continuing in the creation menu, if that menu
                // exists.
                AirportCreationMenuUI.Instance.ResetSetAirportLocationContinueButtonColor();
            }
        }
        else
        {
            map.markers[0].position = new Vector2((float)longitude, (float)latitude);
            // Moving an existing marker does not redraw on its own, so Redraw is forced.
            map.Redraw();
        }
    }

    private void OnMapZoom()
    {
        // Caps zoom at 8, for example a zoom to 10 is pulled back to 8.
        if (map.zoom > 8)
        {
            map.zoom = 8;
        }
    }

    private void OnMarkerLongPress(OnlineMapsMarkerBase marker)
    {
        // Hands the pressed marker to the control as the dragged marker and clears map dragging,
        // so the pointer moves the marker rather than the map.
        OnlineMapsControlBase.instance.dragMarker = marker;
        OnlineMapsControlBase.instance.isMapDrag = false;
    }

    public bool MapMarkerExists()
    {
        return map.markers.Length > 0;
    }

    /// <summary>
    /// Assumes a marker exists, so callers should check MapMarkerExists first.
    /// </summary>
    public Vector2 GetAirportLocationMapMarkerPosition()
    {
        return map.markers[0].position;
    }

    public void DisplayPlayerAirportLocation(Airport playerAirport)
    {
        OnlineMapsMarker marker = new OnlineMapsMarker();
        marker.label = playerAirport.airportName;
        marker.position = new Vector2((float)playerAirport.longitude, (float)playerAirport.latitude);
        map.AddMarker(marker);

        // Centers on the airport at zoom 1, a whole-world view.
        map.SetPositionAndZoom(marker.position.x, marker.position.y, 1);
        map.Redraw();
    }

    public void DisplayFlightRoute(Route flightRoute)
    {
        OnlineMapsMarker fromAirportMarker = new OnlineMapsMarker();
        fromAirportMarker.label = flightRoute.fromAirport.airportName;
        fromAirportMarker.position = new Vector2((float)flightRoute.fromAirport.longitude, (float)flightRoute.fromAirport.latitude);
        fromAirportMarker.scale = 2f;
        map.AddMarker(fromAirportMarker);

        OnlineMapsMarker toAirportMarker = new OnlineMapsMarker();
        toAirportMarker.label = flightRoute.toAirport.airportName;
        toAirportMarker.position = new Vector2((float)flightRoute.toAirport.longitude, (float)flightRoute.toAirport.latitude);
        toAirportMarker.scale = 2f;
        map.AddMarker(toAirportMarker);

        // Plain average of the two coordinates, for example (10, 50) and (30, 40) give (20, 45). z
        // is 0 after conversion to Vector3.
        Vector3 centerPosition = ((fromAirportMarker.position + toAirportMarker.position) / 2);

        map.SetPositionAndZoom(centerPosition.x, centerPosition.y, 1);
        map.Redraw();
    }

    public void ResetMap()
    {
        // Skipped while map is still unassigned, which is the case before Awake has run.
        if (map != null)
        {
            map.RemoveAllMarkers();
            map.SetPositionAndZoom(0, 0, 1);
        }
    }
}
