// Stand-in for the Online Maps plugin's markers (OnlineMapsMarkerBase, OnlineMapsMarker).
using System;
using UnityEngine;

public class OnlineMapsMarkerBase
{
    public Vector2 position;
    public string label;
    public float scale = 1f;
    public Action<OnlineMapsMarkerBase> OnClick;
    public Action<OnlineMapsMarkerBase> OnLongPress;
}

public class OnlineMapsMarker : OnlineMapsMarkerBase
{
}
