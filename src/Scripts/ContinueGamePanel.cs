/*
 * Lists saved games in a scroll view and launches the chosen one as a continued game. ShowPanel
 * rebuilds the list through LoadHandler.GenerateLoads, which receives SetSelected as the callback
 * that fills selectedSave. The load button reads that field, and an empty string means nothing is
 * picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueGamePanel : MonoBehaviour
{
	public static ContinueGamePanel Instance;
	private Button closeButton;
	private Button loadButton;
	private Transform content;
	public GameObject loadContainer;

	[HideInInspector]
	public string selectedSave = string.Empty;

	void Awake()
	{
		Instance = this;

		// Child lookups use exact hierarchy names, so renaming these objects in the scene breaks
		// Awake.
		content = transform.Find("Scroll View").Find("Viewport").Find("Content");
		closeButton = transform.Find("CancelButton").GetComponent<Button>();
		loadButton = transform.Find("LoadButton").GetComponent<Button>();

		closeButton.onClick.AddListener(delegate {
			HidePanel();
		});
		loadButton.onClick.AddListener(delegate {
			InitiateLoadGame();
		});
	}
	private void SetSelected(string selectedSave)
	{
		this.selectedSave = selectedSave;
	}
	private void ResetContainers()
	{
		foreach (Transform child in content)
			Destroy(child.gameObject);
	}
	public void ShowPanel()
	{
		// Clearing first means a selection from an earlier opening cannot be loaded after the list
		// is rebuilt.
		selectedSave = string.Empty;
		gameObject.SetActive(true);
		ResetContainers();
		LoadHandler.GenerateLoads(content, loadContainer, MainMenuWorldLoadHandler.Instance.userSavedDataSearchPath, SetSelected);
	}
	public void HidePanel()
	{
		HidePanelOnlyPanel();
		// Unlike HidePanelOnlyPanel, this also hides the parent container.
		transform.parent.gameObject.SetActive(false);
	}
	public void HidePanelOnlyPanel()
	{
		gameObject.SetActive(false);
	}
	private void InitiateLoadGame()
	{
		if (!selectedSave.Equals(string.Empty))
		{
			MainMenuWorldController.Instance.LaunchAirport(Enums.GameLoadSetting.ContinueGame, selectedSave);
			HidePanel();
		}
		else
		{
			DialogPanel.Instance.ShowMessagePanel("You need to select a save to load first!");
		}
	}
}
