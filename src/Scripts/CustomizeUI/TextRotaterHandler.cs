/*
 * Each frame, turns rect to 270 degrees when parentTransform's x scale is below its y scale
 * divided by 1.5 (x 1 and y 2 turns it, since 1 < 1.33); otherwise it resets the rotation to zero.
 */
using UnityEngine;

public class TextRotaterHandler : MonoBehaviour
{
    public Transform    parentTransform;
    public RectTransform rect;

    private void Update()
    {
        if (parentTransform != null)
        {
            if (parentTransform.localScale.x < parentTransform.localScale.y / 1.5f)
            {
                rect.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
            }
            else
            {
                rect.rotation = Quaternion.Euler(Vector3.zero);
            }
        }
    }
}
