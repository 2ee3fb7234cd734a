/*
 * Drives the main menu. Awake finds the nine menu buttons by name, pairs each with the split-flap
 * row handler on the same object, wires their click listeners and keeps the row handlers in a list
 * in menu order. On Start each row gets a random departure-board line, and two coroutines let
 * other code re-flip the rows, staggered, either back to their standard labels or to fresh random
 * departures. The class also holds the tile sprites that FlipTileUI reads through the static
 * Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. FlipTileUI reads the tile sprites through it, so this object must exist before
	/// any tile changes colour.
	/// </summary>
	public static MainMenuUI Instance;

	/// <summary>
	/// Filled in Awake from launch to quit; the two coroutines walk it in opposite directions.
	/// </summary>
	private List<FlipRowButtonHandler> flipRowButtonHandlers;
	//main start menu
	private Transform mainStartMenu;
	private Transform startMenuButtons;
	//button and near  handlers
	private Button launchAirportButton;
	private FlipRowButtonHandler launchAirportButtonRowHandler;

	private Button continueAirportButton;
	private FlipRowButtonHandler continueAirportButtonRowHandler;

	private Button deleteAirportButton;
	private FlipRowButtonHandler deleteAirportButtonRowHandler;

	private Button gameplaySettingsButton;
	private FlipRowButtonHandler gameplaySettingsButtonRowHandler;

	private Button graphicsSettingsButton;
	private FlipRowButtonHandler graphicsSettingsButtonRowHandler;

	private Button audioSettingsButton;
	private FlipRowButtonHandler audioSettingsButtonRowHandler;

	private Button creditsButton;
	private FlipRowButtonHandler creditsButtonRowHandler;

	private Button websiteButton;
	private FlipRowButtonHandler websiteButtonRowHandler;

	private Button quitButton;
	private FlipRowButtonHandler quitButtonRowHandler;

	//gameplay settings menu
	private Transform gameplaySettingsMenu;

	//game graphics settings menu
	private Transform gameGraphicsSettingsMenu;

	//game audio settings menu
	private Transform gameAudioSettingsMenu;

	//split flap display materials
	public Sprite flipTileBlackSprite;
	public Sprite flipTileWhiteSprite;

	/// <summary>
	/// Airline codes and destination names sampled by GetRandomDestinationText.
	/// </summary>
	private string[] airlines = new string[8] { "ST", "CL", "NA", "FL", "OK", "SA", "MP", "SL" };
	private string[] destinations = new string[24] { "LUND", "LONDON-HEATHROW", "NEW YORK-JFK", "HYDERABAD", "STUTTGART HBF.", "MOSCOW", "STOCKHOLM-ARLANDA",
		"MALMÖ", "SPLIT", "NEW DEHLI", "BEIJING", "MIAMI", "MONTREAL", "COPENHAGEN", "OSLO", "MUNICH", "ABUJA", "DUBAI", "TOKYO", "BANGKOK", "KAZAN", "HAWAII",
		"SIDNEY", "UMEÅ" };
	/// <summary>
	/// Incremented on every generated line, so each new line's time offset starts further in the
	/// future.
	/// </summary>
	private int counter = 0;
	void Awake()
	{
		Instance = this;

		flipRowButtonHandlers = new List<FlipRowButtonHandler>();
		//panels
		mainStartMenu = transform.Find("MainStartMenu").transform;
		startMenuButtons = mainStartMenu.Find("MainMenuButtons").transform;
		//main menu buttons
		launchAirportButton = startMenuButtons.Find("LaunchAirportButton").GetComponent<Button>();
		launchAirportButtonRowHandler = launchAirportButton.transform.GetComponent<FlipRowButtonHandler>();
		continueAirportButton = startMenuButtons.Find("ContinueAirportButton").GetComponent<Button>();
		continueAirportButtonRowHandler = continueAirportButton.transform.GetComponent<FlipRowButtonHandler>();
		deleteAirportButton = startMenuButtons.Find("DeleteAirportButton").GetComponent<Button>();
		deleteAirportButtonRowHandler = deleteAirportButton.transform.GetComponent<FlipRowButtonHandler>();
		gameplaySettingsButton = startMenuButtons.Find("GameplaySettingsButton").GetComponent<Button>();
		gameplaySettingsButtonRowHandler = gameplaySettingsButton.transform.GetComponent<FlipRowButtonHandler>();
		graphicsSettingsButton = startMenuButtons.Find("GraphicsSettingsButton").GetComponent<Button>();
		graphicsSettingsButtonRowHandler = graphicsSettingsButton.transform.GetComponent<FlipRowButtonHandler>();
		audioSettingsButton = startMenuButtons.Find("AudioSettingsButton").GetComponent<Button>();
		audioSettingsButtonRowHandler = audioSettingsButton.transform.GetComponent<FlipRowButtonHandler>();
		creditsButton = startMenuButtons.Find("CreditsButton").GetComponent<Button>();
		creditsButtonRowHandler = creditsButton.transform.GetComponent<FlipRowButtonHandler>();
		websiteButton = startMenuButtons.Find("WebsiteButton").GetComponent<Button>();
		websiteButtonRowHandler = websiteButton.transform.GetComponent<FlipRowButtonHandler>();
		quitButton = startMenuButtons.Find("QuitButton").GetComponent<Button>();
		quitButtonRowHandler = quitButton.transform.GetComponent<FlipRowButtonHandler>();

		// The order added here sets the stagger: index 0 is the launch row and index 8 is the quit
		// row.
		flipRowButtonHandlers.Add(launchAirportButtonRowHandler);
		flipRowButtonHandlers.Add(continueAirportButtonRowHandler);
		flipRowButtonHandlers.Add(deleteAirportButtonRowHandler);
		flipRowButtonHandlers.Add(gameplaySettingsButtonRowHandler);
		flipRowButtonHandlers.Add(graphicsSettingsButtonRowHandler);
		flipRowButtonHandlers.Add(audioSettingsButtonRowHandler);
		flipRowButtonHandlers.Add(creditsButtonRowHandler);
		flipRowButtonHandlers.Add(websiteButtonRowHandler);
		flipRowButtonHandlers.Add(quitButtonRowHandler);
		//button listeners
		launchAirportButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			//then proceed with option
			MainMenuWorldController.Instance.LaunchAirportSequence();
		});
		continueAirportButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			//then proceed with option:
			MainMenuWorldController.Instance.ShowSavesPanel();
		});
		deleteAirportButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			//then proceed with option:
			MainMenuWorldController.Instance.ShowDeletePanel();
		});
		gameplaySettingsButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			DialogPanel.Instance.ShowMessagePanel("Gameplay settings are not yet implemented.");
		});
		graphicsSettingsButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			DialogPanel.Instance.ShowMessagePanel("Graphics settings are not yet implemented.");
		});
		audioSettingsButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			DialogPanel.Instance.ShowMessagePanel("Audio settings are not yet implemented.");
		});
		creditsButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			DialogPanel.Instance.ShowMessagePanel("The credits panel is not yet implemented.");
		});
		// The website listener is the only one that does not call CancelLaunchSequence first.
		websiteButton.onClick.AddListener(delegate
		{
			Application.OpenURL("http://www.gamehomepage.example/");
		});
		quitButton.onClick.AddListener(delegate
		{
			//cancel other options if any before performing:
			MainMenuWorldController.Instance.CancelLaunchSequence();
			//then proceed with option:
			Utils.QuitGame();
		});
	}
	void Start()
	{
		// Start runs after every Awake in the scene, so each FlipRowButtonHandler has already
		// cached its FlipRowHandler when SetStartText is called here.
		RandomizeSplitFlapDisplayDestinations();
	}
	public IEnumerator ResetFlipRowButtonTexts()
	{
		// Flips the rows top to bottom, starting one every 0.05 s without waiting for the previous
		// flip. With nine rows, the last one starts 0.4 s after the first.
		for (int i = 0; i < flipRowButtonHandlers.Count; i++)
		{
			flipRowButtonHandlers[i].ResetStartTextByAnimation();
			yield return new WaitForSeconds(0.05f);
		}
	}
	public IEnumerator SetSceneChangeButtonTexts()
	{
		// Runs bottom to top, quit row first, with the same 0.05 s stagger, giving each row a new
		// random departure line.
		for (int i = flipRowButtonHandlers.Count - 1; i >= 0; i--)
		{
			flipRowButtonHandlers[i].SetSceneChangeTextByAnimation(GetRandomDestinationText());
			yield return new WaitForSeconds(0.05f);
		}
	}
	private string GetRandomDestinationText()
	{
		counter++;
		// Composes a departure line from the current time plus a minute offset drawn between
		// counter and counter + 5, then an airline code, a number between 100 and 999, " TO " and
		// a destination. On the third call, for example, counter is 3, so the offset is drawn from
		// 3 to 8 minutes and the text after the time looks like "SA512 TO OSLO". ToShortTimeString
		// formats the time using the current culture.
		return DateTime.Now.AddMinutes(Utils.RandomRangeI(counter, counter + 5)).ToShortTimeString() + " " + airlines[Utils.RandomRangeI(0, airlines.Length - 1)] + Utils.RandomRangeI(100, 999) + " TO " + destinations[Utils.RandomRangeI(0, destinations.Length - 1)];
	}
	private void RandomizeSplitFlapDisplayDestinations()
	{
		// Uses the instant SetStartText rather than an animated flip, so the board is already
		// filled when the menu first appears.
		for (int i = 0; i < flipRowButtonHandlers.Count; i++)
		{
			flipRowButtonHandlers[i].SetStartText(GetRandomDestinationText());
		}
	}
}
