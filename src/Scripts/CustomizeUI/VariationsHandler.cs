/*
 * Fills a grid of pooled variation buttons for one placeable object. Awake creates 20 inactive
 * copies of the container under gridTransform. SetVariations clears them, then activates the
 * button whose child position matches each variation's index, and reports the number of buttons
 * shown to the description panel. ClearVariations hides every child and resets the static current
 * index to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class VariationsHandler : Singleton<VariationsHandler> 
{
    public GameObject   objectVariationContainer;

    public Transform    gridTransform;

    public PlaceableObject currentVariationObject;

    public static int     currentVariationArrayIndex;

    private int         variationsCounter = 0;

    private void Awake()
    {
        base.Awake();

        for (int i = 0; i < 20; i++)
        {
            GameObject obj = Instantiate(objectVariationContainer);
            obj.transform.SetParent(gridTransform);
            obj.SetActive(false);
        }
    }

    public void SetVariations(IVariation ploDesc)
    {
        ClearVariations();

        // currentVariationObject becomes null if ploDesc is not a PlaceableObject.
        currentVariationObject = ploDesc as PlaceableObject;

        this.variationsCounter = 0;

        Variation[] variations = ploDesc.Variations;
        foreach (Variation variation in variations)
        {
            SetVariation(variation);
        }

        ObjectDescriptionPanelUI.Instance.SetLength(variationsCounter);
    }

    private void SetVariation(Variation variation)
    {
        // The child is picked by variation.index, not by position in the array, so each index must
        // be below the grid's child count. Two variations with the same index reuse one button but
        // are counted twice.
        VariationsButtonAssigner button = gridTransform.GetChild(variation.index).GetComponent<VariationsButtonAssigner>();
        button.SetVariationsButton(variation.sprite, variation.index, variation.text);
        
        Utils.AttemptEnableDisableGameObject(button.gameObject, true);

        variationsCounter++;
    }

    public void ClearVariations()
    {
        VariationsHandler.currentVariationArrayIndex = 0;

        variationsCounter = 0;

        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Utils.AttemptEnableDisableGameObject(gridTransform.GetChild(i).gameObject, false);
        }

        ObjectDescriptionPanelUI.Instance.SetLength(variationsCounter);
    }
}

[System.Serializable]
public struct Variation
{
    public int      index;

    public Sprite   sprite;

    public string   text;

    /// <summary>
    /// This constructor leaves text empty, so the button label is set to an empty string.
    /// </summary>
    public Variation(int index, Sprite sprite)
    {
        this.index  = index;
        this.sprite = sprite;
        this.text   = string.Empty;
    }

    public Variation(int index, Sprite sprite, string text)
    {
        this.index = index;
        this.sprite = sprite;
        this.text = text;
    }
}
