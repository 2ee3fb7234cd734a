/*
 * Stripes a list's rows with two colors, once at Start and again whenever ColorList is called.
 * Inactive rows, rows whose names start with headerPrefix and rows without an Image are skipped
 * and do not advance the count, so the stripes keep alternating across the gaps.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListColorAlternater : MonoBehaviour
{
    public Color color1;

    public Color color2;

    public string headerPrefix;

    void Start()
    {
        ColorList();
    }

    public void ColorList()
    {
        int counter = 0;

        for (int i = 0; i < transform.childCount; i++)
        {
            if (!transform.GetChild(i).gameObject.activeInHierarchy)
            {
                continue;
            }

            if (!headerPrefix.Equals(string.Empty) && transform.GetChild(i).name.StartsWith(headerPrefix))
            {
                continue;
            }
            else
            {
                Image image = transform.GetChild(i).GetComponent<Image>();

                if (image != null)
                {
                    counter++;

                    // The first counted row gets color2, the second color1, and so on.
                    if (counter % 2 == 0)
                    {
                        image.color = color1;
                    }
                    else
                    {
                        image.color = color2;
                    }
                }
            }
        }
    }
}
