/*
 * Describes saved people as two lists, passengers and employees, with a combined count and a
 * JsonUtility loader.
 */
using UnityEngine;

[System.Serializable]
public class PersonDataWrapper
{
    public System.Collections.Generic.List<PassengerModelSerializable> passengers;
    public System.Collections.Generic.List<EmployeeModelSerializable> employees;

    private int totalObjectsCount;

    public PersonDataWrapper()
    {
        passengers = new System.Collections.Generic.List<PassengerModelSerializable>();
        employees = new System.Collections.Generic.List<EmployeeModelSerializable>();
    }

    /// <summary>
    /// Sums the two lists; for example, 10 passengers and 3 employees give 13.
    /// </summary>
    public int TotalObjectsCount
    {
        get { return passengers.Count + employees.Count; }
    }

    public static PersonDataWrapper CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<PersonDataWrapper>(jsonString);
    }
}
