/*
 * A floor whose sprite is chosen from the shared floor sprite list, offering one Variation per
 * sprite index. It is legal only when the terminals found under it number at least the positions
 * it covers.
 */
using UnityEngine;
using static Enums;

public class PlaceableFloor : PlaceableStructure, IVariation
{
	private SpriteRenderer spriteRender;

	public PlaceableFloor()
	{

	}

	private void Awake()
	{
		base.Awake();
		spriteRender = spriteTransform.GetComponent<SpriteRenderer>();
	}

	public void SetVariation(int index)
	{
		// The index must be within floorsSprite. Variations maps index i to sprite i, so the
		// indexes they expose match.
		spriteRender.sprite = Singleton<DataPlaceholder>.Instance.floorsSprite[index];
	}
	public Variation[] Variations
	{
		get
		{
			Variation[] variations = new Variation[Singleton<DataPlaceholder>.Instance.floorsSprite.Length];
			for (int i = 0; i < variations.Length; i++)
			{
				variations[i] = new Variation(i, Singleton<DataPlaceholder>.Instance.floorsSprite[i]);
			}
			return variations;
		}
	}

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
	{
		bool status = false;
		int terminalCount = 0;

		collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);
		for (int i = 0; i < collidingObjects.Count; i++)
		{
			if (collidingObjects[i] is PlaceableTerminal)
			{
				status = true;
				terminalCount++;
			}
		}

		if (terminalCount < positionArray.Length)
		{
			status = false;
			helperText = "Floor must be within terminal.";
		}

		return status;
	}
}
