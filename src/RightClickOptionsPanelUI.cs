/*
 * Context menu for a placed object. It shows the object's first option as a non-clickable header
 * and instantiates one clickable container for each remaining option. Each container also receives
 * ReloadOptions, which rebuilds the list from the object's current options. Showing, hiding and
 * positioning next to referenceTransform come from GenericObjectPanelUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RightClickOptionsPanelUI : GenericObjectPanelUI
{
	RightClickOptionContainerUI currentSelectedOption;
	Transform optionsListTransform;

	public GameObject rightClickOptionContainerPrefab;

	PlaceableObject currentPlaceableObject;

	GameObject tempRightClickOptionContainer;
	RightClickOptionContainerUI tempRightClickOptionContainerUI;

	void Awake()
	{
		// Base setup runs before this panel looks up its CurrentSelectedOption and OptionsList
		// children.
		base.Awake();
		currentSelectedOption 			= transform.Find("CurrentSelectedOption").GetComponent<RightClickOptionContainerUI>();
		currentSelectedOption.InitializeContainer();
		optionsListTransform			= transform.Find("OptionsList").transform;

		DestroyContiners();
	}
	
	public void LoadPanel(PlaceableObject placeableObject)
	{
		currentPlaceableObject = placeableObject;
		DestroyContiners();
		LoadOptions(placeableObject.GetObjectOptions());
		referenceTransform = placeableObject.gameObject.transform;

		// The menu is placed 150 units to the side of the object, with no vertical offset.
		offsetX = 150f;
		offsetY = 0f;

		ShowPanel(true);
	}

	/// <summary>
	/// The options list must be non-empty; index 0 is used only as the header title, with no
	/// callback.
	/// </summary>
	public void LoadOptions(List<RightClickOption> options)
	{
		// load the first option to be selected
		currentSelectedOption.SetContainerValues(options[0].optionTitle, null, null);

		LoadOptionContainers(options);
	}

	void LoadOptionContainers(List<RightClickOption> options)
	{
		// Starts at 1 because option 0 is already shown as the header.
		for (int i = 1; i < options.Count; i++)
		{
			tempRightClickOptionContainer = GameObject.Instantiate(rightClickOptionContainerPrefab, optionsListTransform);
			tempRightClickOptionContainerUI = tempRightClickOptionContainer.GetComponent<RightClickOptionContainerUI>();
			tempRightClickOptionContainerUI.InitializeContainer();
			tempRightClickOptionContainerUI.SetContainerValues(options[i].optionTitle, options[i].optionActionCallback, ReloadOptions);
		}
	}

	public void ReloadOptions()
	{
		DestroyContiners();
		LoadOptions(currentPlaceableObject.GetObjectOptions());
	}

	void DestroyContiners()
	{
		// Destroy is deferred to the end of the frame, so childCount stays the same during the
		// loop and every child is visited. In ReloadOptions, the old children are still present
		// while the new ones are added.
		for (int i = 0; i < optionsListTransform.childCount; i++)
		{
			Destroy(optionsListTransform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Removes the option containers before the base class hides the panel.
	/// </summary>
	public override void HidePanel()
	{
		DestroyContiners();
		base.HidePanel();
	}
}

/// <summary>
/// Pairs a menu label with the action to run when that option's container is chosen.
/// </summary>
public class RightClickOption
{
	public string optionTitle;
	public Action optionActionCallback;

	public RightClickOption(string optionTitle, Action optionActionCallback)
	{
		this.optionTitle 		 = optionTitle;
		this.optionActionCallback = optionActionCallback;
	}
}
