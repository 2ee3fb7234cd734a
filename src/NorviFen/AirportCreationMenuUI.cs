/*
 * Runs a three-panel new-game setup: CEO name, airport map location, then airport name, IATA code,
 * logo and difficulty. Awake finds every widget by child path and wires the buttons, so each
 * continue, start and cancel press goes to MainMenuWorldController's launch or cancel sequence.
 * The public Verify…Completion methods each check one panel's input. On failure they tint the
 * widget and write an error into the field. On success they store the values in the controller's
 * newPlayerSessionProfileData through the private Set… helpers. ResetLaunchSequence puts the
 * widgets, completion flags, map and stored profile values back to their starting state.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirportCreationMenuUI : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; if more than one instance exists, the last one to wake overwrites it.
    /// </summary>
    public static AirportCreationMenuUI Instance;

    public Transform createCEOPanel;
    private Transform CEOFirstNameInput;
    private InputField CEOFirstNameInputField;
    private Text CEOFirstNameInputText;
    private Transform CEOLastNameInput;
    private InputField CEOLastNameInputField;
    private Text CEOLastNameInputText;
    private Button createCEOContinueButton;
    /// <summary>
    /// Set true by VerifyCreateCEOCompletion when the name passes and cleared by
    /// ResetLaunchSequence.
    /// </summary>
    [HideInInspector]
    public bool createCEOCompleted = false;

    public Transform setAirportLocationPanel;
    [HideInInspector]
    public MapController mapController;
    private Button setAirportLocationContinueButton;
    /// <summary>
    /// Set true only after a map marker exists and its position has been stored; cleared by
    /// ResetLaunchSequence.
    /// </summary>
    [HideInInspector]
    public bool setAirportLocationCompleted = false;

    public Transform createAirportPanel;
    private Transform airportNameInput;
    private InputField airportNameInputField;
    private Text airportNameInputText;
    private Transform airportIATAInput;
    private InputField airportIATAInputField;
    private Text airportIATAInputText;

    private Transform airportLogo;
    private Image airportLogoImage;
    private Button cycleAirportLogoRightButton;
    private Button cycleAirportLogoLeftButton;
    /// <summary>
    /// Position in DataPlaceholder.airportLogos; starts at 0, and CheckArrayBounds keeps it in
    /// range when the arrow buttons are pressed.
    /// </summary>
    private int airportLogoIndex = 0;

    private Text difficultySettingText;
    private Slider difficultySettingSlider;
    private Text difficultyDescriptionText;
    /// <summary>
    /// Body text for each slider position, built in Awake and picked by UpdateDifficultyTexts.
    /// </summary>
    private string easyDifficultyDescriptionText;
    private string moderateDifficultyDescriptionText;
    private string difficultDifficultyDescriptionText;
    private string extremeDifficultyDescriptionText;

    private Button startGameButton;
    [HideInInspector]
    public bool createAirportCompleted = false;

    private Button cancelButton;

    /// <summary>
    /// Tint put back on an input panel once its text passes validation.
    /// </summary>
    [HideInInspector]
    public Color originalColor;
    /// <summary>
    /// Captured from the location continue button in Awake, before any failure tint, so the button
    /// can be restored later.
    /// </summary>
    private Color originalButtonImageColor;
    [HideInInspector]
    public Color inputFailedColor; // Color displayed after an error occurs

    /// <summary>
    /// Each Verify…Input method sets this just before it returns false, and the calling completion
    /// method writes it into the failing field.
    /// </summary>
    private string errorMessage;

    private Toggle sandboxToggle;

    private void Awake() {
        Instance = this;

        // Every lookup below uses a fixed child name; a renamed or missing child makes Find return
        // null, and the next member access throws.
        createCEOPanel = transform.Find("CreateCEOPanel").transform;
        CEOFirstNameInput = createCEOPanel.Find("CEOFirstName").transform;
        CEOFirstNameInputField = CEOFirstNameInput.transform.Find("InputField").GetComponent<InputField>();
        CEOFirstNameInputText = CEOFirstNameInputField.GetComponent<Text>();

        CEOLastNameInput = createCEOPanel.Find("CEOLastName").transform;
        CEOLastNameInputField = CEOLastNameInput.transform.Find("InputField").GetComponent<InputField>();
        CEOLastNameInputText = CEOLastNameInputField.GetComponent<Text>();
        createCEOContinueButton = createCEOPanel.Find("ContinueButton").GetComponent<Button>();

        setAirportLocationPanel = transform.Find("SetAirportLocationPanel").transform;
        // GetComponentInChildren skips inactive objects by default, so the panel is switched on
        // just long enough to find its MapController.
        setAirportLocationPanel.gameObject.SetActive(true); // activate the object we are searching for
        mapController = setAirportLocationPanel.GetComponentInChildren<MapController>();
        setAirportLocationPanel.gameObject.SetActive(false); // hide it from initial view


        setAirportLocationContinueButton = setAirportLocationPanel.Find("ContinueButton").GetComponent<Button>();
        originalButtonImageColor = setAirportLocationContinueButton.image.color;

        createAirportPanel = transform.Find("CreateAirportPanel").transform;
        airportNameInput = createAirportPanel.transform.Find("AirportName").transform;
        airportNameInputField = airportNameInput.transform.Find("InputField").GetComponent<InputField>();
        airportNameInputText = airportNameInputField.GetComponent<Text>();

        airportIATAInput = createAirportPanel.transform.Find("AirportIATA").transform;
        airportIATAInputField = airportIATAInput.transform.Find("InputField").GetComponent<InputField>();
        airportIATAInputText = airportIATAInputField.GetComponent<Text>();

        // Every edit is replaced with its upper-case form, so typing "abc" leaves "ABC" in the
        // field.
        airportIATAInputField.onValueChanged.AddListener(delegate (string value) { // watch for input into the input field
            airportIATAInputField.text = value.ToUpper();
        });

        airportLogo = createAirportPanel.transform.Find("AirportLogo").transform;
        airportLogoImage = airportLogo.transform.Find("LogoImage").GetComponent<Image>();
        cycleAirportLogoRightButton = airportLogo.transform.Find("CycleAirportLogoRightButton").GetComponent<Button>();
        cycleAirportLogoLeftButton = airportLogo.transform.Find("CycleAirportLogoLeftButton").GetComponent<Button>();

        difficultySettingText = createAirportPanel.transform.Find("DifficultySetting").Find("DifficultySettingText").GetComponent<Text>();
        difficultySettingSlider = createAirportPanel.transform.Find("DifficultySetting").Find("Slider").GetComponent<Slider>();
        difficultyDescriptionText = createAirportPanel.transform.Find("DifficultySetting").Find("DifficultyDescriptionText").GetComponent<Text>();
        sandboxToggle = createAirportPanel.transform.Find("DifficultySetting").Find("SandboxToggle").GetComponent<Toggle>();
        // The toggle's new state goes straight into the profile on each change.
        sandboxToggle.onValueChanged.AddListener(delegate (bool value) { // Watch for clicking on the toggle widget
            SetSandbox(value);
        });

        startGameButton = createAirportPanel.Find("StartGameButton").GetComponent<Button>();

        // The dollar amounts are only display text; no starting cash is set in this class.
        easyDifficultyDescriptionText = "It's pretty easy to run an airport. Being a CEO will pose no threat to your pension." +
        "\n\n• " + "You'll start with a great $2 000 000 dollars in cash.";
        moderateDifficultyDescriptionText = "The job of a CEO can be challenging sometimes but it's not gonna kill you.\n\n• " + "You'll start with an okay $1 000 000 dollars in cash.";
        difficultDifficultyDescriptionText = "While your family might bother you about never being home, being a CEO is still okay!\n\n• "
        + "You'll start with a slim $500 000 dollars in cash.";
        extremeDifficultyDescriptionText = "Don't even bother, this is the worst job you'll ever have.\n\n• "
        + "You'll start with a horrible $250 000 dollars in cash.";

        cancelButton = transform.Find("CancelButton").GetComponent<Button>();

        // All three forward buttons call the same parameterless LaunchAirportSequence, so
        // MainMenuWorldController decides which panel's check applies.
        createCEOContinueButton.onClick.AddListener(() => { // Watch for clicking on the button
            Singleton<MainMenuWorldController>.Instance.LaunchAirportSequence();
        });

        setAirportLocationContinueButton.onClick.AddListener(() => {
            Singleton<MainMenuWorldController>.Instance.LaunchAirportSequence();
        });

        startGameButton.onClick.AddListener(() => {
            Singleton<MainMenuWorldController>.Instance.LaunchAirportSequence();
        });

        cancelButton.onClick.AddListener(() => {
            Singleton<MainMenuWorldController>.Instance.CancelLaunchSequence();
        });

        // Both arrows share CycleAirportLogo and differ only in direction.
        cycleAirportLogoRightButton.onClick.AddListener(() => {
            CycleAirportLogo(Enums.DirectionNonCompass.Right);
        });

        cycleAirportLogoLeftButton.onClick.AddListener(() => {
            CycleAirportLogo(Enums.DirectionNonCompass.Left);
        });
    }

    /// <summary>
    /// Runs after every Awake, so the description strings already exist when the texts for the
    /// initial slider position are shown and the matching difficulty is stored.
    /// </summary>
    private void Start() {
        UpdateDifficultyTexts();
    }

    #region updates and input verification
    /// <summary>
    /// Tab only moves focus forward within each pair: first name to last name, and airport name to
    /// IATA code. Tab in any other field does nothing here.
    /// </summary>
    private void Update() { // unity function ran every frame
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (CEOFirstNameInputField.isFocused)
            {
                CEOLastNameInputField.Select();
            }

            if (airportNameInputField.isFocused)
            {
                airportIATAInputField.Select();
            }
        }
    }

    /// <summary>
    /// Only the first name is checked; on success the last name is stored as entered, even when
    /// empty. On failure the first-name panel is tinted and the error text replaces what was typed.
    /// </summary>
    public bool VerifyCreateCEOCompletion() {
        if (VerifyPlayerCEONameInput()) {
            createCEOCompleted = true;
            return true;
        }
        else {
            CEOFirstNameInput.GetComponent<Image>().color = inputFailedColor;
            CEOFirstNameInputField.text = errorMessage;
            return false;
        }
    }

    /// <summary>
    /// Fails only when no marker has been placed. The continue button, not a field, gets
    /// inputFailedColor and keeps it until ResetSetAirportLocationContinueButtonColor or
    /// ResetLaunchSequence runs.
    /// </summary>
    public bool VerifySetAirportLocationCompletion() {
        if (VerifyAirportLocationInput()) {
            setAirportLocationCompleted = true;
            return true;
        }
        else {
            setAirportLocationContinueButton.image.color = inputFailedColor;
            return false;
        }
    }

    /// <summary>
    /// The name is checked before the IATA code, so one press tints and overwrites at most one
    /// field, and the code is not checked while the name fails.
    /// </summary>
    public bool VerifyCreateAirportCompletion() {
        if (VerifyAirportNameInput()) {
            if (VerifyAirportIATAInput()) {
                return true;
            }  
            else {
                airportIATAInput.GetComponent<Image>().color = inputFailedColor;
                airportIATAInputField.text = errorMessage;
            }
        }
        else {
            airportNameInput.GetComponent<Image>().color = inputFailedColor;
            airportNameInputField.text = errorMessage;
        }
        return false;
    }

    /// <summary>
    /// Rejects empty text and the error text itself. A failure writes that text into the field, so
    /// pressing continue again would otherwise accept it as a name. On success it also copies the
    /// avatar from CEOAvatarBuilderUI, so that Instance must already be assigned.
    /// </summary>
    private bool VerifyPlayerCEONameInput() {
        if (CEOFirstNameInputText.text.Equals("")) {
            errorMessage = "No name?";
            return false;
        }
        if (CEOFirstNameInputText.text.Equals("No name?")) {
            errorMessage = "No name?";
            return false;
        }
        CEOFirstNameInput.GetComponent<Image>().color = originalColor;
        SetPlayerFirstName(CEOFirstNameInputText.text);
        SetPlayerLastName(CEOLastNameInputText.text);
        CEOAvatarBuilderUI.Instance.SetPlayerAppearance();
        return true;
    }

    /// <summary>
    /// Stores the marker position in the profile only when a marker exists; without one nothing is
    /// written.
    /// </summary>
    private bool VerifyAirportLocationInput() {
        if (!mapController.MapMarkerExists()) {
            return false;
        }
        SetAirportLocation(mapController.GetAirportLocationMapMarkerPosition());
        return true;
    }

    /// <summary>
    /// Apart from empty text and the error messages, a name of four characters or fewer fails:
    /// "Oslo" is rejected and "Bergen" passes.
    /// </summary>
    private bool VerifyAirportNameInput() {
        if (airportNameInputText.text.Equals("")) {
            errorMessage = "Your airport needs a name!";
            return false;
        }
        if (airportNameInputText.text.Equals("Your airport needs a name!")) {
            errorMessage = "Your airport needs a name!";
            return false;
        }
        if (airportNameInputText.text.Length <= 4) {
            errorMessage = "Your airport needs a longer name.";
            return false;
        }
        if (airportNameInputText.text.Equals("")) {
            errorMessage = "Your airport needs a longer name.";
            return false;
        }
        if (airportNameInputText.text.Equals("Your airport needs a longer name.")) {
            errorMessage = "Your airport needs a longer name.";
            return false;
        }
        airportNameInput.GetComponent<Image>().color = originalColor;
        SetPlayerAirportName(airportNameInputText.text);
        return true;
    }

    /// <summary>
    /// The += and -= inside the call change airportLogoIndex first, and then CheckArrayBounds wraps
    /// it. With three logos, index 2 moved right becomes 3 and wraps to 0, and index 0 moved left
    /// becomes -1 and wraps to 2. The new sprite is then shown and the index stored in the profile.
    /// </summary>
    private void CycleAirportLogo(Enums.DirectionNonCompass direction) {
        switch (direction) {
            case Enums.DirectionNonCompass.Right:
                airportLogoIndex = CheckArrayBounds(airportLogoIndex += 1, Singleton<DataPlaceholder>.Instance.airportLogos.Length);
                break;
            case Enums.DirectionNonCompass.Left:
                airportLogoIndex = CheckArrayBounds(airportLogoIndex -= 1, Singleton<DataPlaceholder>.Instance.airportLogos.Length);
                break;
        }
        airportLogoImage.sprite = Singleton<DataPlaceholder>.Instance.airportLogos[airportLogoIndex];
        SetPlayerAirportLogoIndex(airportLogoIndex);
    }

    /// <summary>
    /// The length check accepts exactly three characters: "LH" and "OSLO" both fail it.
    /// </summary>
    private bool VerifyAirportIATAInput() {
        if (airportIATAInputText.text.Equals("")) {
            errorMessage = "Your airport needs an IATA code!";
            return false;
        }
        if (airportIATAInputText.text.Equals("Your airport needs an IATA code!")) {
            errorMessage = "Your airport needs an IATA code!";
            return false;
        }
        if (airportIATAInputText.text.Length < 3 || airportIATAInputText.text.Length > 3) {
            errorMessage = "The IATA code must be a three letter code!";
            return false;
        }
        if (airportIATAInputText.text.Equals("The IATA code must be exactly three letters!")) {
            errorMessage = "The IATA code must be exactly three letters!";
            return false;
        }
        airportIATAInput.GetComponent<Image>().color = originalColor;
        SetPlayerAirportIATACode(airportIATAInputText.text);
        return true;
    }

    #region difficulty settings
    /// <summary>
    /// The slider value is truncated to an int, and only 0 to 3 match a case, so any other value
    /// leaves the labels and the stored difficulty unchanged. Each case stores the difficulty in
    /// the profile as well as setting both labels.
    /// </summary>
    public void UpdateDifficultyTexts() {
        switch ((int)difficultySettingSlider.value) {
            case 0:
                SetDifficultySetting(Enums.DifficultySetting.Easy);
                difficultySettingText.text = "AIRPORT MANAGEMENT MODE: EASY";
                difficultyDescriptionText.text = easyDifficultyDescriptionText;
                break;
            case 1:
                SetDifficultySetting(Enums.DifficultySetting.Moderate);
                difficultySettingText.text = "AIRPORT MANAGEMENT MODE: MODERATE";
                difficultyDescriptionText.text = moderateDifficultyDescriptionText;
                break;
            case 2:
                SetDifficultySetting(Enums.DifficultySetting.Difficult);
                difficultySettingText.text = "AIRPORT MANAGEMENT MODE: DIFFICULT";
                difficultyDescriptionText.text = difficultDifficultyDescriptionText;
                break;
            case 3:
                SetDifficultySetting(Enums.DifficultySetting.Extreme);
                difficultySettingText.text = "AIRPORT MANAGEMENT MODE: EXTREME";
                difficultyDescriptionText.text = extremeDifficultyDescriptionText;
                break;
        }
    }
    #endregion

    #endregion

    #region launch sequence methods
    /// <summary>
    /// Restores the default tints, empties the four text fields, moves the slider back to easy,
    /// clears the three completion flags and the map, and blanks the profile values that these
    /// panels write.
    /// </summary>
    public void ResetLaunchSequence() {
        CEOFirstNameInput.GetComponent<Image>().color = originalColor;
        airportNameInput.GetComponent<Image>().color = originalColor;
        airportIATAInput.GetComponent<Image>().color = originalColor;
        setAirportLocationContinueButton.image.color = originalButtonImageColor; // reset the button color since it may be set to 'failed color' at this point

        // Clear the input fields
        CEOFirstNameInputField.text = string.Empty;
        CEOLastNameInputField.text = string.Empty;
        airportNameInputField.text = string.Empty;
        airportIATAInputField.text = string.Empty;

        difficultySettingSlider.value = 0; // reset to easy mode

        createCEOCompleted = false;
        setAirportLocationCompleted = false;
        createAirportCompleted = false;

        mapController.ResetMap();

        // Clear the player customization variables set by the user
        SetPlayerFirstName(string.Empty);
        SetPlayerLastName(string.Empty);
        SetAirportLocation(Vector2.zero);
        SetPlayerAirportName(string.Empty);
        SetPlayerAirportIATACode(string.Empty);
        SetDifficultySetting(Enums.DifficultySetting.Easy);
    }

    /// <summary>
    /// Any index at or past the end becomes 0, and any negative index becomes the last slot: with
    /// length 4, 4 becomes 0 and -1 becomes 3. With length 0 it returns 0, which is still out of
    /// range, so callers need a non-empty array.
    /// </summary>
    private int CheckArrayBounds(int arrayIndex, int lenght) {
        if (arrayIndex >= lenght) {
            return 0;
        }
        else if (arrayIndex <= -1) {
            return lenght - 1;
        }
        return arrayIndex;
    }

    /// <summary>
    /// Clears the failure tint from the location continue button without resetting the rest of the
    /// sequence.
    /// </summary>
    public void ResetSetAirportLocationContinueButtonColor() {
        setAirportLocationContinueButton.image.color = originalButtonImageColor; // reset color
    }
    #endregion

    #region set new player data variables
    /// <summary>
    /// Each setter below writes one field of MainMenuWorldController's newPlayerSessionProfileData,
    /// the shared record that collects the new game's choices.
    /// </summary>
    private void SetPlayerFirstName(string input) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerFirstName = input;
    }

    private void SetPlayerLastName(string input) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerLastName = input;
    }

    private void SetAirportLocation(Vector2 coordinates) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerAirportLocation = new Vector2(coordinates.x, coordinates.y);
    }

    private void SetPlayerAirportName(string input) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerAirportName = input;
    }

    private void SetPlayerAirportLogoIndex(int input) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerAirportLogoIndex = input;
    }

    private void SetPlayerAirportIATACode(string input) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerAirportIATACode = input;
    }

    private void SetDifficultySetting(Enums.DifficultySetting difficultySetting) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerDifficultySetting = difficultySetting;
    }

    private void SetSandbox(bool value) {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.sandbox = value;
    }
    #endregion
}
