/*
 * Shows one save entry in a list. SetText stores the path, shows its file name and last-save text,
 * and keeps the selection callback. SetAsSelected later passes that file name to the callback and
 * to whichever panel singletons exist. SetText repeats the child lookups from Awake when they are
 * still null, so it works even if called before Awake. SetText must run before SetAsSelected,
 * because setSelected is unset until then.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class LoadContainerUI : MonoBehaviour 
{
    private string loadPath = string.Empty;

    private Text mainText;

    private Text lastSave;

    private Image image;

    private bool mainMenu;

    private Action<string> setSelected;

    private void Awake()
    {
        mainText    = transform.Find("Text").GetComponent<Text>();
        lastSave    = transform.Find("LastSave").GetComponent<Text>();
        image       = GetComponent<Image>();
    }

    public void SetText(string loadPath, string lastSave, Action<string> setSelected)
    {
        this.loadPath = loadPath;
        string fileName = Path.GetFileName(loadPath);

        // Covers SetText running before Awake has cached the child Text.
        if (mainText == null)
        {
            mainText = transform.Find("Text").GetComponent<Text>();
        }
        mainText.text = fileName;

        if (this.lastSave == null)
        {
            this.lastSave = transform.Find("LastSave").GetComponent<Text>();
        }
        this.lastSave.text = lastSave;

        this.setSelected = setSelected;
    }

    public void SetAsSelected()
    {
        // Only the file name, not the full path, goes to the callback and to the panels.
        setSelected(Path.GetFileName(loadPath));

        if (mainMenu)
        {
            if (ContinueGamePanel.Instance != null)
            {
                ContinueGamePanel.Instance.selectedSave = Path.GetFileName(loadPath);
            }

            if (DeleteGamePanel.Instance != null)
            {
                DeleteGamePanel.Instance.selectedSave = Path.GetFileName(loadPath);
            }
        }
        else
        {
            if (SaveLoadPanelUI.Instance != null)
            {
                SaveLoadPanelUI.Instance.SetSavePath(Path.GetFileName(loadPath));
                SaveLoadPanelUI.Instance.SetSaveInputField(Path.GetFileName(loadPath));
            }
        }
    }
}
