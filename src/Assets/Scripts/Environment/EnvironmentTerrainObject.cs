/*
 * Turns a placed structure into a piece of scenery by rolling a random look when it is placed
 * fresh, or by restoring a saved look, and pairs it with a record that captures that look for
 * saving. Awake caches the "Sprite" and "Shadow" child renderers that both later paths write to.
 * NotifyOnPlaced randomizes height, rotation, scale, type and color, and SetObjectFromSerializer
 * rebuilds the same state from EnvironmentTerrainObjectSerializable. Both paths derive the sorting
 * layer and order from the sprite's local z, putting the shadow in the sprite's layer one order
 * below it.
 */
using UnityEngine;

public class EnvironmentTerrainObject : PlaceableStructure, IObserverOnPlaced
{
    [Space]
    [Header("--- Environment Terrain Object ---")]
    public Enums.EnvironmentTerrainObjectType terrainObjectType;
    public int terrainObjectSpriteIndex;
    /// <summary>
    /// Scale factor rolled in NotifyOnPlaced; it is not saved itself, because the serializer stores
    /// the resulting localScale instead.
    /// </summary>
    float terrainObjectSizeIndex;
    public Color originalColor;

    [HideInInspector]
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer shadowRenderer;

    private void Awake()
    {
        base.Awake();
        // Passes itself as the IObserverOnPlaced whose NotifyOnPlaced performs the placement setup
        // below.
        SubscribeToPlaced(this);
        // Both children must exist with exactly these names; Transform.Find returns null otherwise
        // and GetComponent then throws.
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        shadowRenderer = transform.Find("Shadow").GetComponent<SpriteRenderer>();
    }

    public void NotifyOnPlaced()
    {
        spriteRenderer.gameObject.SetActive(isBuilt);
        shadowRenderer.gameObject.SetActive(isBuilt);

        if (!spawnFromSerializable)
        {
            // The z offset acts as a height: it decides the sorting layer and order further down.
            spriteRenderer.transform.localPosition = new Vector3(0, 0, Utils.RandomRangeI(0, -2));
            spriteRenderer.transform.eulerAngles = new Vector3(0, 0, Utils.RandomRangeI(0, 360));
            terrainObjectSizeIndex = Utils.RandomRangeF(0.75f, 1.25f);
            spriteRenderer.transform.localScale = new Vector3(terrainObjectSizeIndex, terrainObjectSizeIndex, 1);
            shadowRenderer.transform.localScale = new Vector3(terrainObjectSizeIndex, terrainObjectSizeIndex, 1);

            // A roll below 0.75 makes a tree using sprite 0, anything else a bush using sprite 1,
            // so environmentTerrainObjectSprites needs at least two entries.
            if(Utils.RandomRangeF(0,1) < 0.75f)
            {
                terrainObjectType = Enums.EnvironmentTerrainObjectType.Tree;
                terrainObjectSpriteIndex = 0;
            }
            else
            {
                terrainObjectType = Enums.EnvironmentTerrainObjectType.Bush;
                terrainObjectSpriteIndex = 1;
            }

            // Example: a z of -2 is below -1, so both renderers go to AboveObjects, with sprite
            // order 2 and shadow order 1; a z of 0 keeps them on Walls with orders 0 and -1.
            if (spriteRenderer.transform.localPosition.z < -1)
            {
                spriteRenderer.sortingLayerName = "AboveObjects";
                shadowRenderer.sortingLayerName = "AboveObjects";
            }
            else
            {
                spriteRenderer.sortingLayerName = "Walls";
                shadowRenderer.sortingLayerName = "Walls";
            }

            spriteRenderer.sortingOrder = (int)Mathf.Abs(spriteRenderer.transform.localPosition.z);
            spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.environmentTerrainObjectSprites[terrainObjectSpriteIndex];
            shadowRenderer.sortingOrder = spriteRenderer.sortingOrder - 1;
        }

        // The color is picked on every placement, including for objects spawned from saved data.
        originalColor = Singleton<DataPlaceholder>.Instance.environmentTerrainObjectColors[Utils.RandomRangeI(0, Singleton<DataPlaceholder>.Instance.environmentTerrainObjectColors.Length - 1)];
        spriteRenderer.color = originalColor;

        // Registers with EnvironmentController each time NotifyOnPlaced runs.
        Singleton<EnvironmentController>.Instance.AddEnvironmentTerrainObjectToList(this);
    }

    public void SetObjectFromSerializer(EnvironmentTerrainObjectSerializable etos)
    {
        // Uses the saved isBuilt before the base restore runs, so visibility matches the save.
        spriteRenderer.gameObject.SetActive(etos.isBuilt);
        shadowRenderer.gameObject.SetActive(etos.isBuilt);

        base.SetObjectFromSerializer(etos);

        // The whole saved local position is restored; only its z feeds the sorting below.
        spriteRenderer.transform.localPosition = etos.terrainObjectHeight;
        spriteRenderer.transform.eulerAngles = etos.terrainObjectRotation;
        spriteRenderer.transform.localScale = etos.terrainObjectSize;
        shadowRenderer.transform.localScale = etos.terrainObjectSize;
        terrainObjectType = etos.terrainObjectType;
        terrainObjectSpriteIndex = etos.terrainObjectSpriteIndex;

        if (spriteRenderer.transform.localPosition.z < -1)
        {
            spriteRenderer.sortingLayerName = "AboveObjects";
            shadowRenderer.sortingLayerName = "AboveObjects";
        }
        else
        {
            spriteRenderer.sortingLayerName = "Walls";
            shadowRenderer.sortingLayerName = "Walls";
        }

        spriteRenderer.sortingOrder = (int)Mathf.Abs(etos.terrainObjectHeight.z);
        spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.environmentTerrainObjectSprites[terrainObjectSpriteIndex];
        shadowRenderer.sortingOrder = spriteRenderer.sortingOrder - 1;
        spriteRenderer.color = etos.color;
    }
}

/// <summary>
/// Save record for EnvironmentTerrainObject: SetObjectForSerializer fills it, and
/// EnvironmentTerrainObject.SetObjectFromSerializer reads it back.
/// </summary>
[System.Serializable]
public class EnvironmentTerrainObjectSerializable : PlaceableStructureSerializable
{
    public Vector3 terrainObjectHeight;
    public Vector3 terrainObjectRotation;
    public Vector3 terrainObjectSize;
    public Enums.EnvironmentTerrainObjectType terrainObjectType;
    public int terrainObjectSpriteIndex;
    public Color color;

    public void SetObjectForSerializer(EnvironmentTerrainObject eto)
    {
        base.SetObjectForSerializer(eto);

        // Values are read from the "Sprite" child, not the root, since that child holds the
        // randomized height, rotation and scale.
        terrainObjectHeight = eto.spriteRenderer.transform.localPosition;
        terrainObjectRotation = eto.spriteRenderer.transform.eulerAngles;
        terrainObjectSize = eto.spriteRenderer.transform.localScale;
        terrainObjectType = eto.terrainObjectType;
        terrainObjectSpriteIndex = eto.terrainObjectSpriteIndex;
        color = eto.spriteRenderer.color;
    }
}
