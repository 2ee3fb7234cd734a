/// <summary>
/// Generic holder that lets JsonUtility read a top-level array stored under an "array" key.
/// </summary>
public class Wrapper<T>
{
    public T[] array;

    public static Wrapper<T> CreateFromJSON(string jsonString)
    {
        return UnityEngine.JsonUtility.FromJson<Wrapper<T>>(jsonString);
    }
}
