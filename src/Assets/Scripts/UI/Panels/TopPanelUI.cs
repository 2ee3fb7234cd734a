/*
 * Owns the top of the HUD: the status bar, four drop-down panels, a pooled floating funds text and
 * a critical notification banner. InitializePanel builds the pool, finds and initializes the
 * children, then subscribes to minute and hour ticks from TimeController. Those ticks refresh the
 * status bar and whichever drop-downs are displayed. Funds texts are taken from the front of a
 * linked list, animated by a coroutine, then deactivated and appended to the back for reuse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

// Handles the top panel of the UI.
public class TopPanelUI : TopPanelDropDownUI, IDropDownPanel, IObserverMinutesTime, IObserverHoursTime
{
    // Drop down panels
    public IDropDownPanel weatherPanel;
    public IDropDownPanel flightSchedulePanel;
    public IDropDownPanel notificationsPanel;
    public IDropDownPanel gaPanel;

    // Animation texts
    Transform fundsUpdateTransform;

    // Status bar
    public StatusBarUI statusBar;

    // Animation and particle effects
    public GameObject fundsText;
    public Transform defaultFundsTransform;
    LinkedList<GameObject> fundsTextPool;
    GameObject tempGameObject;
    Text tempText;
    RectTransform rect;

    // Notifications
    public NotificationsBarUI notificationsBar;
    Transform criticalNotificationDisplayTransform;
    Text notificationText;

    public void InitializePanel()
    {
        base.InitializePanel();
        fundsUpdateTransform = this.transform.parent.Find("FundsUpdateTransform");

        fundsTextPool = new LinkedList<GameObject>();

        // 200 instances are created up front, inactive under FundsUpdateTransform. Only taken
        // instances are ever added back, so the pool never grows beyond 200.
        for (int i = 0; i < 200; i++)
        {
            var tempText = GameObject.Instantiate(fundsText, fundsUpdateTransform);
            tempText.SetActive(false);
            fundsTextPool.AddFirst(tempText);
        }

        // The true argument includes inactive objects, so hidden panels are still found. The
        // notifications bar lookup omits it and finds only an active one.
        weatherPanel = this.GetComponentInChildren<WeatherPanelUI>(true);
        flightSchedulePanel = this.GetComponentInChildren<FlightScheduleUI>(true);
        notificationsPanel = this.GetComponentInChildren<NotificationsPanelUI>(true);
        gaPanel = this.GetComponentInChildren<GAPanelUI>(true);
        statusBar = this.GetComponentInChildren<StatusBarUI>(true);
        notificationsBar = this.GetComponentInChildren<NotificationsBarUI>();

        // Critical notification panel
        criticalNotificationDisplayTransform = this.transform.Find("CriticalNotificationDisplay").transform;
        notificationText = criticalNotificationDisplayTransform.GetComponentInChildren<Text>();

        // Children are initialized only after every lookup. HideCriticalNotificationDisplay then
        // clears the banner text, so the first ShowCriticalNotificationDisplay call is accepted.
        weatherPanel.InitializePanel();
        flightSchedulePanel.InitializePanel();
        notificationsPanel.InitializePanel();
        gaPanel.InitializePanel();
        statusBar.InitializeBar();

        HideCriticalNotificationDisplay();

        // Subscribe to time updates
        TimeController.Instance.Subscribe((IObserverMinutesTime)this);
        TimeController.Instance.Subscribe((IObserverHoursTime)this);
    }

    public override void ShowHidePanel(bool status)
    {
        // Ignored while the UI is hidden. disableOnClose is false, so the top panel stays active
        // after its hide clip.
        if (UIController.showUI == true)
        {
            // If we want to show the panel
            if (status == true && isDisplayed == false)
            {
                StartCoroutine(AnimatePanel(true, "MoveTopPanel", "ResetTopPanel", false));
            }

            // If we want to hide the panel
            else if (status == false && isDisplayed == true)
            {
                StartCoroutine(AnimatePanel(false, "MoveTopPanel", "ResetTopPanel", false));
            }
        }
    }

    public void LoadTopPanel()
    {
        statusBar.LoadBar();
    }

    public void HideAllDropDowns()
    {
        weatherPanel.ShowHidePanel(false);
        gaPanel.ShowHidePanel(false);
        notificationsPanel.ShowHidePanel(false);
        flightSchedulePanel.ShowHidePanel(false);
    }

    public void AddFundsText(float sum, int time)
    {
        if (UIController.showUI == true)
        {
            tempGameObject = fundsTextPool.First();
            fundsTextPool.RemoveFirst();
            tempText = tempGameObject.GetComponent<Text>();

            // The text is reparented under defaultFundsTransform and placed at its position. The
            // matching AnimateFundsText moves it back under FundsUpdateTransform when done.
            rect = tempGameObject.GetComponent<RectTransform>();
            rect.SetParent(defaultFundsTransform);
            rect.position = defaultFundsTransform.transform.position;
            rect.sizeDelta = Vector2.zero;

            // Positive sums show green; zero or negative sums show red with N0's own sign, so -50
            // reads $-50.
            tempText.color = sum > 0 ? Color.green : Color.red;
            tempText.text = "$" + sum.ToString("N0");

            tempGameObject.SetActive(true);
            StartCoroutine(AnimateFundsText(rect, tempText, time));
        }
    }

    public void AddFundsText(float sum, Transform positionTransform, int time)
    {
        if (UIController.showUI == true)
        {
            // When all 200 instances are in use, the request is dropped.
            if (fundsTextPool.Count > 0)
            {
                tempGameObject = fundsTextPool.First();
                fundsTextPool.RemoveFirst();
                tempText = tempGameObject.GetComponent<Text>();

                rect = tempGameObject.GetComponent<RectTransform>();
                rect.position = CameraController.Instance.mainCamera.WorldToScreenPoint(positionTransform.position);
                rect.sizeDelta = Vector2.zero;

                tempText.color = sum > 0 ? Color.green : Color.red;
                tempText.text = "$" + sum.ToString("N0");

                tempGameObject.SetActive(true);
                StartCoroutine(AnimateFundsText(rect, positionTransform, tempText, time));
            }
        }
    }

    IEnumerator AnimateFundsText(RectTransform rect, Transform positionTransform, Text text, int time)
    {
        var counter = 0f;
        
        // Each frame, counter grows by 0.1 and alpha fades with counter/time. The loop ends once
        // counter exceeds time; with time 2 that is about 21 frames, so the duration follows frame
        // rate.
        while (true)
        {
            // Stops early if the rect or the tracked transform is gone, or the UI is hidden.
            if (rect != null && positionTransform != null && UIController.showUI == true)
            {
                Vector3 direction = CameraController.Instance.GetCameraUpDirection();
                // Recomputed from the world position each frame, so the text follows the object
                // and the camera while drifting counter units along the camera's up direction.
                rect.position = CameraController.Instance.mainCamera.WorldToScreenPoint(positionTransform.position + direction * counter);
                text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(1, 0, counter / time));
            }
            else
                break;

            if (counter > time)
            {
                break;
            }
                

            counter += 1f * 0.1f;

            yield return null;
        }

        rect.gameObject.SetActive(false);
        // Returned to the back of the pool, so the longest-idle instance is reused first.
        fundsTextPool.AddLast(rect.gameObject);
    }

    IEnumerator AnimateFundsText(RectTransform rect, Text text, int time)
    {
        var counter = 0f;

        while (true)
        {
            if (rect != null)
            {
                // The offset grows each frame, so the text rises faster over time: after ten
                // frames it has moved 0+0.1+…+0.9 = 4.5 units.
                rect.position = rect.position + new Vector3(0,1 * counter, 0);

                text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(1, 0, counter / time));
            }
            else
                break;

            if (counter > time)
            {
                break;
            }


            counter += 1f * 0.1f;

            yield return null;
        }

        rect.gameObject.SetActive(false);
        // Moved back under FundsUpdateTransform, undoing the reparent in AddFundsText.
        rect.transform.SetParent(fundsUpdateTransform);
        fundsTextPool.AddLast(rect.gameObject);
    }

    public void ShowCriticalNotificationDisplay(string notificationText)
    {
        // Only one critical message shows at a time. Later calls are ignored until
        // HideCriticalNotificationDisplay empties the text.
        if (this.notificationText.text.Equals(string.Empty))
        {
            this.notificationText.text = notificationText;
            criticalNotificationDisplayTransform.gameObject.SetActive(true);
        }
    }

    public void HideCriticalNotificationDisplay()
    {
        criticalNotificationDisplayTransform.gameObject.SetActive(false);
        notificationText.text = string.Empty;
    }

    public void NotifyMinuteHasPassed()
    {
        statusBar.UpdateBarBySecond();

        // Drop-downs refresh only while displayed, so hidden ones do no work on each tick.
        if (weatherPanel.IsDisplayed)
            weatherPanel.UpdatePanel();

        if (flightSchedulePanel.IsDisplayed)
            flightSchedulePanel.UpdatePanel();

        if (notificationsPanel.IsDisplayed)
            notificationsPanel.UpdatePanel();

        if (gaPanel.IsDisplayed)
            gaPanel.UpdatePanel();
    }

    public void NotifyHourHasPassed()
    {
        // Funds and hourly balance follow the hour tick rather than the minute tick.
        statusBar.UpdateBarByHour();
    }
}
