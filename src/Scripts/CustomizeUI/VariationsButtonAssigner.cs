/*
 * Turns a button into one variation choice. SetVariationsButton sets its label, sprite and stored
 * index and puts in a single click listener. A click writes that index to VariationsHandler's
 * static current index, asks BuildingController to spawn the handler's current object, and hides
 * the description panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class VariationsButtonAssigner : MonoBehaviour {

    Button button;

    public Image objectImage;

    public RectTransform rectTrans;

    private BuildButtonTextManager buildButtonTextManager;

    private int variationArrayIndex;

    private void Awake()
    {
        button = GetComponent<Button>();

        buildButtonTextManager = GetComponent<BuildButtonTextManager>();

        objectImage = GetComponent<Image>();

        rectTrans = GetComponent<RectTransform>();
    }

    public void SetVariationsButton(Sprite variationsSprite, int spriteArrayIndex, string text)
    {
        buildButtonTextManager.SetText(text);

        // Removing old listeners first stops a reused button from firing once for every earlier
        // setup.
        button.onClick.RemoveAllListeners();

        rectTrans.transform.localScale = Vector3.one;
        
        objectImage.sprite = variationsSprite;

        variationArrayIndex = spriteArrayIndex;

        button.onClick.AddListener(delegate { ClickOnVariations(); });
    }

    private void ClickOnVariations()
    {
        VariationsHandler.currentVariationArrayIndex = this.variationArrayIndex;

        Singleton<BuildingController>.Instance.SpawnByType(Singleton<VariationsHandler>.Instance.currentVariationObject);

        ObjectDescriptionPanelUI.Instance.HidePanel();
    }
}
