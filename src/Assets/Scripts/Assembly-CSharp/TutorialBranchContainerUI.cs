/*
 * A clickable card for one tutorial branch. InitializeContainer caches the child components and
 * wires the button. SetContainerValues chooses the icon, colour and texts for a branch type,
 * remembers that type, and shows or hides the completion bar from the progress flags. A click
 * passes the remembered type on to ManualsPanelUI. InitializeContainer must be called before
 * SetContainerValues.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBranchContainerUI : MonoBehaviour
{
    private Image tutorialBranchIcon;
    private Text tutorialHeaderText;
    private Text tutorialDescriptionText;

    private Transform completionBarTransform;
    private Image completionBarImage;
    private Text completionBarStatusText;

    private Button button;

    /// <summary>
    /// Holds the branch from the latest SetContainerValues call, so a click opens whatever branch
    /// was set most recently.
    /// </summary>
    private Enums.TutorialBranchType currentTutorialBranchType;

    public void InitializeContainer()
    {
        tutorialBranchIcon = transform.Find("TutorialBranchIcon").GetComponent<Image>();
        tutorialHeaderText = transform.Find("TutorialHeaderText").GetComponent<Text>();
        tutorialDescriptionText = transform.Find("TutorialDescriptionText").GetComponent<Text>();

        completionBarTransform = transform.Find("CompletionBar").transform;
        completionBarImage = completionBarTransform.GetComponent<Image>();
        completionBarStatusText = completionBarTransform.Find("StatusText").GetComponent<Text>();

        button = transform.GetComponent<Button>();
        // The lambda reads currentTutorialBranchType when the click happens, not when the listener
        // is registered.
        button.onClick.AddListener(() => { DisplayTutorialBranch(); });
    }

    public void SetContainerValues(Enums.TutorialBranchType tutorialBranchType, bool isStarted, bool isCompleted)
    {
        currentTutorialBranchType = tutorialBranchType;

        // Each branch maps to a fixed slot 0–3 in tutorialTypeIcons plus its own colour. A type
        // with no case here leaves the previous sprite, colour and texts in place, although the
        // stored type still changes.
        switch (tutorialBranchType)
        {
            case Enums.TutorialBranchType.Construction:
                tutorialBranchIcon.sprite = DataPlaceholderUI.Instance.tutorialTypeIcons[0];
                tutorialBranchIcon.color = Singleton<DataPlaceholderColors>.Instance.flatOrangeColor;

                tutorialHeaderText.text = "Construction";
                tutorialDescriptionText.text = "This learning course contains everything you as a CEO need to know about contractors and construction.";

                break;

            case Enums.TutorialBranchType.Aircraft:
                tutorialBranchIcon.sprite = DataPlaceholderUI.Instance.tutorialTypeIcons[1];
                tutorialBranchIcon.color = Singleton<DataPlaceholder>.Instance.darkBlueColor;

                tutorialHeaderText.text = "Aircraft and Airlines";
                tutorialDescriptionText.text = "Looking to gain some knowledge on one of the key aspects of airport operations? Learn everything about aircraft and airlines here.";

                break;

            case Enums.TutorialBranchType.Franchise:
                tutorialBranchIcon.sprite = DataPlaceholderUI.Instance.tutorialTypeIcons[2];
                tutorialBranchIcon.color = Singleton<DataPlaceholder>.Instance.purpleColor;

                tutorialHeaderText.text = "Franchise";
                tutorialDescriptionText.text = "To learn everything about establishing food and shop franchises at your airport, take this e-learning course.";

                break;

            case Enums.TutorialBranchType.ConveyorBeltSystem:
                tutorialBranchIcon.sprite = DataPlaceholderUI.Instance.tutorialTypeIcons[3];
                tutorialBranchIcon.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;

                tutorialHeaderText.text = "Conveyor Belt System";
                tutorialDescriptionText.text = "A core feature of any airport is the ability to handle baggage. Learn about conveyor belt systems here!";

                break;
        }

        // If the branch is not completed, the bar shows only once the branch has started, and its
        // status text is left as it was. If it is completed, the bar is shown with "DONE" whatever
        // isStarted says.
        if (!isCompleted)
        {
            completionBarTransform.gameObject.SetActive(isStarted);
        } else 
        {
            completionBarTransform.gameObject.SetActive(true);
            completionBarStatusText.text = "DONE";
        }
    }

    /// <summary>
    /// Button callback that hands the stored branch type to the manuals panel.
    /// </summary>
    private void DisplayTutorialBranch()
    {
        ManualsPanelUI.Instance.DisplayTutorialBranch(currentTutorialBranchType);
    }
}
