using UnityEngine;
using UnityEngine.UI;

// The label of a build or variation button; an empty label is hidden
public class BuildButtonTextManager : MonoBehaviour
{
    private Text buttonText;

    private void Awake()
    {
        buttonText = GetComponentInChildren<Text>(true);
    }

    public void SetText(string text)
    {
        buttonText.text = text;
        buttonText.gameObject.SetActive(!string.IsNullOrEmpty(text));
    }
}
