/*
 * At start, sets the material's texture tiling to this object's rounded X and Y scale divided by
 * roundValue, so the texture repeats in step with the object's size.
 */
using UnityEngine;
public class TileHandler : MonoBehaviour
{
    public Material material;
    public float roundValue;

    void Start()
    {
        if (material != null)
        {
            material.mainTextureScale = new Vector2(Utils.RoundToNearestGivenNumber(transform.localScale.x, 1) / roundValue,
                Utils.RoundToNearestGivenNumber(transform.localScale.y, 1) / roundValue);
        }
    }
}
