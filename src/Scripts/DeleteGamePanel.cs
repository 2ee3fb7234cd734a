/*
 * Lists saved games and deletes the selected save folder after a confirmation. ShowPanel rebuilds
 * the entries with SetSelected as the selection callback. The delete button asks DialogPanel for
 * confirmation, and Delete removes the folder's files and then the folder before rebuilding the
 * list.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DeleteGamePanel : MonoBehaviour
{
	public static DeleteGamePanel Instance;
	private Button closeButton;
	private Button deleteButton;
	private Transform content;
	public GameObject loadContainer;
	
	[HideInInspector]
	public string selectedSave = string.Empty;

	void Awake()
	{
		Instance = this;
	
		content = transform.Find("Scroll View").Find("Viewport").Find("Content");
		closeButton = transform.Find("CancelButton").GetComponent<Button>();
		deleteButton = transform.Find("DeleteButton").GetComponent<Button>();

		closeButton.onClick.AddListener(delegate {
			HidePanel();
		});
		deleteButton.onClick.AddListener(delegate {
			DeleteGame();
		});

		// Ending Awake this way hides both this panel and its parent, so the menu starts with them
		// closed.
		HidePanel();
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
		selectedSave = string.Empty;
		gameObject.SetActive(true);
		ResetContainers();
		LoadHandler.GenerateLoads(content, loadContainer, MainMenuWorldLoadHandler.Instance.userSavedDataSearchPath, SetSelected);
	}
	public void HidePanel()
	{
		gameObject.SetActive(false);
		transform.parent.gameObject.SetActive(false);
	}
	public void HidePanelOnlyPanel()
	{
		gameObject.SetActive(false);
	}
	private void DeleteGame()
	{
		if (!selectedSave.Equals(string.Empty))
		{
			// Delete is passed as the answer callback; a false answer leaves everything as it is.
			DialogPanel.Instance.ShowQuestionPanel(Delete, "Are you sure you want to delete this game?", true);
		}
		else
		{
			DialogPanel.Instance.ShowMessagePanel("Select a save first");
		}
	}
	private void Delete(bool value)
	{
		if (value == true)
		{
			// The save path is built by plain concatenation, so userSavedDataSearchPath must
			// already end with a separator.
			string[] filePaths = Directory.GetFiles(MainMenuWorldLoadHandler.Instance.userSavedDataSearchPath + selectedSave);

			for (int i = 0; i < filePaths.Length; i++)
			{
				// Files are removed first because the non-recursive Directory.Delete only removes
				// an empty directory.
				File.Delete(filePaths[i]);
			}
			Directory.Delete(MainMenuWorldLoadHandler.Instance.userSavedDataSearchPath + selectedSave);
			// Reopening rebuilds the list without the deleted save and clears selectedSave.
			ShowPanel();
		}
	}
}
