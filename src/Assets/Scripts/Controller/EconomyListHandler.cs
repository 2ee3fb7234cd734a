/*
 * Styles a list's rows once at Start: children whose names start with "Total" get the header
 * height and text size, and all others get the element height and size. Every Text under each row
 * is made bold and colored by its name, with texts named "Source..." using postTextColor and the
 * rest using feeTextColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class EconomyListHandler : MonoBehaviour
{
    public Color feeTextColor;

    public Color postTextColor;

    public Color headerColor;

    public Color headerTextColor;

    private int headerTextSize = 14;

    private int elementTextSize = 12;

    private float headerHeight = 20f;

    private float elementHeigt = 18f;

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        { 
            // Each child needs a LayoutElement, or the minHeight writes below throw.
            LayoutElement layoutElement = transform.GetChild(i).GetComponent<LayoutElement>();

            // The 14 set here is overwritten in both branches below.
            int textSize = 14;

            if (transform.GetChild(i).name.StartsWith("Total"))
            {
                layoutElement.minHeight = headerHeight;

                textSize = headerTextSize;
            }
            else
            {
                layoutElement.minHeight = elementHeigt;

                textSize = elementTextSize;
            }

            Text[] texts = transform.GetChild(i).GetComponentsInChildren<Text>();

            for (int j = 0; j < texts.Length; j++)
            {
                if (texts[j].name.StartsWith("Source"))
                {
                    texts[j].color = postTextColor;
                }
                else
                {
                    texts[j].color = feeTextColor;
                }

                texts[j].fontStyle = FontStyle.Bold;
                texts[j].fontSize = textSize;
            }
        }       
    }
}
