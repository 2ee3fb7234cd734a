/*
 * Draws a terminal's floor as a 4x4 grid of tile sprites, keeping each tile's chosen sprite index
 * in floorIndexes, which is saved with the terminal. ChangeToPlaced builds the tile records from
 * the Floors children and, for loaded terminals, restores their sprites. SetFloorValues changes a
 * single tile, found by its position. MergeFloors then replaces uniform areas with one
 * consolidated mesh, covering either the whole floor or each matching quadrant, and hides the
 * tiles beneath. The serializable class carries the index array, and Floor pairs each tile's
 * renderer with its slot and position.
 */
using System.Xml.Serialization;
using UnityEngine;

public class PlaceableTerminal : PlaceableStructure
{
    private Floor[] floors;
    [HideInInspector] public int[] floorIndexes;
    /// <summary>
    /// The consolidated meshes start hidden and are shown only by MergeFloors, when the tiles of an
    /// area share one sprite.
    /// </summary>
    private MeshRenderer mergedFullMesh;
    private MeshRenderer mergedMeshTopRight;
    private MeshRenderer mergedMeshBottomRight;
    private MeshRenderer mergedMeshBottomLeft;
    private MeshRenderer mergedMeshTopLeft;

    private void Awake()
    {
        base.Awake();
        mergedFullMesh = spriteTransform.Find("ConsolidatedMesh").GetComponent<MeshRenderer>();
        mergedFullMesh.gameObject.SetActive(false);
        mergedMeshTopRight = spriteTransform.Find("ConsolidatedTopRight").GetComponent<MeshRenderer>();
        mergedMeshTopRight.gameObject.SetActive(false);
        mergedMeshBottomRight = spriteTransform.Find("ConsolidatedBottomRight").GetComponent<MeshRenderer>();
        mergedMeshBottomRight.gameObject.SetActive(false);
        mergedMeshBottomLeft = spriteTransform.Find("ConsolidatedBottomLeft").GetComponent<MeshRenderer>();
        mergedMeshBottomLeft.gameObject.SetActive(false);
        mergedMeshTopLeft = spriteTransform.Find("ConsolidatedTopLeft").GetComponent<MeshRenderer>();
        mergedMeshTopLeft.gameObject.SetActive(false);

        // Holds one sprite index per tile, all 0 until set by SetFloorValues or replaced from a
        // save.
        floorIndexes = new int[16];
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        Transform floorTransform = spriteTransform.Find("Floors");
        // Requires at least 16 children under Floors. Child i becomes tile slot i, so slot numbers
        // follow the child order.
        floors = new Floor[16];
        for (int i = 0; i < floors.Length; i++)
        {
            floors[i] = new Floor(floorTransform.GetChild(i).GetComponent<SpriteRenderer>(), 0, floorTransform.GetChild(i).position, i);

            floors[i].floorIndex = i;

            // On load, floorIndexes must already hold the saved values, because they pick each
            // tile's sprite here.
            if (spawnFromSerializable)
            {
                floors[i].floorSprite.sprite = Singleton<DataPlaceholder>.Instance.floorsSprite[floorIndexes[i]];
            }
        }

        base.ChangeToPlaced(setFolder);
    }

    public override void ChangeToBuilt(bool activateOnBuild)
    {
        base.ChangeToBuilt(activateOnBuild);
    }

    /// <summary>
    /// Stores the sprite index for the tile at position, so it is saved and seen by MergeFloors,
    /// and shows that sprite on the tile. A position that matches no tile changes nothing. The
    /// floors array must already exist, which ChangeToPlaced ensures.
    /// </summary>
    public void SetFloorValues(int floorArrayIndex, Vector3 position)
    {
        Floor closestFloor = GetFloorAtPos(position);

        if (closestFloor != null)
        {
            // floorIndex is the tile slot, and it indexes floorIndexes.
            floorIndexes[closestFloor.floorIndex] = floorArrayIndex;
            closestFloor.floorSprite.sprite = Singleton<DataPlaceholder>.Instance.floorsSprite[floorArrayIndex];
        }
    }

