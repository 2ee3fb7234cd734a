using Nodes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds every conveyor belt node, keyed by world position. Lookups are exact key matches, so a
/// query position must equal a node's stored worldPosition exactly or it misses.
/// </summary>
public class ConveyorBeltSystemController : Singleton<ConveyorBeltSystemController>
{
	// all conveyor belt nodes
	private Dictionary<Vector2, ConveyorBeltNode> allConveyorBeltNodes;
	/// <summary>
	/// Scratch fields are reused by each call rather than allocated, so every call overwrites what
	/// the previous one left here.
	/// </summary>
	private ConveyorBeltNode tempNode;
	private ConveyorBeltNode tempNearestNode;
	private List<ConveyorBeltNode> tempNodeList;
	private ConveyorBeltNode node;
	private ConveyorBeltNode neighbour;

	private readonly HashSet<Vector3> searchedPositions = new HashSet<Vector3>();
	private List<Vector3> currentList = new List<Vector3>();

    private void Awake()
	{
		// Runs the singleton setup before the collections below are created.
		base.Awake();
		allConveyorBeltNodes = new Dictionary<Vector2, ConveyorBeltNode>();
		tempNodeList = new List<ConveyorBeltNode>();
	}

	// get the node nearest to the position
	public ConveyorBeltNode GetAbsoluteNearestConveyorBeltNode(Vector2 position)
	{
		tempNearestNode = null;
		// Starts at MaxSize, so a node at or beyond that distance is never returned and the result
		// is null.
		float nearestDistance = GridController.Instance.MaxSize;
		foreach (var bn in allConveyorBeltNodes)
		{
			if (bn.Value.nodeNonDrivable == true)
				continue;

			float tempDistance = Vector3.Distance(bn.Value.worldPosition, position);
			// Strict comparison: on equal distances the node enumerated first is kept.
			if (tempDistance < nearestDistance)
			{
				tempNearestNode = bn.Value;
				nearestDistance = tempDistance;
			}
		}
		return tempNearestNode;
	}

	// get the node nearest to the position
	public ConveyorBeltNode GetNearestConveyorBeltNode(Vector2 position)
	{
        tempNearestNode = null;

		// Check if direct position has a drivable node, if it does return it
		tempNearestNode = GetConveyorBeltNodeAtPosition(position);
		// An exact hit on the start cell skips the ring search entirely.
		if (tempNearestNode != null && tempNearestNode.nodeNonDrivable == false)
		{
			return tempNearestNode;
		}

		// Ring BFS: search layers 1, 2, 3... until a hit is found
		searchedPositions.Clear();
		currentList.Clear();

		int totalSearched = 0;
		// Rings 1 to 19 are searched, reaching at most 19 units from the start on each axis. Steps
		// are 1 world unit, not nodeDiameter.
		int maxRadius = 20; // Safety limit
		Vector3 candidate = Vector3.zero;

		// Each layer enumerates its full square, and searchedPositions drops the inner rings, so
		// only the outer 8*layer cells are checked. For layer 2 that is 25 cells minus the centre
		// minus the 8 from layer 1, leaving 16.
		for (int layer = 1; layer < maxRadius; layer++)
		{
			currentList.Clear();

			// Collect only the positions of this layer that were not searched yet
			for (float x = -layer; x <= layer; x++)
			{
				for (float y = -layer; y <= layer; y++)
				{
					if (x == 0 && y == 0) continue; // Already checked the center

					candidate = new Vector3(position.x + x, position.y + y);
					if (!searchedPositions.Contains(candidate))
					{
						currentList.Add(candidate);
					}
				}
			}

			// Check nodes in this ring
			for (int n = 0; n < currentList.Count; n++)
			{
				searchedPositions.Add(currentList[n]);
				totalSearched++;

				// Cells are tried with x then y ascending, and the first drivable hit wins. The
				// result is nearest by ring, not by straight-line distance, so a ring corner can
				// win over an edge cell.
				tempNearestNode = GetConveyorBeltNodeAtPosition(currentList[n]);
				if (tempNearestNode != null && tempNearestNode.nodeNonDrivable == false)
				{
					return tempNearestNode;
				}
			}
		}

		// Nothing found within the search radius
		return null;
	}

	// get the node nearest to the position
	public ConveyorBeltNode GetNearestConveyorBeltNodeByType(Vector2 position, Enums.ConveyorBeltNodeType conveyorBeltNodeType)
	{
		tempNode = null;

		// Null and non-drivable entries are skipped. With <=, the node enumerated last wins a tie.
		float nearestDistance = GridController.Instance.WorldDiagonal;
		float currentDistance = 0;
		foreach (var bn in allConveyorBeltNodes)
		{
			if (bn.Value == null)
			{
				continue;
			}
			else
			{
				if (bn.Value.nodeNonDrivable == true)
				{
					continue;
				}
			}

			currentDistance = Vector3.Distance(bn.Value.worldPosition, position);
			if (currentDistance <= nearestDistance)
			{
				nearestDistance = currentDistance;
				tempNode = bn.Value;
			}
		}
		return tempNode;
	}

