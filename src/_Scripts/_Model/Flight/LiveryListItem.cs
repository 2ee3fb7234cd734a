/*
 * Serializable grouping of one airline name with its array of liveries.
 */
using UnityEngine;

[System.Serializable]
public class LiveryListItem
{
  public string airlineName;
  public Livery[] liveries;
}