    /// <summary>
    /// Returns the first tile whose recorded world position equals position under Unity's
    /// approximate Vector3 equality, or null if none does.
    /// </summary>
    private Floor GetFloorAtPos(Vector3 position)
    {
        Floor closestFloor = null;

        for (int i = 0; i < floors.Length; i++)
        {
            if(floors[i].position == position)
            {
                closestFloor = floors[i];
                break;
            }
        }
       
        return closestFloor;
    }

    public void MergeFloors()
    {
        // Every merged mesh is hidden first, so a mesh from an earlier merge does not stay visible
        // after the tiles change.
        mergedFullMesh.gameObject.SetActive(false);
        mergedMeshTopRight.gameObject.SetActive(false);
        mergedMeshBottomRight.gameObject.SetActive(false);
        mergedMeshBottomLeft.gameObject.SetActive(false);
        mergedMeshTopLeft.gameObject.SetActive(false);

        bool allSame = true;
        // The whole floor merges only if all 16 indexes match the first one.
        int firstIndex = floorIndexes[0];
        for (int i = 0; i < floorIndexes.Length; i++)
        {
            if(floorIndexes[i] != firstIndex)
            {
                allSame = false;
                break;
            }
        }

        if (allSame)
        {
            mergedFullMesh.gameObject.SetActive(true);
            mergedFullMesh.material.mainTexture = Utils.TextureFromSprite(Singleton<DataPlaceholder>.Instance.floorsSprite[firstIndex]);

            for (int i = 0; i < floors.Length; i++)
            {
                if (floors[i].floorSprite.gameObject.activeInHierarchy)
                {
                    floors[i].floorSprite.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // On a mixed floor, every tile is shown first and each quadrant is then merged on its
            // own.
            for (int i = 0; i < floors.Length; i++)
            {
                if (!floors[i].floorSprite.gameObject.activeInHierarchy)
                {
                    floors[i].floorSprite.gameObject.SetActive(true);
                }
            }

            mergedFullMesh.gameObject.SetActive(false);

            ////// TopRight
            int topRightIndex = floorIndexes[2];
            // The quadrant groups follow a row-major 4x4 layout with slot 0 at the top left, so
            // top right is slots 2, 3, 6 and 7. It merges when all four equal slot 2's index, and
            // the first comparison is always true.
            bool topRight = floorIndexes[2] == topRightIndex && floorIndexes[3] == topRightIndex &&
                floorIndexes[6] == topRightIndex && floorIndexes[7] == topRightIndex;

            if (topRight)
            {
                mergedMeshTopRight.gameObject.SetActive(true);
                mergedMeshTopRight.material.mainTexture = Utils.TextureFromSprite(Singleton<DataPlaceholder>.Instance.floorsSprite[topRightIndex]);

                if (floors[2].floorSprite.gameObject.activeInHierarchy)
                    floors[2].floorSprite.gameObject.SetActive(false);
                if (floors[3].floorSprite.gameObject.activeInHierarchy)
                    floors[3].floorSprite.gameObject.SetActive(false);
                if (floors[6].floorSprite.gameObject.activeInHierarchy)
                    floors[6].floorSprite.gameObject.SetActive(false);
                if (floors[7].floorSprite.gameObject.activeInHierarchy)
                    floors[7].floorSprite.gameObject.SetActive(false);
            }

            ////// BottomRight
            int bottomRightIndex = floorIndexes[10];
            // Bottom right is slots 10, 11, 14 and 15, each compared against slot 10.
            bool bottomRight = floorIndexes[10] == bottomRightIndex && floorIndexes[11] == bottomRightIndex && 
                floorIndexes[14] == bottomRightIndex && floorIndexes[15] == bottomRightIndex;

            if (bottomRight)
            {
                mergedMeshBottomRight.gameObject.SetActive(true);
                mergedMeshBottomRight.material.mainTexture = Utils.TextureFromSprite(Singleton<DataPlaceholder>.Instance.floorsSprite[bottomRightIndex]);

                if (floors[10].floorSprite.gameObject.activeInHierarchy)
                    floors[10].floorSprite.gameObject.SetActive(false);
                if (floors[11].floorSprite.gameObject.activeInHierarchy)
                    floors[11].floorSprite.gameObject.SetActive(false);
                if (floors[14].floorSprite.gameObject.activeInHierarchy)
                    floors[14].floorSprite.gameObject.SetActive(false);
                if (floors[15].floorSprite.gameObject.activeInHierarchy)
                    floors[15].floorSprite.gameObject.SetActive(false);
            }

            ////// BottomLeft
            int bottomLeftIndex = floorIndexes[8];
            bool bottomLeft = floorIndexes[8] == bottomLeftIndex && floorIndexes[9] == bottomLeftIndex && 
                floorIndexes[12] == bottomLeftIndex && floorIndexes[13] == bottomLeftIndex;

            if (bottomLeft)
            {
                mergedMeshBottomLeft.gameObject.SetActive(true);
                mergedMeshBottomLeft.material.mainTexture = Utils.TextureFromSprite(Singleton<DataPlaceholder>.Instance.floorsSprite[bottomLeftIndex]);

                if (floors[8].floorSprite.gameObject.activeInHierarchy)
                    floors[8].floorSprite.gameObject.SetActive(false);
                if (floors[9].floorSprite.gameObject.activeInHierarchy)
                    floors[9].floorSprite.gameObject.SetActive(false);
                if (floors[12].floorSprite.gameObject.activeInHierarchy)
                    floors[12].floorSprite.gameObject.SetActive(false);
                if (floors[13].floorSprite.gameObject.activeInHierarchy)
                    floors[13].floorSprite.gameObject.SetActive(false);
            }

            ////// TopLeft
            int topLeftIndex = floorIndexes[0];
            // Example: if slots 0, 1, 4 and 5 all hold 3, top left shows the merged mesh with
            // sprite 3 and hides those four tiles. The other quadrants keep their tiles unless
            // they match as well.
            bool topLeft = floorIndexes[0] == topLeftIndex && floorIndexes[1] == topLeftIndex && 
                floorIndexes[4] == topLeftIndex && floorIndexes[5] == topLeftIndex;
            if (topLeft)
            {
                mergedMeshTopLeft.gameObject.SetActive(true);
                mergedMeshTopLeft.material.mainTexture = Utils.TextureFromSprite(Singleton<DataPlaceholder>.Instance.floorsSprite[topLeftIndex]);

                if (floors[0].floorSprite.gameObject.activeInHierarchy)
                    floors[0].floorSprite.gameObject.SetActive(false);
                if (floors[1].floorSprite.gameObject.activeInHierarchy)
                    floors[1].floorSprite.gameObject.SetActive(false);
                if (floors[4].floorSprite.gameObject.activeInHierarchy)
                    floors[4].floorSprite.gameObject.SetActive(false);
                if (floors[5].floorSprite.gameObject.activeInHierarchy)
                    floors[5].floorSprite.gameObject.SetActive(false);
            }
        }
    }

    public void SetObjectFromSerializer(PlaceableTerminalSerializable plfs)
    {
        SetObjectFromSerializer((PlaceableStructureSerializable)plfs);

        // In early saves this may not have a value - this adds backwards compatability
        if(plfs.floorIndexes.Length == 0)
        {
            plfs.floorIndexes = new int[16];
        }

        // The array should hold 16 entries, one per tile, because ChangeToPlaced reads every slot.
        this.floorIndexes = plfs.floorIndexes;
    }
}

[System.Serializable]
public class PlaceableTerminalSerializable : PlaceableStructureSerializable
{
    public int[] floorIndexes;

    public PlaceableTerminalSerializable() { }

    public void SetObjectForSerializer(PlaceableTerminal plt)
    {
        SetObjectForSerializer((PlaceableStructure)plt);
        // The terminal's own array is stored as it is, without a copy.
        this.floorIndexes = plt.floorIndexes;
    }
}

/// <summary>
/// Holds one floor tile: its renderer, its grid slot in floorIndex, the world position used to find
/// it, and index, which ChangeToPlaced also sets to the slot.
/// </summary>
class Floor
{
    public SpriteRenderer floorSprite;
    public int floorIndex;
    public Vector3 position;
    public int index;

    public Floor(SpriteRenderer sprite, int floorIndex, Vector3 position, int index)
    {
        this.floorSprite = sprite;
        this.floorIndex = floorIndex;
        this.position = position;
        this.index = index;
    }
}