	// get a random conveyor belt node of the given type
	public ConveyorBeltNode GetConveyorBeltNodeByType(Enums.ConveyorBeltNodeType conveyorBeltNodeType)
	{
        // Cleared first because the list is shared between calls.
        tempNodeList.Clear();

        foreach (var bn in allConveyorBeltNodes)
		{
			if (bn.Value.conveyorBeltNodeType == conveyorBeltNodeType)
			{
				tempNodeList.Add(bn.Value);
			}
		}
		if (tempNodeList.Count == 0)
		{
			return null;
		}
		// Returns null when no node has the type. Otherwise one match is picked at random.
		return tempNodeList[Utils.RandomRangeI(0, tempNodeList.Count)];
	}

	// get the node at a position, if any
	public ConveyorBeltNode GetConveyorBeltNodeAtPosition(Vector2 pos)
	{
        node = null;
        // On a miss, TryGetValue sets node to null.
        allConveyorBeltNodes.TryGetValue(pos, out node);
		return node;
	}

	/// <summary>
	/// Looks one nodeDiameter ahead along the facing: 0 is right, 90 up, 180 left, 270 down. It
	/// returns null for any other angle, when there is no node ahead, when that node is not
	/// operational, or when that node's belt points straight back at the mover.
	/// </summary>
	public ConveyorBeltNode GetTravelableConveyorBeltNode(Transform referenceTransform) // if it returns null the node it's pointing at is non-drivable
	{
        neighbour = null;

		// Both 0 and 360 are matched, plus the negative equivalents in the branches below.
		if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 0 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 360)
		{
            neighbour = GetConveyorBeltNodeAtPosition(new Vector2(referenceTransform.position.x + GridController.nodeDiameter, referenceTransform.position.y));
		}
		else if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 90 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == -270)
		{
            neighbour = GetConveyorBeltNodeAtPosition(new Vector2(referenceTransform.position.x, referenceTransform.position.y + GridController.nodeDiameter));
		}
		else if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 180 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == -180)
		{
			neighbour = GetConveyorBeltNodeAtPosition(new Vector2(referenceTransform.position.x - GridController.nodeDiameter, referenceTransform.position.y));
		}
		else if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 270 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == -90)
		{
            neighbour = GetConveyorBeltNodeAtPosition(new Vector2(referenceTransform.position.x, referenceTransform.position.y - GridController.nodeDiameter));
		}

		// The node in the direction above is INOPERATIONAL OR NULL - so it isn't drivable for the agent
		if (neighbour == null || neighbour.isOperational == false)
		{
			return null;
		}

		// The (int) cast truncates, so a belt at 179.9 reads as 179 and is not treated as
		// opposite.
		if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 0 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 360)
		{
			if ((int)neighbour.beltRotation.z == 180 || (int)neighbour.beltRotation.z == -180)
			{
				return null;
			}
		}
		if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 90 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == -270)
		{
			if ((int)neighbour.beltRotation.z == 270 || (int)neighbour.beltRotation.z == -90)
			{
				return null;
			}
		}
		if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 180 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == -180)
		{
			if ((int)neighbour.beltRotation.z == 0 || (int)neighbour.beltRotation.z == -360)
			{
				return null;
			}
		}
		if (Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == 270 || Mathf.RoundToInt(referenceTransform.localEulerAngles.z) == -90)
		{
			if ((int)neighbour.beltRotation.z == 90 || (int)neighbour.beltRotation.z == -270)
			{
				return null;
			}
		}
		return neighbour;
	}

	// get a random position next to the reference position
	public Vector3 GetNearestNonConveyorBeltNodePosition(Vector3 referencePosition)
	{
		// Each axis of the reference gets an offset from Utils.RandomRangeI(-1, 1). z is always 0.
		Vector3 randomNearestNonNodePosition = new Vector3(Utils.RandomRangeI(-1,1) + referencePosition.x, Utils.RandomRangeI(-1, 1) + referencePosition.y);

		return randomNearestNonNodePosition;
	}

	// add node to world
	public void AddConveyorBeltNode(ConveyorBeltNode bn)
	{
		if (bn != null)
		{
			// Null nodes and a second node at an occupied position are ignored, and the first node
			// stays.
			if (!allConveyorBeltNodes.ContainsKey(bn.worldPosition))
			{
				allConveyorBeltNodes.Add(bn.worldPosition, bn);
			}
		}
	}

	// remove node from world
	public void RemoveConveyorBeltNode(ConveyorBeltNode bn)
	{
		// Removes by position, so whatever node is stored at bn's position is removed.
		allConveyorBeltNodes.Remove(bn.worldPosition);
	}

    // get
    public List<ConveyorBeltNode> GetConveyorBeltNodeList()
    {
        // Returns a new list, so changing it does not change the registry.
        return allConveyorBeltNodes.Values.ToList();
    }
    //  get count
    public int GetConveyorBeltNodeListCount()
    {
        return allConveyorBeltNodes.Count;
    }

	// Reset/unoccupy all conveyors
	public void UnoccupyAllConveyorBeltNodes()
	{
		// These calls must not add or remove nodes, or the dictionary enumeration throws
		// InvalidOperationException.
		foreach (var conveyor in allConveyorBeltNodes)
		{
			conveyor.Value.SetAsUnoccupied();
		}
	}

	// Update all conveyor belts
	public void UpdateAllConveyorBeltNodes()
	{
		foreach (var conveyor in allConveyorBeltNodes)
		{
			conveyor.Value.updateNode();
		}
	}
}
