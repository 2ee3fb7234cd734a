/*
 * Wraps a PersonName array in an object so JsonUtility can read it from JSON.
 */
using static Enums;

public class PersonNameWrapper
{
    public PersonName[] personNames;

    public static PersonNameWrapper CreateFromJSON(string jsonString)
    {
        return UnityEngine.JsonUtility.FromJson<PersonNameWrapper>(jsonString);
    }
}
