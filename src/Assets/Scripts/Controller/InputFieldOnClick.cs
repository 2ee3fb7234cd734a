/*
 * On click, passes the input field's current text to SaveLoadPanelUI as the save path.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldOnClick : MonoBehaviour, IPointerClickHandler
{
    private InputField inputField;

    void Awake()
    {
        inputField = GetComponent<InputField>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SaveLoadPanelUI.Instance.SetSavePath(inputField.text);
    }
}
