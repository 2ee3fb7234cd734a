/*
 * Shows one tutorial step: a header, the opening and closing instruction texts, an optional image,
 * and a status bar coloured by progress. InitializeContainer caches the child components.
 * SetContainerValues turns the step's active and completed flags into an overlay and status, then
 * loads the step's image from disk and scales it to fit.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialStepContainerUI : MonoBehaviour
{
    private Text headerText;
    private Text startInstructionText;
    private Image instructionImage;
    private Text endInstructionText;
    private Image availabilityOverlayImage;

    private Transform completionBarTransform;
    private Image completionBarImage;
    private Text completionBarStatusText;

    public void InitializeContainer()
    {
        headerText = transform.Find("HeaderText").GetComponent<Text>();

        startInstructionText = transform.Find("StartInstructionText").GetComponent<Text>();
        instructionImage = transform.Find("InstructionImage").GetComponent<Image>();
        endInstructionText = transform.Find("EndInstructionText").GetComponent<Text>();

        completionBarTransform = transform.Find("CompletionBar").transform;
        completionBarImage = completionBarTransform.GetComponent<Image>();
        completionBarStatusText = completionBarTransform.Find("StatusText").GetComponent<Text>();

        availabilityOverlayImage = transform.Find("AvailabilityOverlayImage").GetComponent<Image>();
    }

    public void SetContainerValues(int tutorialStepIndex, Tutorial tutorialStep)
    {
        // An inactive step shows the overlay only while it is incomplete, yet its bar always reads
        // red "NOT STARTED". An active step hides the overlay and shows orange "IN PROGRESS" or
        // green "COMPLETED".
        if (!tutorialStep.isActive)
        {
            availabilityOverlayImage.gameObject.SetActive(!tutorialStep.isCompleted);
            completionBarImage.color = Singleton<DataPlaceholderColors>.Instance.flatRedColor;
            completionBarStatusText.text = "NOT STARTED";
        } else
        {
            availabilityOverlayImage.gameObject.SetActive(false);
            if (!tutorialStep.isCompleted)
            {
                completionBarImage.color = Singleton<DataPlaceholderColors>.Instance.flatOrangeColor;
                completionBarStatusText.text = "IN PROGRESS";
            } else
            {
                completionBarImage.color = Singleton<DataPlaceholderColors>.Instance.flatGreenColor;
                completionBarStatusText.text = "COMPLETED";
            }
        }

        // The index is printed as given, so index 2 with header "Runways" shows "Step 2: Runways".
        headerText.text = "Step " + tutorialStepIndex + ": " + tutorialStep.headerText;
        startInstructionText.text = tutorialStep.startInstructionText;

        // An empty imagePath hides the image. Otherwise the path is appended to
        // Application.dataPath.
        if (!tutorialStep.imagePath.Equals(string.Empty))
        {
            Sprite importedSprite = Utils.LoadImage(Application.dataPath + tutorialStep.imagePath);

            // Fits the image inside a 600×450 box and keeps its aspect ratio. For 1200×600, scaleX
            // is 0.5 and scaleY is 0.75, so the min, 0.5, gives 600×300. Smaller images are
            // enlarged the same way.
            float scaleX = (600f / importedSprite.texture.width);
            float scaleY = (450f / importedSprite.texture.height);

            float scale = Mathf.Min(scaleX, scaleY);

            // The int casts drop any fractional pixels.
            int newWidth = (int)(importedSprite.texture.width * scale);
            int newHeight = (int)(importedSprite.texture.height * scale);

            instructionImage.rectTransform.sizeDelta = new Vector2(newWidth, newHeight);

            instructionImage.sprite = importedSprite;
        } else
        {
            instructionImage.gameObject.SetActive(false);
        }

        endInstructionText.text = tutorialStep.endInstructionText;
    }

}
