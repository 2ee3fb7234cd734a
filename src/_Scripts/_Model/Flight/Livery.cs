/*
 * Unity component tagging a livery with airline name, aircraft type and cleanliness.
 */
using UnityEngine;

public class Livery : MonoBehaviour
{
  public string airlineName;
  public Enums.AircraftType aircraftType;
  public bool isClean;
}
