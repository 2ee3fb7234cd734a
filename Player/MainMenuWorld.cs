// The MainMenuWorld scene, built in code.
using UnityEngine;
using UnityEngine.UI;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the main menu scene in a fixed order: camera, data placeholders, the session
        /// carrier, sky and aircraft, audio, and last the canvas. The canvas comes last, so its
        /// controller and panels are created after every object they could look up. Each
        /// component's inspector values are written right after the component is created.
        /// </summary>
        public static void BuildMainMenuWorld()
        {
            // The MainCamera tag is what Camera.main looks for, so code that reaches the camera
            // through Camera.main finds this one.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            // An orthographic camera suits this scene, whose sky, clouds and aircraft are flat
            // sprites.
            camera.AddComponent<Camera>().orthographic = true;

            // Data: cursor, airport logos, the CEO photo parts and colours, dialog button colours
            var data = Create("DataPlaceholder", null, typeof(DataPlaceholder), typeof(DataPlaceholderPerson), typeof(DataPlaceholderColors));
            var placeholder = data.GetComponent<DataPlaceholder>();
            // A blank 32 by 32 texture fills the cursor slot, so the field is never null.
            placeholder.normalCursor = new Texture2D(32, 32);
            // Four blank sprites make the logo list, so a logo index runs from 0 to 3.
            placeholder.airportLogos = BlankSprites(4);
            var person = data.GetComponent<DataPlaceholderPerson>();
            // Three skin tones, light to dark, and three hair colours, dark to fair. A colour
            // index from 0 to 2 is valid for both arrays.
            person.personSkinColor = new[] { new Color(1f, 0.86f, 0.75f), new Color(0.8f, 0.6f, 0.45f), new Color(0.45f, 0.3f, 0.2f) };
            person.hairColors = new[] { new Color(0.1f, 0.08f, 0.05f), new Color(0.45f, 0.3f, 0.15f), new Color(0.9f, 0.8f, 0.5f) };
            // Every photo part list below gets three blank sprites. Each avatar part therefore has
            // three entries, the same count as the skin and hair colours.
            person.personPhotoFacesFemale = BlankSprites(3);
            person.personPhotoFacesMale = BlankSprites(3);
            person.personPhotoHairsFemale = BlankSprites(3);
            person.personPhotoHairsMale = BlankSprites(3);
            person.personPhotoNoses = BlankSprites(3);
            person.personPhotoMouthsFemale = BlankSprites(3);
            person.personPhotoMouthsMale = BlankSprites(3);
            person.personPhotoEyes = BlankSprites(3);
            person.personPhotoClothesNonColorableFemale = BlankSprites(3);
            person.personPhotoClothesNonColorableMale = BlankSprites(3);
            person.personPhotoClothesColorable = BlankSprites(3);
            var colors = data.GetComponent<DataPlaceholderColors>();
            // The three-argument Color constructor leaves alpha at 1, so both button colours are
            // fully opaque.
            colors.flatGreenColor = new Color(0.18f, 0.8f, 0.44f);
            colors.flatRedColor = new Color(0.91f, 0.3f, 0.24f);

            // The object that carries the new-game profile or the save name over to SandboxWorld
            Create("PlayerSessionProfileDataObject", null, typeof(MainMenuWorldLoadHandler));

            // Sky, clouds and the loading screen
            var environment = Create("Environment", null, typeof(MainMenuWorldEnvironmentController)).GetComponent<MainMenuWorldEnvironmentController>();
            // Sun, sky, clouds and loading background are children of the environment, so they
            // move and are found under its transform.
            Create("Sun", environment.transform, typeof(Light));
            Create("Sky", environment.transform, typeof(SpriteRenderer));
            Create("Clouds", environment.transform);
            // The loading background starts fully transparent (Color.clear) and does not hide the
            // sky. The black loadingScreenBackgroundColor set below is a separate value held by
            // the controller.
            Create("LoadingScreenBackground", environment.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = Color.clear;
            // Four sky colours, one per part of the day: warm morning, light blue day, reddish
            // dawn, dark blue night.
            environment.skyMorningColor = new Color(0.98f, 0.8f, 0.6f);
            environment.skyDayColor = new Color(0.55f, 0.78f, 0.95f);
            environment.skyDawnColor = new Color(0.95f, 0.55f, 0.4f);
            environment.skyNightColor = new Color(0.1f, 0.12f, 0.25f);
            // A target of about twenty clouds, each made from the cloud prefab below.
            environment.circaNbrOfClouds = 20;
            // The cloud template carries a SpriteRenderer and its own cloud controller, so each
            // copy the environment makes can move and tint itself.
            environment.cloudPrefab = Prefab("Cloud", typeof(SpriteRenderer), typeof(MainMenuWorldCloudController));
            environment.regularCloudColor = Color.white;
            // The three cloud tints differ only in alpha: 1, 0.7 and 0.4.
            environment.slightlyTransparentCloudColor = new Color(1f, 1f, 1f, 0.7f);
            environment.veryTransparentCloudColor = new Color(1f, 1f, 1f, 0.4f);
            environment.loadingScreenBackgroundColor = Color.black;
            // An aircraft crossing the sky (in screen pixels, as the clouds), its trail shown while it flies
            var aircraft = Create("Aircraft", environment.transform, typeof(SpriteRenderer), typeof(MainMenuWorldAircraftController));
            // The speed is in screen pixels, as the comment above says, like the clouds.
            aircraft.GetComponent<MainMenuWorldAircraftController>().movementSpeed = 400f;
            // The trail object is created inactive, so no trail shows before the aircraft starts
            // its flight.
            Create("Effects", aircraft.transform, typeof(TrailRenderer)).SetActive(false);

            // Soundtrack, terminal ambiance and the random aircraft and announcement effects
            var audio = Create("Audio", null, typeof(MainMenuWorldAudioController)).GetComponent<MainMenuWorldAudioController>();
            // The soundtrack and the terminal ambiance loop from the start (play on awake); the controller fades them in.
            foreach (string source in new[] { "Soundtrack", "TerminalAmbiance" })
            {
                // One looping source per name, each a child of the audio controller:
                // SoundtrackAudioSource and TerminalAmbianceAudioSource.
                var loop = Create(source + "AudioSource", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
                // Volume starts at 0, so the controller's fade-in begins from silence.
                loop.volume = 0f;
                loop.loop = true;
                // Each loop gets a 180-second clip built by MenuClip.
                loop.clip = MenuClip(source, 180);
            }
            // The split-flap source sits directly under the audio controller. The two
            // random-effect sources are grouped under AmbianceAudioSources.
            Create("SplitFlapAudioSource", audio.transform, typeof(AudioSource));
            Transform ambiance = Create("AmbianceAudioSources", audio.transform).transform;
            Create("AircraftFlightAudioSource", ambiance, typeof(AudioSource));
            Create("TerminalAnnouncementEffectAudioSource", ambiance, typeof(AudioSource));
            // The field name is used as the controller declares it. There are two flight clips of
            // 20 and 25 seconds and two announcements of 8 and 10 seconds.
            audio.allAircraftFlighEffectAudioClips = new() { MenuClip("AircraftFlight1", 20), MenuClip("AircraftFlight2", 25) };
            audio.allTerminalAnnouncementAudioClips = new() { MenuClip("TerminalAnnouncement1", 8), MenuClip("TerminalAnnouncement2", 10) };

            // The canvas with the menu controller and its panels
            var canvas = Create("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(MainMenuWorldController));
            // The main menu panel and the creation panel are siblings under the canvas, each with
            // its own Animator.
            BuildMainMenuPanel(canvas.transform);
            BuildAirportCreationMenuPanel(canvas.transform);
            // LoadingText is a child of a plain Background object on the canvas.
            MenuText(Create("Background", canvas.transform).transform, "LoadingText");

            // The dialog holds one message text and four buttons, which differ only by name.
            Transform dialog = Create("DialogPanel", canvas.transform, typeof(DialogPanel)).transform;
            MenuText(dialog, "MessageText");
            foreach (string name in new[] { "OKButton", "YesButton", "NoButton", "CloseButton" }) MenuButton(dialog, name);
        }

        // The split-flap menu: its nine buttons and the saves panels
        private static void BuildMainMenuPanel(Transform canvas)
        {
            // The split-flap menu panel carries its UI script and an Animator on the same object.
            var panel = Create("MainMenuPanel", canvas, typeof(MainMenuUI), typeof(Animator));
            var menu = panel.GetComponent<MainMenuUI>();
            // The black and white tile faces are both blank sprites.
            menu.flipTileBlackSprite = BlankSprite();
            menu.flipTileWhiteSprite = BlankSprite();
            // The buttons sit two levels down: MainMenuPanel/MainStartMenu/MainMenuButtons.
            Transform buttons = Create("MainMenuButtons", Create("MainStartMenu", panel.transform).transform).transform;
            // Nine rows are created in this order, top to bottom. Standard and highlight text are
            // the same upper-case label.
            FlipRowButton(buttons, "LaunchAirportButton", "LAUNCH AIRPORT");
            FlipRowButton(buttons, "ContinueAirportButton", "CONTINUE AIRPORT");
            FlipRowButton(buttons, "DeleteAirportButton", "DELETE AIRPORT");
            FlipRowButton(buttons, "GameplaySettingsButton", "GAMEPLAY SETTINGS");
            FlipRowButton(buttons, "GraphicsSettingsButton", "GRAPHICS SETTINGS");
            FlipRowButton(buttons, "AudioSettingsButton", "AUDIO SETTINGS");
            FlipRowButton(buttons, "CreditsButton", "CREDITS");
            FlipRowButton(buttons, "WebsiteButton", "WEBSITE");
            FlipRowButton(buttons, "QuitButton", "QUIT");

            Transform subPanels = Create("MainMenuSubPanels", panel.transform).transform;
            // One load-entry template serves both saves panels. It has a Text child for the save
            // name and a LastSave child.
            GameObject loadContainer = Prefab("LoadContainer", typeof(Image), typeof(Button), typeof(LoadContainerUI));
            MenuText(loadContainer.transform, "Text");
            MenuText(loadContainer.transform, "LastSave");
            // A persistent listener is stored in the button's serialized event. Each copy made
            // from the template therefore calls SetAsSelected on its own LoadContainerUI.
            loadContainer.GetComponent<Button>().onClick.AddPersistentListener(loadContainer.GetComponent<LoadContainerUI>().SetAsSelected);
            // The two saves panels are built the same way. They differ only in the action button's
            // name and the panel script, which both get the same template.
            SavesPanel(subPanels, "ContinueGamePanel", "LoadButton").AddComponent<ContinueGamePanel>().loadContainer = loadContainer;
            SavesPanel(subPanels, "DeleteGamePanel", "DeleteButton").AddComponent<DeleteGamePanel>().loadContainer = loadContainer;
        }

        // The new-airport sequence: CEO, airport location on the map, airport name, logo and difficulty
        private static void BuildAirportCreationMenuPanel(Transform canvas)
        {
            // The creation sequence panel also carries an Animator beside its UI script.
            var panel = Create("AirportCreationMenuPanel", canvas, typeof(AirportCreationMenuUI), typeof(Animator));
            var creation = panel.GetComponent<AirportCreationMenuUI>();
            // Input frames show white normally and a light red when an entry is refused.
            creation.originalColor = Color.white;
            creation.inputFailedColor = new Color(1f, 0.55f, 0.55f);

            // The CEO step is left active. The location and airport steps below are switched off,
            // so the sequence opens on the CEO step.
            Transform ceo = Create("CreateCEOPanel", panel.transform).transform;
            MenuInput(ceo, "CEOFirstName");
            MenuInput(ceo, "CEOLastName");
            MenuButton(ceo, "ContinueButton");
            Transform photo = Create("AvatarPhoto", Create("CEOAvatarBuilder", ceo, typeof(CEOAvatarBuilderUI)).transform).transform;
            // UI images draw in sibling order, so Clothes is at the back and Hair is drawn over
            // the face, eyes, nose and mouth.
            foreach (string part in new[] { "Clothes", "Face", "Eyes", "Nose", "Mouth", "Hair" }) Create(part, photo, typeof(Image));
            // A forward and a back button per part: each sets the direction, then cycles its part (persistent listeners, in this order)
            var avatar = photo.parent.GetComponent<CEOAvatarBuilderUI>();
            // Eight parts times two directions gives sixteen buttons, all children of the avatar
            // builder.
            foreach (string part in new[] { "hair", "hairColor", "face", "skinColor", "eyes", "nose", "mouth", "clothes" })
                foreach (var (direction, name) in new[] { ("forward", "ForwardButton"), ("backward", "BackButton") })
                {
                    // The first letter is upper-cased and the button suffix appended. For example,
                    // "hairColor" with "ForwardButton" gives "HairColorForwardButton".
                    var onClick = Create(char.ToUpper(part[0]) + part.Substring(1) + name, avatar.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick;
                    // Persistent calls run in the order they were added. The direction is
                    // therefore set before CycleAvatarObject reads it for the same click.
                    onClick.AddPersistentListener(avatar.SetButtonDirection, direction);
                    onClick.AddPersistentListener(avatar.CycleAvatarObject, part);
                }

            var location = Create("SetAirportLocationPanel", panel.transform);
            // Switched off until the CEO step is passed.
            location.SetActive(false);
            Map(location.transform);
            MenuButton(location.transform, "ContinueButton");

            var airport = Create("CreateAirportPanel", panel.transform);
            // Switched off until the location step is passed.
            airport.SetActive(false);
            MenuInput(airport.transform, "AirportName");
            MenuInput(airport.transform, "AirportIATA");
            Transform logo = Create("AirportLogo", airport.transform).transform;
            Create("LogoImage", logo, typeof(Image));
            MenuButton(logo, "CycleAirportLogoRightButton");
            // The right and left logo buttons sit beside the logo image under AirportLogo.
            MenuButton(logo, "CycleAirportLogoLeftButton");
            Transform difficulty = Create("DifficultySetting", airport.transform).transform;
            MenuText(difficulty, "DifficultySettingText");
            var slider = Create("Slider", difficulty, typeof(Slider)).GetComponent<Slider>();
            // With the default minimum of 0 and whole numbers on, the slider gives four difficulty
            // steps: 0, 1, 2 and 3.
            slider.maxValue = 3f;
            slider.wholeNumbers = true;
            // This listener is added at run time, not persistently. It ignores the value and asks
            // the creation UI to redraw both difficulty texts.
            slider.onValueChanged.AddListener(value => creation.UpdateDifficultyTexts());
            MenuText(difficulty, "DifficultyDescriptionText");
            Create("SandboxToggle", difficulty, typeof(Toggle));
            MenuButton(airport.transform, "StartGameButton");

            // One cancel button on the panel itself serves all three steps.
            MenuButton(panel.transform, "CancelButton");
        }

        // The world map (Online Maps) with the MapController that shows it: the airport location here, the CEO and flight panels in SandboxWorld.
        private static GameObject Map(Transform parent)
        {
            // The map object is a UI rect that carries the map library's component, its UI image
            // control, its cache and the MapController.
            var map = Create("Map", parent, typeof(RectTransform), typeof(OnlineMaps), typeof(OnlineMapsUIImageControl), typeof(OnlineMapsCache), typeof(MapController));
            // A 1600 by 900 rect gives the map a 16:9 shape.
            map.GetComponent<RectTransform>().sizeDelta = new Vector2(1600f, 900f);
            MenuText(map.transform, "LoadingText");
            return map;
        }

        private static void FlipRowButton(Transform parent, string name, string text)
        {
            // Each row starts on the black colour. Standard and highlight text match, so hovering
            // does not change the label.
            var handler = Create(name, parent, typeof(Image), typeof(Button), typeof(FlipRowButtonHandler)).GetComponent<FlipRowButtonHandler>();
            handler.currentColor = Enums.ColorType.Black;
            handler.standardText = text;
            handler.highlightText = text;
            Transform row = Create("FlipRow", handler.transform, typeof(FlipRowHandler)).transform;
            // Thirty-two tiles per row, each with its own Text. "GAMEPLAY SETTINGS", the longest
            // label here, uses 17 of them.
            for (int i = 0; i < 32; i++) MenuText(Create("FlipTile", row, typeof(Image), typeof(FlipTileUI)).transform, "Text");
        }

        private static GameObject SavesPanel(Transform parent, string name, string actionButton)
        {
            var panel = Create(name, parent);
            // Scroll View/Viewport/Content is a scroll view's usual nesting; Content is the
            // deepest child.
            Create("Content", Create("Viewport", Create("Scroll View", panel.transform).transform).transform);
            MenuButton(panel.transform, "CancelButton");
            // The panel's own action button is named by the caller, "LoadButton" or
            // "DeleteButton".
            MenuButton(panel.transform, actionButton);
            return panel;
        }

        // A named field: its frame (an Image that turns red on a wrong entry) and the InputField showing its text
        private static void MenuInput(Transform parent, string name)
        {
            // The InputField is a child of the named frame, and its Text sits on the same object.
            var field = Create("InputField", Create(name, parent, typeof(Image)).transform, typeof(Text), typeof(InputField));
            // The field's textComponent points to that Text, so typed text is shown there.
            field.GetComponent<InputField>().textComponent = field.GetComponent<Text>();
        }

        private static void MenuButton(Transform parent, string name) => Create(name, parent, typeof(Image), typeof(Button));

        private static void MenuText(Transform parent, string name) => Create(name, parent, typeof(Text));

        /// <summary>
        /// Samples per channel are seconds times 44,100, in stereo at 44.1 kHz, not streamed. For
        /// example, 180 seconds gives 7,938,000 samples.
        /// </summary>
        private static AudioClip MenuClip(string name, int seconds) => AudioClip.Create(name, seconds * 44100, 2, 44100, false);
    }
}
