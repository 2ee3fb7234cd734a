/*
 * Lets the player accept or reject a pending general aviation landing request. The accept button
 * asks AirTrafficController to spawn the flight, and the reject button resets its GA menu.
 * UpdatePanel picks one of three texts and enables both buttons only while a request is waiting.
 * An always-accept setting in the airport data takes priority over a waiting request and disables
 * both buttons.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

/// <summary> UI Panel element for managing general aviation arrival requests </summary>
public class GAPanelUI : TopPanelDropDownUI, IDropDownPanel
{
    #region Fields
    private Button acceptButton;
    private Button rejectButton;
    private Text mainText;
    private Toggle alwaysAcceptGAToggle;
    #endregion

    #region Startup
    public void InitializePanel()
    {
        base.InitializePanel();

        Transform mainPanel = transform.Find("MainPanel");
        acceptButton = mainPanel.Find("ButtonPanel").Find("AcceptButton").GetComponent<Button>();
        rejectButton = mainPanel.Find("ButtonPanel").Find("RejectButton").GetComponent<Button>();
        mainText = mainPanel.Find("MainText").GetComponent<Text>();
        
        acceptButton.onClick.AddListener(() => { Singleton<AirTrafficController>.Instance.SpawnGAFlight(); });
        rejectButton.onClick.AddListener(() => { Singleton<AirTrafficController>.Instance.ResetGAMenu(); });

        if (acceptButton == null || rejectButton == null || mainText == null)
        {
            Debug.Log("Check connections in GA panel");
        }

        gameObject.SetActive(false);
    }
    #endregion

    #region Panel Abstract Methods
    public override void ShowHidePanel(bool status)
    {
        // Acts only when the requested state differs from isDisplayed; the object is activated
        // first so the coroutine can start.
        if (status && !isDisplayed)
        {
            gameObject.SetActive(true);
            StartCoroutine(AnimatePanel(true, "GAPanelSlideOut", "GAPanelSlideIn", true));
        }
        else if (!status && isDisplayed)
        {
            StartCoroutine(AnimatePanel(false, "GAPanelSlideOut", "GAPanelSlideIn", true));
        }
    }

    public override void UpdatePanel()
    {
        // Checked before GAFlightAwaiting, so with always-accept on, a waiting request still shows
        // the accepting text and disabled buttons.
        if (Singleton<AirportController>.Instance.AirportData.alwaysAcceptGA)
        {
            mainText.text = "Accepting all General Aviation flights at this moment.";
            acceptButton.interactable = false;
            rejectButton.interactable = false;
        }
        else if (AirTrafficController.GAFlightAwaiting)
        {
            // TimeSpan.Hours and TimeSpan.Minutes are components, so 1 day, 2 hours and 5 minutes
            // gives hours 2 and minutes 5. Each value is passed through Utils.AddZeroPad before
            // they are joined with a colon.
            TimeSpan time = AirTrafficController.currentGAParkingTime;
            mainText.text = "General Aviation flight: " + AirTrafficController.currentGAFlightNbr + " has requested to land and park at your airport for approximately " + Utils.AddZeroPad(time.Hours) + ":" + Utils.AddZeroPad(time.Minutes) + " hours.";
            acceptButton.interactable = true;
            rejectButton.interactable = true;
        }
        else
        {
            mainText.text = "No General Aviation flights at this moment. Try again later.";
            acceptButton.interactable = false;
            rejectButton.interactable = false;
        }
    }
    #endregion
}
