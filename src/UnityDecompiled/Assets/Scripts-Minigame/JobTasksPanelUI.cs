/*
 * Shows the open job tasks from JobTaskController as one prefab row per task under the JobTaskList
 * transform, filtered by the selected employee or vehicle tab, a task-type dropdown and a status
 * dropdown. InitializePanel must run first, because it caches every transform, button and dropdown
 * that the other methods use. GenerateContainers compares the rows with the controller's current
 * list: it destroys rows whose task is gone or fails a filter, updates rows that already exist and
 * creates missing rows in alternating colours. The sort methods turn the selected dropdown index
 * back into an enum value, store it in the search-category fields, switch rows on or off and then
 * call GenerateContainers again so those fields take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JobTasksPanelUI : MonoBehaviour
{
	[Header ("--- Job Task Panel UI ---")]
	public bool isDisplayed;
	/// <summary>
	/// Lets LoadPanel open the employee tab on its first call only.
	/// </summary>
	private bool initialLoadPerformed;
	private Enums.JobTaskType currentlySelectedJobTaskType;
	/// <summary>
	/// Unspecified in any of these three filters means no filtering; the sort methods set them and
	/// GenerateContainers reads them.
	/// </summary>
	private Enums.EmployeeJobTaskType searchCategoryEmployee;
	private Enums.VehicleJobTaskType searchCategoryVehicle;
	private Enums.JobTaskStatusType searchCategoryStatusType;
	public GameObject jobTaskContainerPrefab;		// Prefab
	public Color jobTaskContainerLightColor;
	public Color jobTaskContainerDarkColor;
	private Transform jobTaskList;
	/// <summary>
	/// Copied from the list's parent Image so that the selected header button can take the same
	/// colour as the list.
	/// </summary>
	private Color jobTaskListBackgroundColor;

	private Transform headerButtonsTransform;
	private Dropdown sortByJobTaskTypeDropdown;
	private Text sortByJobTaskTypeDropdownLabel;
	private Dropdown sortByJobTaskStatusDropdown;
	private Text sortByJobTaskStatusDropdownLabel;
	private Button displayEmployeeJobTasksButton;
	private Button displayVehicleJobTasksButton;

	/// <summary>
	/// Filled again from JobTaskController at the start of each GenerateContainers call, and null
	/// until the first call.
	/// </summary>
	private List<JobTaskModel> allJobTaskReferenceList;
	private JobTaskContainerUI tempJobTaskContainerUI;

	// Button highlight panel
	private Button currentlyClickedButton;
	private Button previouslyClickedButton;
	private ColorBlock currentlyClickedButtonOriginalColorBlock;
	private ColorBlock tempColorBlock;

	/// <summary>
	/// Color.clear means no row has been coloured yet. It is reset only in InitializePanel, so the
	/// light/dark sequence carries on between calls.
	/// </summary>
	private Color previousContainerColor;


	#region Initialization, load and update methods
	public void InitializePanel ()
	{
		// Transform caching
		jobTaskList = transform.Find("JobTasksDisplay").Find("JobTaskList").transform;
		jobTaskListBackgroundColor = jobTaskList.parent.GetComponent<Image>().color;

		headerButtonsTransform = transform.Find("HeaderButtons").transform;
		displayEmployeeJobTasksButton = headerButtonsTransform.Find("DisplayEmployeeJobTasksButton").GetComponent<Button>();
		displayVehicleJobTasksButton = headerButtonsTransform.Find("DisplayVehicleJobTasksButton").GetComponent<Button>();
		sortByJobTaskTypeDropdown = headerButtonsTransform.Find("SortByJobTaskTypeDropdown").GetComponent<Dropdown>();
		sortByJobTaskTypeDropdownLabel = sortByJobTaskTypeDropdown.transform.Find("Label").GetComponent<Text>();
		sortByJobTaskStatusDropdown = headerButtonsTransform.Find("SortByJobTaskStatusDropdown").GetComponent<Dropdown>();
		sortByJobTaskStatusDropdownLabel = sortByJobTaskStatusDropdown.transform.Find("Label").GetComponent<Text>();

		// Button event listeners
		displayEmployeeJobTasksButton.onClick.AddListener(() => DisplayEmployeeJobTasks());
		displayVehicleJobTasksButton.onClick.AddListener(() => DisplayVehicleJobTasks());

		// The listeners ignore the new index because the sort methods read the dropdown's value
		// themselves.
		sortByJobTaskTypeDropdown.onValueChanged.AddListener((int a) => SortJobTaskByType());
		sortByJobTaskStatusDropdown.onValueChanged.AddListener((int a) => SortJobTaskByStatus());

		previousContainerColor = Color.clear;

		// Destroy existing containers
		DestroyContainers();

		// Initialize Status sort dropdown
		sortByJobTaskStatusDropdown.ClearOptions();
		List<string> sortByJobTaskStatusList = new List<string>();
		// Options are added in Enum.GetValues order, so option index i matches GetValues index i,
		// which SortJobTaskByStatus depends on.
		List<Enums.JobTaskStatusType> allJobTaskStatusTypes = Enum.GetValues(typeof(Enums.JobTaskStatusType)).Cast<Enums.JobTaskStatusType>().ToList();
		for(int i = 0; i < allJobTaskStatusTypes.Count; i++)
		{
			sortByJobTaskStatusList.Add(Utils.ConvertEnumStringToReadableString(allJobTaskStatusTypes[i].ToString()));
		}
		sortByJobTaskStatusDropdown.AddOptions(sortByJobTaskStatusList);
	}

	public void LoadPanel ()
	{
		if(!initialLoadPerformed)
		{
			DisplayEmployeeJobTasks();	// Default task type at start is employee
			initialLoadPerformed = true;
		}
		else
		{
			// Later loads keep the current tab and filters and only refresh the existing rows.
			GenerateContainers();
			ManagementPanelController.Instance.SetScrollRect (jobTaskList.GetComponent<RectTransform> ());
		}
	}

	public void UpdatePanel ()
	{
		// Each sort method also ends with GenerateContainers, so one update compares the rows
		// three times, once after each filter is read again.
		GenerateContainers();
		SortJobTaskByType();
		SortJobTaskByStatus();
	}
	#endregion

	#region Button methods
	/// <summary>
	/// Gets and displays all employee job tasks from JobTaskController
	/// </summary>
	public void DisplayEmployeeJobTasks ()
	{
		// Set before GenerateContainers, which drops rows whose task type differs from this value.
		currentlySelectedJobTaskType = Enums.JobTaskType.Employee;
		HighlightButton(displayEmployeeJobTasksButton);
		// Clears every row first so that rows from the other tab don't stay in the list.
		DestroyContainers();
		GenerateContainers();
		ManagementPanelController.Instance.SetScrollRect (jobTaskList.GetComponent<RectTransform> ());

		// Initialize Job Task type sort dropdown
		sortByJobTaskTypeDropdown.ClearOptions();
		List<string> sortByJobTaskTypeList = new List<string>();
		List<Enums.EmployeeJobTaskType> allEmployeeJobTaskTypes = Enum.GetValues(typeof(Enums.EmployeeJobTaskType)).Cast<Enums.EmployeeJobTaskType>().ToList();
		for(int i = 0; i < allEmployeeJobTaskTypes.Count; i++)
		{
			sortByJobTaskTypeList.Add(Utils.ConvertEnumStringToReadableString(allEmployeeJobTaskTypes[i].ToString()));
		}
		sortByJobTaskTypeDropdown.AddOptions(sortByJobTaskTypeList);
	}

	/// <summary>
	/// Gets and displays all vehicle job tasks from JobTaskController
	/// </summary>
	public void DisplayVehicleJobTasks ()
	{
		currentlySelectedJobTaskType = Enums.JobTaskType.Vehicle;
		HighlightButton(displayVehicleJobTasksButton);
		DestroyContainers();
		GenerateContainers();
		ManagementPanelController.Instance.SetScrollRect (jobTaskList.GetComponent<RectTransform> ());

		// Initialize Job Task type sort dropdown
		sortByJobTaskTypeDropdown.ClearOptions();
		List<string> sortByJobTaskTypeList = new List<string>();
		List<Enums.VehicleJobTaskType> allVehicleJobTaskTypes = Enum.GetValues(typeof(Enums.VehicleJobTaskType)).Cast<Enums.VehicleJobTaskType>().ToList();
		for(int i = 0; i < allVehicleJobTaskTypes.Count; i++)
		{
			sortByJobTaskTypeList.Add(Utils.ConvertEnumStringToReadableString(allVehicleJobTaskTypes[i].ToString()));
		}
		sortByJobTaskTypeDropdown.AddOptions(sortByJobTaskTypeList);
		// Reads the new option list so searchCategoryVehicle matches the option now selected.
		SortJobTaskByType();
	}
	#endregion

	#region Utility methods
	private void HighlightButton (Button button)
	{
		// The restore below uses the colour block just copied from the newly clicked button, not
		// one saved from the previous button. Clicking the same button twice copies the already
		// changed block, so it stays highlighted.
		previouslyClickedButton = currentlyClickedButton;
		currentlyClickedButton = button;
		currentlyClickedButtonOriginalColorBlock = button.colors;
		ColorBlock modifiedColorBlock = currentlyClickedButton.colors;
		modifiedColorBlock.normalColor = jobTaskListBackgroundColor;
		modifiedColorBlock.highlightedColor = jobTaskListBackgroundColor;
		modifiedColorBlock.pressedColor = jobTaskListBackgroundColor;
		currentlyClickedButton.colors = modifiedColorBlock;
		// Picks a text colour readable against the new background.
		currentlyClickedButton.GetComponentInChildren<Text>().color = Utils.GetReadableTextColorByComponentBackgroundColor(modifiedColorBlock.normalColor);
		if(previouslyClickedButton != null)
		{
			previouslyClickedButton.colors = currentlyClickedButtonOriginalColorBlock;
			previouslyClickedButton.GetComponentInChildren<Text>().color = Utils.GetReadableTextColorByComponentBackgroundColor(previouslyClickedButton.colors.normalColor);
		}
	}

	/// <summary>
	/// Checks run in this order: null, completed, status filter, tab type, cleaning subtypes, type
	/// filter; a row is created or updated only for a task that passes all of them.
	/// </summary>
	public void GenerateContainers ()
	{
		// Also loads allJobTaskReferenceList, so it has to run before the loop.
		DestroyContainersByMissingJobTask();

		// Iterate through entire job task list
		for(int i = 0; i < allJobTaskReferenceList.Count; i++)
		{
			// Continue onto next iteration if pointed-to job task is null
			if(allJobTaskReferenceList[i] == null)
				continue;

			// Continue onto next iteration if pointed-to job task IsCompleted is true
			if(allJobTaskReferenceList[i].isCompleted)
				continue;

			// Remove containers that do not match with status filter
			if(searchCategoryStatusType != Enums.JobTaskStatusType.Unspecified && allJobTaskReferenceList[i].statusType != searchCategoryStatusType)
			{
				// A task that fails a filter has its row destroyed rather than hidden.
				GameObject tempContainer = GetJobTaskContainerByJobTaskModel(allJobTaskReferenceList[i]);
				if(tempContainer != null)
					Destroy(tempContainer);
				continue;
			}

			// Remove containers that do not match with currently selected job task type
			if(allJobTaskReferenceList[i].jobTaskType != currentlySelectedJobTaskType)
			{
				GameObject tempContainer = GetJobTaskContainerByJobTaskModel(allJobTaskReferenceList[i]);
				if(tempContainer != null)
					Destroy(tempContainer);
				continue;
			}

			// Skip Floor and Object cleaning job task models
			if(allJobTaskReferenceList[i] is JobTaskModelEmployee)
			{
				// Floor and object cleaning tasks never get a row, but unlike filtered tasks an
				// existing row for them is left alone.
				if((allJobTaskReferenceList[i] as JobTaskModelEmployee).employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning ||
					(allJobTaskReferenceList[i] as JobTaskModelEmployee).employeeJobTaskType == Enums.EmployeeJobTaskType.ObjectCleaning)
				{
					continue;
				}

				// Remove containers that do not math with employee search category
				if(searchCategoryEmployee != Enums.EmployeeJobTaskType.Unspecified && searchCategoryEmployee != (allJobTaskReferenceList[i] as JobTaskModelEmployee).employeeJobTaskType)
				{
					GameObject tempContainer = GetJobTaskContainerByJobTaskModel(allJobTaskReferenceList[i]);
					if(tempContainer != null)
						Destroy(tempContainer);
					continue;
				}
			}

			// Remove containers that do not math with vehicle search category
			else if(allJobTaskReferenceList[i] is JobTaskModelVehicle)
			{
				if(searchCategoryVehicle != Enums.VehicleJobTaskType.Unspecified && searchCategoryVehicle != (allJobTaskReferenceList[i] as JobTaskModelVehicle).vehicleJobTaskType)
				{
					GameObject tempContainer = GetJobTaskContainerByJobTaskModel(allJobTaskReferenceList[i]);
					if(tempContainer != null)
						Destroy(tempContainer);
					continue;
				}
			}


			// Rows are matched to tasks by referenceID, not by object reference.
			GameObject generatedContainer = GetJobTaskContainerByJobTaskModel(allJobTaskReferenceList[i]);

			if(generatedContainer == null)
			{
				// Generate container if it the container does not exist
				generatedContainer = Instantiate(jobTaskContainerPrefab, jobTaskList);
				tempJobTaskContainerUI = generatedContainer.GetComponent<JobTaskContainerUI>();
				tempJobTaskContainerUI.InitializeContainer();
				// Sets the scale back to one after the new row is attached under the list.
				tempJobTaskContainerUI.rectTransform.localScale = Vector3.one;
				tempJobTaskContainerUI.SetContainerValues(allJobTaskReferenceList[i]);			

				// Alternate container color between light and dark
				if(previousContainerColor == Color.clear)
				{
					tempJobTaskContainerUI.containerBackground.color = jobTaskContainerLightColor;
					previousContainerColor = jobTaskContainerLightColor;
				}
				else if(previousContainerColor == jobTaskContainerLightColor)
				{
					tempJobTaskContainerUI.containerBackground.color = jobTaskContainerDarkColor;
					previousContainerColor = jobTaskContainerDarkColor;
				}
				else
				{
					tempJobTaskContainerUI.containerBackground.color = jobTaskContainerLightColor;
					previousContainerColor = jobTaskContainerLightColor;
				}
			}
			else
			{
				// Job task container already exists
				generatedContainer.GetComponent<JobTaskContainerUI>().UpdateContainerValues();
			}


		}
	}

	// Gets JobTaskContainer gameobject by provided JobTaskModel
	private GameObject GetJobTaskContainerByJobTaskModel (JobTaskModel inputJobTask)
	{
		// Linear search that returns the first match or null. Rows destroyed earlier this frame
		// without being detached are still children and can match here.
		for(int i = 0; i < jobTaskList.childCount; i++)
		{			
			// Every child is expected to carry a JobTaskContainerUI with a non-null
			// currentJobTask.
			if(jobTaskList.GetChild(i).GetComponent<JobTaskContainerUI>().currentJobTask.referenceID.Equals(inputJobTask.referenceID))
			{
				return jobTaskList.GetChild(i).gameObject;
			}
		}
		return null;
	}
		
	// Destroys job task container if job task in JobTaskUI does not exist in JobTaskController
	private void DestroyContainersByMissingJobTask ()
	{		
		allJobTaskReferenceList = Singleton<JobTaskController>.Instance.GetJobTaskList();
		for(int i = 0; i < jobTaskList.childCount; i++)
		{
			// Contains uses the model's Equals against the controller's list. Rows destroyed here
			// stay attached until Unity finishes the deferred Destroy.
			if(!allJobTaskReferenceList.Contains(jobTaskList.GetChild(i).GetComponent<JobTaskContainerUI>().currentJobTask))
				Destroy(jobTaskList.GetChild(i).gameObject);
		}
	}

	// Destroy all job task containers
	private void DestroyContainers ()
	{
		// Runs backwards because SetParent(null) removes the child at once and shifts the later
		// indices down.
		for(int i = jobTaskList.childCount - 1; i >= 0; i--)
		{
			Transform child = jobTaskList.GetChild(i);
			// Detaching makes childCount drop at once, even though Destroy waits until the end of
			// the frame, so a following GenerateContainers finds no rows and builds them again.
			child.SetParent(null);
			Destroy(child.gameObject);
		}
	}
		
	/// <summary>
	/// Shows all job task containers that match the search category, otherwise it hides all non-search category containers
	/// </summary>
	public void SortJobTaskByType ()
	{
		string categoryDropdownValue = sortByJobTaskTypeDropdown.options[sortByJobTaskTypeDropdown.value].text.ToLower();
		// The label always shows the first five characters in capitals plus "...", so an option
		// "Abcdefgh" reads "FILTER BY: ABCDE...".
		sortByJobTaskTypeDropdownLabel.text = "FILTER BY: " + Utils.SafeSubstring(categoryDropdownValue.ToUpper(), 0, 5) + "...";

		// Both are reset so the filter of the tab not in view can't still remove rows.
		searchCategoryEmployee = Enums.EmployeeJobTaskType.Unspecified;
		searchCategoryVehicle = Enums.VehicleJobTaskType.Unspecified;

		switch(currentlySelectedJobTaskType)
		{
		case Enums.JobTaskType.Employee:
			// Turns the dropdown index back into an enum value by position, using the same
			// GetValues order the options were built from.
			searchCategoryEmployee = (Enums.EmployeeJobTaskType)Enum.GetValues(typeof(Enums.EmployeeJobTaskType)).GetValue(sortByJobTaskTypeDropdown.value);
			if(searchCategoryEmployee == Enums.EmployeeJobTaskType.Unspecified)
			{
				for(int i = 0; i < jobTaskList.childCount; i++)
				{
					jobTaskList.GetChild(i).gameObject.SetActive(true);
				}
			}
			else
			{
				for(int i = 0; i < jobTaskList.childCount; i++)
				{
					// This cast expects every row in the list to hold an employee task.
					Enums.EmployeeJobTaskType tempEmployeeJobTaskType = (jobTaskList.GetChild(i).GetComponent<JobTaskContainerUI>().currentJobTask as JobTaskModelEmployee).employeeJobTaskType;
					if(tempEmployeeJobTaskType == searchCategoryEmployee)
					{
						jobTaskList.GetChild(i).gameObject.SetActive(true);
					}
					else
					{
						jobTaskList.GetChild(i).gameObject.SetActive(false);
					}
				}
			}
			break;

		case Enums.JobTaskType.Vehicle:
			searchCategoryVehicle = (Enums.VehicleJobTaskType)Enum.GetValues(typeof(Enums.VehicleJobTaskType)).GetValue(sortByJobTaskTypeDropdown.value);
			if(searchCategoryVehicle == Enums.VehicleJobTaskType.Unspecified)
			{
				for(int i = 0; i < jobTaskList.childCount; i++)
				{
					jobTaskList.GetChild(i).gameObject.SetActive(true);
				}
			}
			else
			{
				for(int i = 0; i < jobTaskList.childCount; i++)
				{
					Enums.VehicleJobTaskType tempVehicleJobTaskType = (jobTaskList.GetChild(i).GetComponent<JobTaskContainerUI>().currentJobTask as JobTaskModelVehicle).vehicleJobTaskType;
					if(tempVehicleJobTaskType == searchCategoryVehicle)
					{
						jobTaskList.GetChild(i).gameObject.SetActive(true);
					}
					else
					{
						jobTaskList.GetChild(i).gameObject.SetActive(false);
					}
				}
			}
			break;
		}


		// Makes GenerateContainers destroy rows that don't match the new type and create rows that
		// now do.
		GenerateContainers();
	}

	/// <summary>
	/// Shows all job task containers that match the search category, otherwise it hides all non-search category containers
	/// </summary>
	public void SortJobTaskByStatus ()
	{
		string categoryDropdownValue = sortByJobTaskStatusDropdown.options[sortByJobTaskStatusDropdown.value].text.ToLower();
		// Unlike the type label, "..." is added only when the text is longer than five characters:
		// "Abcdefgh" gives "ABCDE...", while "Abcd" stays "ABCD".
		if(categoryDropdownValue.Length > 5)
		{
			sortByJobTaskStatusDropdownLabel.text = "FILTER BY: " + Utils.SafeSubstring(categoryDropdownValue.ToUpper(), 0, 5) + "...";
		}
		else
		{
			sortByJobTaskStatusDropdownLabel.text = "FILTER BY: " + categoryDropdownValue.ToUpper();
		}

		// Mapped by position in the same way as the option list built in InitializePanel.
		searchCategoryStatusType = (Enums.JobTaskStatusType)Enum.GetValues(typeof(Enums.JobTaskStatusType)).GetValue(sortByJobTaskStatusDropdown.value);

		if(searchCategoryStatusType == Enums.JobTaskStatusType.Unspecified)
		{
			for(int i = 0; i < jobTaskList.childCount; i++)
			{
				jobTaskList.GetChild(i).gameObject.SetActive(true);
			}
		}
		else
		{
			// Visibility here depends only on status, so it overrides whatever the type filter set
			// for each row.
			for(int i = 0; i < jobTaskList.childCount; i++)
			{
				Enums.JobTaskStatusType tempJobTaskStatusType = jobTaskList.GetChild(i).GetComponent<JobTaskContainerUI>().currentJobTask.statusType;
				if(tempJobTaskStatusType == searchCategoryStatusType)
				{
					jobTaskList.GetChild(i).gameObject.SetActive(true);
				}
				else
				{
					jobTaskList.GetChild(i).gameObject.SetActive(false);
				}
			}
		}

		// Applies the new status filter by destroying or creating rows.
		GenerateContainers();
	}
	#endregion
}
