using UnityEngine;

// Generates and returns pathKeys
public class PathKey
{
	/// <summary>
	/// Each coordinate takes 6 characters, so a key is 36 characters long.
	/// </summary>
	static int pad = 6;

	// Returns a key using input vectors
	public static string CreateKey(Vector3 startPos, Vector3 targetPos)
	{
		// Fields are joined without separators. GetVectorFromKey depends on every field being
		// exactly pad characters wide.
		return Utils.AddZeroPad(startPos.x, pad) + Utils.AddZeroPad(startPos.y, pad) + Utils.AddZeroPad(startPos.z, pad) 
			+ Utils.AddZeroPad(targetPos.x, pad) + Utils.AddZeroPad(targetPos.y, pad) + Utils.AddZeroPad(targetPos.z, pad);
	}

	// Returns a vector array with position [0] and target [1] position from input key
	public static Vector3[] GetVectorFromKey(string key)
	{
		// Fields are read at offsets 0, 6, 12 for start and 18, 24, 30 for target. int.Parse
		// throws on a non-numeric field.
		return new Vector3[]
		{
			new Vector3(int.Parse(Utils.SafeSubstring(key, pad * 0, pad)), int.Parse(Utils.SafeSubstring(key, pad * 1, pad)), int.Parse(Utils.SafeSubstring(key, pad * 2, pad))),
			new Vector3(int.Parse(Utils.SafeSubstring(key, pad * 3, pad)), int.Parse(Utils.SafeSubstring(key, pad * 4, pad)), int.Parse(Utils.SafeSubstring(key, pad * 5, pad)))
		};
	}
}
