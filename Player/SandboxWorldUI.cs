// The SandboxWorld user interface: the UIController with the panels that InitializeUI and the panels' own
// Awake/Initialize methods look up, described as child paths ("A/B:Text,Button"; "A/{B,C}:Button" for several).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Cache that maps a component class name to its type. ComponentType fills it on its first
        /// call and every later lookup reuses it. When a short class name is already taken by an
        /// earlier type, the later type is stored only under its full name.
        /// </summary>
        private static Dictionary<string, Type> componentTypes;
        // The light and dark backgrounds that the rows of a list alternate between.
        private static readonly (Color, Color) listRowColors = (new Color(0.93f, 0.93f, 0.93f), new Color(0.85f, 0.85f, 0.85f));

        /// <summary>
        /// Builds the whole sandbox interface from nothing, with one builder method per area, all
        /// working through Node and Tree so that a path made twice is reused rather than
        /// duplicated. The order holds a dependency: the notifications panel (BuildTopPanel) and
        /// the dashboard with its row prefab (BuildManagementPanel) must both exist before the step
        /// that copies that prefab, so those two calls have to stay ahead of it.
        /// </summary>
        private static void BuildSandboxUI()
        {
            // The root of the interface carries the UIController, and the canvas and the
            // SpeechBubble and ConnectionLines nodes hang under it.
            var ui = Create("UserInterface", null, typeof(UIController)).transform;
            // The canvas is created with a RectTransform, so every node Node adds beneath it also
            // gets a RectTransform. The RectTransform casts in BuildFlightPlannerPanel and the
            // description panel's rectTrans rely on this.
            var canvas = Create("Canvas", ui, typeof(RectTransform), typeof(Canvas)).transform;
            // The menu panels node is kept because BuildManagementPanel and
            // BuildFlightPlannerPanel put their windows under it, while the other panels sit
            // directly on the canvas.
            var menus = Node(canvas, "MenuPanels");
            BuildTopPanel(canvas);
            Node(canvas, "FundsUpdateTransform");
            // A spec that starts with a colon has an empty path, so Tree adds BottomPanelUI to
            // BottomPanel itself. Each of the four build buttons gets an Image from Tree's Button
            // rule before its Button.
            Tree(Node(canvas, "BottomPanel"), "BuildButtons/{StructuresButton,InfrastructureButton,ItemsButton,AreasButton}:Button", ":BottomPanelUI");
            // PlaceablePanelUI and UpgradeButtonController go on PlaceablePanel itself after its
            // four category viewports, search field and result group are made. The search listener
            // below needs both the SearchField node and the PlaceablePanelUI made here.
            var placeable = Tree(Node(canvas, "PlaceablePanel"), "StructuresViewport", "InfrastructureViewport", "ItemsViewport", "AreasViewport", "SearchField:InputField",
                "SearchViewport/SearchPanel/SearchResultGroup", ":PlaceablePanelUI,UpgradeButtonController");
            placeablePanel = placeable;
            // Typing into the search field lists the build buttons whose search tags start with the text.
            placeable.Find("SearchField").GetComponent<InputField>().onValueChanged.AddPersistentListener(placeable.GetComponent<PlaceablePanelUI>().SearchButtons);
            // The upgrade buttons are those of SandboxWorldTerminal.cs, SandboxWorldBaggage.cs and SandboxWorldAirfield.cs (fuel).
            Tree(Node(canvas, "GameMenuPanel"), "{SaveGameButton,LoadGameButton,GameplaySettingsButton,GraphicsSettingsButton,AudioSettingsButton,QuitToMenuButton,QuitGameButton}:Button",
                ":Animator,GameMenuPanelUI");
            BuildDevelopmentPanel(canvas);
            BuildManagementPanel(menus);
            // The notifications panel lists notifications in the same rows as the dashboard.
            canvas.GetComponentInChildren<NotificationsPanelUI>(true).notificationContainerPrefab = canvas.GetComponentInChildren<DashboardPanelUI>(true).notificationContainerPrefab;
            // The flight planner goes under the same menus node as the management window, so the
            // two are siblings under MenuPanels.
            BuildFlightPlannerPanel(menus);
            // Adds the panels for a selected thing (colour picker, right-click options, object,
            // passenger, employee, asset and flight information) and the test-version labels.
            BuildObjectPanels(canvas);
            // Adds the dialogs and settings panels and their row prefabs. The GameMenuPanel
            // buttons made above have matching panels among them.
            BuildDialogs(canvas);
            BuildGameMessagePanel(canvas);
            // The selection canvas is a second root with its own Canvas, outside UserInterface.
            // Its SelectionImage gets an Image and a BubbleEffectHandler, and SelectionCanvas goes
            // on the root.
            Tree(Create("SelectionCanvas", null, typeof(RectTransform), typeof(Canvas)).transform, "SelectionImage:Image,BubbleEffectHandler", ":SelectionCanvas");
            // The line a connect tool draws from an object to the mouse, and a line for each connection of the selected object.
            Tree(Node(ui, "ConnectionLines"), "Lines", ":LineRenderer,ConnectionLineHandler").GetComponent<ConnectionLineHandler>().connectionLinePrefab =
                Prefab("ConnectionLine", typeof(LineRenderer));
            // The speech bubble sits under UserInterface, outside the canvas, and draws with
            // SpriteRenderers rather than UI Images. SpeechBubbleUI goes on the SpeechBubble node.
            Tree(Node(ui, "SpeechBubble"), "SpeechBubbleSprite:SpriteRenderer,Animator", "SpeechBubbleSprite/SpeechBubbleIcon:SpriteRenderer", ":SpeechBubbleUI");
            Create("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem)); // keeps the selected field that typed keys go to
        }

        /// <summary>
        /// Builds the top bar: the status bar with time, speed controls, money and panel buttons,
        /// plus the weather, flight schedule, notifications and GA panels beside it, each with an
        /// Animator and its UI component.
        /// </summary>
        private static void BuildTopPanel(Transform canvas)
        {
            // TopPanel is kept so that later steps can add to it: the forecast rows, then the
            // Animator and TopPanelUI that go on it last.
            var top = Node(canvas, "TopPanel");
            Tree(top, "CriticalNotificationDisplay:Text");
            // Each brace group becomes one path per item, so the TimeControl spec alone makes five
            // buttons. EmailButton lists Button, Text and Image; Tree's Button rule has already
            // added an Image, so the explicit Image is skipped. NotificationsBarUI is added after
            // the bar's three buttons exist, and the colon-only spec puts StatusBarUI on
            // StatusBar.
            Tree(Node(top, "StatusBar"), "TimeDisplay:BubbleEffectHandler", "TimeDisplay/{TimeText,WeekdayText,DateText}:Text", "TimeDisplay/SeasonIcon:Image",
                "TimeControl/{GameMenuButton,PauseTimeButton,NormalTimeButton,DoubleTimeButton,TripleTimeButton}:Button",
                "MoneyDisplay/{TotalFundsText,HourlyBalanceText}:Text", "PanelButtons/EmailButton:Button,Text,Image",
                "PanelButtons/{WeatherButton,FlightScheduleButton,GAButton}:Button", "PanelButtons/GAButton/OverlayImage:Image",
                "NotificationsBar/{GenericNotifiactionsButton,ContractsAndReportsButton,OperationsAndIncidentsButton}:Button,BubbleEffectHandler", "NotificationsBar:NotificationsBarUI", ":StatusBarUI");
            // WeatherPanel is made here with an empty ForecastList; the per-day rows are added to
            // the same node on the next lines.
            Tree(Node(top, "WeatherPanel"), "ConnectionStatus", "CurrentWeatherDisplay/WeatherIcon:Image",
                "CurrentWeatherDisplay/{ConditionText,TemperatureText,WindText,HumidityText,PrecipitationText}:Text", "ForecastList", ":Animator,WeatherPanelUI");
            // A row for each coming day of the 14-day forecast.
            string forecastDays = "ForecastList/{" + string.Join(",", Enumerable.Range(1, 13).Select(day => "Day" + day)) + "}/";
            // Each spec holds two brace groups. Tree expands the first, and its recursive call
            // expands the second, so the first spec makes 13 × 2 = 26 Text nodes and the second
            // makes 13 WeatherIcon Images. Find is used because Node already made WeatherPanel on
            // the line above.
            Tree(top.Find("WeatherPanel"), forecastDays + "{DayText,TemperatureText}:Text", forecastDays + "WeatherIcon:Image");
            // The schedule panel's arrivals and departures lists stay empty. FlightScheduleUI on
            // the panel root gets the row prefab next.
            var schedule = Tree(Node(top, "FlightSchedulePanel"), "TransformHolder", "ArrivalsDisplay/ArrivalsList", "DeparturesDisplay/DeparturesList", ":Animator,FlightScheduleUI");
            // Tree returns the prefab's root, which carries FlightScheduleContainerUI and five
            // Text children. Its GameObject becomes FlightScheduleUI's row prefab.
            schedule.GetComponent<FlightScheduleUI>().flightScheduleContainerPrefab = Tree(Prefab("FlightScheduleContainer", typeof(RectTransform)),
                "{FlightNbrText,DestinationText,GateText,TimeText,StatusText}:Text", ":FlightScheduleContainerUI").gameObject;
            // ContainerList/List is the notifications panel's list node. Its row prefab is copied
            // in BuildSandboxUI from the dashboard's once BuildManagementPanel has made it.
            Tree(Node(top, "NotificationsPanel"), "ContainerList/List", ":Animator,NotificationsPanelUI");
            Tree(Node(top, "GAPanel"), "MainPanel/ButtonPanel/{AcceptButton,RejectButton}:Button", "MainPanel/MainText:Text", ":Animator,GAPanelUI");
            // Animator and TopPanelUI go on TopPanel itself once all its child panels exist.
            Tree(top, ":Animator,TopPanelUI");
            // The floating funds text is a separate prefab with a RectTransform and a Text.
            top.GetComponent<TopPanelUI>().fundsText = Prefab("FundsText", typeof(RectTransform), typeof(Text));
            // Bind makes a child of TopPanel named defaultFundsTransform and assigns it by the
            // field's declared type. It throws ArgumentException if TopPanelUI has no field of
            // that name.
            Bind(top.GetComponent<TopPanelUI>(), "defaultFundsTransform");
        }

        /// <summary>
        /// Builds the debug panel: a five-column grid of action controls and a console with a log
        /// list, an input field and log-filter buttons, then DevelopmentPanelUI on the panel root.
        /// </summary>
        private static void BuildDevelopmentPanel(Transform canvas)
        {
            var development = Node(canvas, "DevelopmentPanel");
            // The group segments keep same-named controls apart. AirportGroup/DebugToggle and
            // BusinessGroup/DebugToggle are distinct nodes, as are the NeedsMaintenanceToggle of
            // the aircraft and vehicle spawn groups, because Node resolves each under a different
            // parent. Every Dropdown here also gets a Label caption, and every Slider a Fill
            // Area/Fill, from Tree's rules.
            Tree(Node(development, "ActionDisplay"),
                "Columns/Column1/PlayerInputGroup/{AllowKeyboardInputToggle,AllowMouseInputToggle,ShowUIToggle}:Toggle",
                "Columns/Column1/AirTrafficControlGroup/{IgnoreAllocationTimerToggle,AircraftTimeoutToggle}:Toggle", "Columns/Column1/AirTrafficControlGroup/ClearAircraftPathsButton:Button",
                "Columns/Column1/NodeGroup/{UnoccupyAllPersonNodesButton,UnoccupyAllRoadNodesButton,UnoccupyAllConveyorBeltNodesButton}:Button",
                "Columns/Column1/SpawnBaggageGroup/{SpawnAllPassengerBaggageButton,SpawnRandomBaggageButton}:Button",
                "Columns/Column2/DayStateGroup/{MorningButton,MiddayButton,AfternoonButton,EveningButton,NightButton}:Button",
                "Columns/Column2/WeatherGroup/{SimulateWeatherToggle,RainToggle,HailToggle,SleetToggle,SnowToggle,FogToggle,WindToggle}:Toggle",
                "Columns/Column2/WeatherGroup/{RegenerateWeatherButton,TriggerLightningStikeButton}:Button", "Columns/Column2/WeatherGroup/WeatherStateDropdown:Dropdown",
                "Columns/Column2/WeatherGroup/{PrecipitationIntensitySlider,PrecipitationTransitionDurationSlider}:Slider",
                "Columns/Column2/AirportGroup/DebugToggle:Toggle", "Columns/Column2/BusinessGroup/{DebugToggle,SandboxToggle}:Toggle",
                "Columns/Column2/RoadTrafficGroup/SpawnVehiclesToggle:Toggle",
                "Columns/Column3/SpawnAircraftGroup/{AircraftTypeDropdown,AirlineLiveryDropdown}:Dropdown",
                "Columns/Column3/SpawnAircraftGroup/{HasEmergencyToggle,NeedsMaintenanceToggle,LowFuelToggle}:Toggle", "Columns/Column3/SpawnAircraftGroup/SpawnAircraftButton:Button",
                "Columns/Column3/SpawnVehicleGroup/VehicleTypeDropdown:Dropdown", "Columns/Column3/SpawnVehicleGroup/{SpawnAtDepotToggle,NeedsMaintenanceToggle}:Toggle",
                "Columns/Column3/SpawnVehicleGroup/SpawnVehicleButton:Button",
                "Columns/Column3/SpawnStaffGroup/StaffTypeDropdown:Dropdown", "Columns/Column3/SpawnStaffGroup/SpawnInStaffRoomToggle:Toggle",
                "Columns/Column3/SpawnStaffGroup/{SpawnStaffButton,RegenerateAllStaffToolingButton,ClearStaffRoomOfAllowedEmployeeTypesButton,FireAllStaffButton}:Button",
                "Columns/Column3/SpawnPassengersGroup/{PassengerDirectionDropdown,PassengerLocationDropdown}:Dropdown",
                "Columns/Column3/SpawnPassengersGroup/{NeedsBathroomToggle,IsHungryToggle,IsTiredToggle,IsBoredToggle}:Toggle",
                "Columns/Column3/SpawnPassengersGroup/{SpawnPassengersButton,SendAllPassengersHomeButton}:Button",
                "Columns/Column4/ContractGroup/BusinessTypeDropdown:Dropdown", "Columns/Column4/ContractGroup/{AcceptRandomContractButton,RegenerateContractsButton}:Button",
                "Columns/Column4/JobTaskGroup/{ClearAllJobTasksButton,RegenerateContinuousJobTasksButton,CleanAllFloorsButton}:Button",
                "Columns/Column4/ConstructionGroup/{SimulateConstructionToggle,SimulateMaterialToggle}:Toggle",
                "Columns/Column4/ConstructionGroup/{SummonContractorsButton,DismissContractorsButton,RebuildAllObjectsButton}:Button",
                "Columns/Column4/FuelDepotGroup/{RestockFuelDepotsButton,DepleteFuelDepotsButton}:Button",
                "Columns/Column5/NotificationGroup/{NotificationTypeDropdown,SeverityTypeDropdown}:Dropdown",
                "Columns/Column5/NotificationGroup/{SendNotificationButton,DeleteNotificationButton}:Button", ":DevelopmentActionDisplayUI");
            // ConsoleDisplay carries both DevelopmentConsoleController and DevelopmentConsoleUI.
            // Tree returns ConsoleDisplay, and its UI component receives the log-row prefab and
            // the submit listener.
            var console = Tree(Node(development, "ConsoleDisplay"), "LogMessageList", "ConsoleInputField:InputField", "HeaderBar/{ShowLogsButton,ShowErrorsButton,ShowWarningsButton}:Button",
                ":DevelopmentConsoleController,DevelopmentConsoleUI").GetComponent<DevelopmentConsoleUI>();
            // Each log line is a single Text on a RectTransform.
            console.logMessageContainerPrefab = Prefab("LogMessage", typeof(RectTransform), typeof(Text));
            // A command typed into the console's field is run when it is submitted.
            console.transform.Find("ConsoleInputField").GetComponent<InputField>().onEndEdit.AddPersistentListener(console.AnalyzeConsoleInput);
            // DevelopmentPanelUI goes on the panel root only after both displays exist.
            Tree(development, ":DevelopmentPanelUI");
        }

        /// <summary>
        /// Builds the management window under the menu panels. It makes the seven tab buttons, one
        /// panel per tab, and the row prefabs those panels list, and wires the e-mail panel's
        /// clicks. The economy and operations tabs are built by their own methods, and
        /// ManagementPanelController goes on the root last.
        /// </summary>
        private static void BuildManagementPanel(Transform menus)
        {
            var management = Node(menus, "ManagementPanel");
            // The seven tab buttons along MainTopPanel each get an Image and a Button.
            Tree(management, "MainTopPanel/{CEOButton,DashboardButton,EmailButton,EconomyButton,StaffButton,OperationsButton,ManualsButton}:Button");
            // The CEO panel holds two groups of eight value Texts, one for the CEO and one for the
            // airport, plus the airport logo.
            Tree(Node(management, "CEOPanel"),
                "CEOInformationDisplay/{FullNameValueText,AgeValueText,NationalityValueText,HomeCityValueText,BoardApprovalValueText,CurrentSalaryValueText,TotalSalaryEarnedValueText,PeopleCurrentlyManagingValueText}:Text",
                "AirportInformationDisplay/{AirportNameValueText,ClosestCityValueText,CountryValueText,ContinentValueText,OverallAirportApprovalValueText,TotalRunwaysValueText,TotalAirportWorthValueText,TotalCompanyNetWorthValueText}:Text",
                "AirportLogo:Image", ":CEOPanelUI");
            Map(management.Find("CEOPanel"));
            // Tree returns the dashboard node, whose DashboardPanelUI gets the notification row
            // prefab. BuildSandboxUI later copies the same prefab to the notifications panel.
            // Within the row, SymbolIcon, SeverityIcon and TimeIcon are reused by later specs, so
            // each icon frame holds an inner Icon or Text child.
            Tree(Node(management, "DashboardPanel"), "WelcomeText:Text", "EmailAppPanel:Button", "EmailAppPanel/EmailStatusText:Text",
                "WeatherAppPanel/{TimeText,DateText,CurrentTemperatureText,CurrentStateText,AirportNameText}:Text", "WeatherAppPanel/CurrentStateIcon:Image", "WeatherAppPanel/ConnectionStatus",
                "BudgetAppPanel/IncomeDisplay/IncomeValueText:Text", "BudgetAppPanel/OutcomeDisplay/OutcomeValueText:Text", "BudgetAppPanel/BalanceDisplay/BalanceValueText:Text",
                "DataAppPanel/{EmployeesDisplay,PassengersDisplay,BaggageDisplay,LandingAircraftsDisplay,ParkedAircraftsDisplay,DepartingAircraftsDisplay}:Text",
                "DataAppPanel/ApprovalRatings/Airport/AirportRatingValueText:Text", "DataAppPanel/ApprovalRatings/Passengers/PassengersRatingValueText:Text",
                "DataAppPanel/ApprovalRatings/Airlines/AirlinesRatingValueText:Text", "DataAppPanel/ApprovalRatings/GA/GARatingValueText:Text",
                "DataAppPanel/ApprovalRatings/ApprovalRatingIconImage:Image", "OperationsAppPanel/OperationsDisplay/ContainerList", ":DashboardPanelUI")
                .GetComponent<DashboardPanelUI>().notificationContainerPrefab = Tree(Prefab("NotificationContainer", typeof(RectTransform), typeof(Image)),
                "IconRow/{SymbolIcon,SeverityIcon,TimeIcon}:Image", "IconRow/SymbolIcon/Icon:Image", "IconRow/SeverityIcon/Icon:Text", "IconRow/TimeIcon/Text:Text",
                "ButtonRow/{LocateButton,ClearButton}:Button", "NotificationText:Text", ":NotificationContainerUI").gameObject;
            // The e-mail panel's component is fetched once, so the search listener and all eight
            // OnClick wirings below target the same EmailPanelUI.
            var email = Tree(Node(management, "EmailPanel"), "EmailDisplay/EmailViewport/EmailList", "TopPanel/{InboxButton,SavedMessagesButton,TrashButton}:Button",
                "HeaderButtons/SearchField:InputField", "HeaderButtons/EmptyTrashButton:Button",
                "SelectedEmailPanel/SelectedEmail/TextArea/{ToText,FromText,SubjectText,MessageText1,MessageText2,SignatureText}:Text",
                "SelectedEmailPanel/SelectedEmail/TextArea/Image:Image,LayoutElement", "SelectedEmailPanel/ActionBar/{SentTimeText,SentDateText}:Text",
                "SelectedEmailPanel/ActionBar/{ReturnButton,FlagButton,SaveButton,TrashButton}:Button", ":EmailPanelUI").GetComponent<EmailPanelUI>();
            // The folder tabs, the empty-trash button and the opened e-mail's action bar; the search field filters the listed e-mails as it is typed into.
            email.transform.Find("HeaderButtons/SearchField").GetComponent<InputField>().onValueChanged.AddPersistentListener(email.SearchEmails);
            // OnClick calls GetComponent on the result of Find, so a path that matches no spec of
            // the Tree call above throws a NullReferenceException.
            OnClick(email.transform, "TopPanel/InboxButton", email.DisplayInbox);
            OnClick(email.transform, "TopPanel/SavedMessagesButton", email.DisplaySaved);
            OnClick(email.transform, "TopPanel/TrashButton", email.DisplayTrash);
            OnClick(email.transform, "HeaderButtons/EmptyTrashButton", email.EmptyTrash);
            OnClick(email.transform, "SelectedEmailPanel/ActionBar/ReturnButton", email.GoBack);
            OnClick(email.transform, "SelectedEmailPanel/ActionBar/FlagButton", email.FlagSelectedEmail);
            OnClick(email.transform, "SelectedEmailPanel/ActionBar/SaveButton", email.SaveSelectedEmail);
            OnClick(email.transform, "SelectedEmailPanel/ActionBar/TrashButton", email.TrashSelectedEmail);
            // An e-mail's row in the list (a click opens it); its flag, read and trash buttons show while the pointer is over it.
            var emailContainer = Tree(Prefab("EmailContainer", typeof(RectTransform), typeof(Image)), "{SubjectText,FromText,SentTimeText,SentDateText,MessageText}:Text",
                "{FlagButton,MarkAsUnReadButton,TrashButton}:Button", ":EmailContainerUI").GetComponent<EmailContainerUI>();
            // These listeners point at the row's own EmailContainerUI, so they belong to the row
            // prefab rather than to the e-mail panel.
            OnClick(emailContainer.transform, "FlagButton", emailContainer.FlagUnflagEmail);
            OnClick(emailContainer.transform, "MarkAsUnReadButton", emailContainer.MarkEmailAsReadUnread);
            OnClick(emailContainer.transform, "TrashButton", emailContainer.TrashEmail);
            // The row becomes the e-mail panel's prefab only after its three buttons are wired.
            email.emailContainerPrefab = emailContainer.gameObject;
            // BuildEconomyPanel receives the new EconomyPanel node and fills its budget, loans,
            // contract and procurement panels.
            BuildEconomyPanel(Node(management, "EconomyPanel"));
            // Each of the seven board seats gets NameText and TitleText and an ExecutiveUI on the
            // seat node, and BoardPanelUI goes on BoardPanel after them. The chained assignment
            // gives StaffPanelUI its employee row prefab, whose PersonPhoto is built from separate
            // face-part Images.
            Tree(Node(management, "StaffPanel"), "EmployeeDisplay/EmployeeViewport/EmployeeList", "HeaderButtons/{StaffButton,ApplicantsButton,BoardButton}:Button",
                "BoardPanel/ExecutiveSlotPanel:Text", "BoardPanel/{CEO,CFO,CIO,COO,HRDirector,ProcurementDirector,StrategyDirector}/{NameText,TitleText}:Text",
                "BoardPanel/{CEO,CFO,CIO,COO,HRDirector,ProcurementDirector,StrategyDirector}:ExecutiveUI", "BoardPanel:BoardPanelUI", ":StaffPanelUI")
                .GetComponent<StaffPanelUI>().employeeContainerPrefab = Tree(Prefab("EmployeeContainer", typeof(RectTransform), typeof(Image)),
                "PersonPhoto/Head/{Face,Eyes,Mouth,Nose,Hair}:Image", "PersonPhoto/{Clothes,Frame}:Image", "PersonPhoto:PersonPhotoUI",
                "{NameText,TypeText,SalaryClaimText,IDNbrText,HiringDateText,ActivityText}:Text", "Background:Image", "{LocateEmployeeButton,SetEmploymentButton}:Button",
                "SetEmploymentButton/Text:Text", ":EmployeeContainerUI").gameObject;
            // BuildOperationsPanel receives the new OperationsPanel node and fills its overview,
            // job task and construction panels.
            BuildOperationsPanel(Node(management, "OperationsPanel"));
            // ListColorAlternater goes on both the course list and the step list. Tree returns
            // ManualsPanel, whose ManualsPanelUI gets the two row prefabs below.
            var manuals = Tree(Node(management, "ManualsPanel"), "HeaderText:Text", "ReturnButton:Button", "TutorialBranchesDisplay:ListColorAlternater",
                "TutorialStepsDisplay/TutorialStepsViewport/TutorialStepsList:ListColorAlternater", ":ManualsPanelUI").GetComponent<ManualsPanelUI>();
            // Passing true includes inactive children, so both alternaters get the shared light
            // and dark row colours.
            foreach (var alternater in manuals.GetComponentsInChildren<ListColorAlternater>(true))
                (alternater.color1, alternater.color2) = listRowColors;
            // A course (tutorial branch) with its completion bar, and a step of the opened course.
            manuals.tutorialBranchContainerPrefab = Tree(Prefab("TutorialBranchContainer", typeof(RectTransform), typeof(Image), typeof(Button)), "TutorialBranchIcon:Image",
                "{TutorialHeaderText,TutorialDescriptionText}:Text", "CompletionBar:Image", "CompletionBar/StatusText:Text", ":TutorialBranchContainerUI").gameObject;
            manuals.tutorialStepContainerPrefab = Tree(Prefab("TutorialStepContainer", typeof(RectTransform), typeof(Image)),
                "{HeaderText,StartInstructionText,EndInstructionText}:Text", "{InstructionImage,AvailabilityOverlayImage,CompletionBar}:Image", "CompletionBar/StatusText:Text",
                ":TutorialStepContainerUI").gameObject;
            // ManagementPanelController is added to the window root after every tab panel under it
            // exists.
            Tree(management, ":ManagementPanelController");
        }

        /// <summary>
        /// Builds the economy tab. It has four panels: budget (overview, fees, salaries), loans,
        /// contracts and procurement. It also makes the contract and product row prefabs and wires
        /// tabs at two levels, the budget's own header and the economy header.
        /// </summary>
        private static void BuildEconomyPanel(Transform economy)
        {
            // BudgetPanel is made first so that its three sub-panels can be created under it
            // before its header and BudgetPanelUI are added.
            var budget = Node(economy, "BudgetPanel");
            // The overview panel keeps its scale dropdown under Header; its Text fields are made
            // by reflection on the next line.
            var overview = Tree(Node(budget, "BudgetOverviewPanel"), "Header/BudgetScaleDropdown:Dropdown", ":BudgetOverviewPanelUI").GetComponent<BudgetOverviewPanelUI>();
            // Every public field of type Text on BudgetOverviewPanelUI gets a same-named child
            // with a Text. A Text field added to that class gets its node here with no change to
            // this line.
            Bind(overview, typeof(BudgetOverviewPanelUI).GetFields().Where(f => f.FieldType == typeof(Text)).Select(f => f.Name).ToArray());
            var fees = Tree(Node(budget, "FeesPanel"), "InfoPanel", ":FeesPanelUI").GetComponent<FeesPanelUI>();
            // SliderContainers must run before the loops below, because they read the container
            // fields it sets and the Sliders it creates inside them.
            SliderContainers(fees);
            // Every fee is shown in dollars (fuel prices to the cent); a fee slider runs from 0 to the fee's maximum in the economy data, bathroom entry up to $10.
            foreach (var container in fees.GetComponentsInChildren<ValueSliderContainerUI>(true))
                (container.sliderType, container.sliderValueType) = (Enums.SliderType.MoneySlider, Enums.SliderValueType.Integer);
            // A newly constructed EconomyData supplies the maxima from its initial field values.
            var maxima = new EconomyData();
            // Only bathroom entry has a fixed cap; the listed fees take theirs from EconomyData on
            // the next lines.
            fees.bathroomEntranceSliderContainer.GetComponentInChildren<Slider>(true).maxValue = 10f;
            // Each pair names a fee container and its cap, and GetComponentInChildren finds the
            // Slider child that SliderContainers made. A fee slider left out of this list keeps
            // the maximum it was created with.
            foreach (var (container, max) in new[] { (fees.aviationLightLandingSliderContainer, maxima.lightAircraftRunwayFeeMax),
                (fees.aviationMediumLandingSliderContainer, maxima.mediumAircraftRunwayFeeMax), (fees.aviationHeavyLandingSliderContainer, maxima.heavyAircraftRunwayFeeMax),
                (fees.smallStandParkingSliderContainer, maxima.smallStandParkingFeeMax), (fees.mediumStandParkingSliderContainer, maxima.mediumStandParkingFeeMax),
                (fees.aviationFuelJetA1SliderContainer, maxima.jetA1FuelCostMax), (fees.aviationFuelAvgas100LLSliderContainer, maxima.avgas100LLFuelCostMax),
                (fees.passengerHandlingSliderContainer, maxima.passengerHandlingFeeMax) })
                container.GetComponentInChildren<Slider>(true).maxValue = max;
            // The chained assignment gives both fuel containers two decimals; every other
            // container keeps its default.
            fees.aviationFuelJetA1SliderContainer.decimals = fees.aviationFuelAvgas100LLSliderContainer.decimals = 2;
            // The salary containers are made the same way but are not part of the fee loop above,
            // so their slider type is left unset here.
            SliderContainers(Tree(Node(budget, "SalariesPanel"), "InfoPanel", ":SalariesPanelUI").GetComponent<SalariesPanelUI>());
            // The budget root gets an Image first, then the three header buttons with a Text each,
            // then BudgetPanelUI. The three sub-panels made above already sit under it.
            var budgetPanel = Tree(budget, ":Image", "HeaderButtons/{OverviewButton,FeesButton,SalariesButton}:Button", "HeaderButtons/{OverviewButton,FeesButton,SalariesButton}/Text:Text",
                ":BudgetPanelUI").GetComponent<BudgetPanelUI>();
            // The budget header's three buttons switch among the overview, fees and salaries
            // sub-panels.
            OnClick(budget, "HeaderButtons/OverviewButton", budgetPanel.DisplayBudgetOverviewPanel);
            OnClick(budget, "HeaderButtons/FeesButton", budgetPanel.DisplayFeesPanel);
            OnClick(budget, "HeaderButtons/SalariesButton", budgetPanel.DisplaySalariesPanel);
            // Tree returns LoansPanel, under which the three loan slots are made next.
            var loans = Tree(Node(economy, "LoansPanel"), "LoansDisplay", "ConnectionDisplay:Text");
            // i runs from 0 to 2, making Loan1, Loan2 and Loan3 under LoansDisplay, each with a
            // LoanContainerUI. Each slot has an AmountText and a PaymentDaysLeftText under both
            // LoanInformation and LoanValues; only the PaymentDaysLeftText under LoanInformation
            // has no component.
            for (int i = 0; i < 3; i++)
                Tree(Node(loans, "LoansDisplay/Loan" + (i + 1)), "LoanDisplay/LoanInformationContainer/LoanInformation/AmountText:Text",
                    "LoanDisplay/LoanInformationContainer/LoanInformation/PaymentDaysLeftText", "BankLogo:Image", "LoanDisplay/BankNameText:Text",
                    "LoanDisplay/LoanInformationContainer/LoanValues/{AmountText,InterestPercentageText,PaymentPlanText,PaymentDaysLeftText,DailyCostText,TotalCostText}:Text",
                    "LoanInteractionButton:Button", "LoanInteractionButton/Text:Text", ":LoanContainerUI");
            // LoansPanelUI is added after the three loan slots exist.
            Tree(loans, ":LoansPanelUI");
            // Both header buttons get a Text child. The dropdown's options are added on the next
            // line.
            var contracts = Tree(Node(economy, "ContractPanel"), "HeaderButtons/{DisplayAcceptedContractsButton,DisplayOfferedContractsButton}:Button",
                "HeaderButtons/{DisplayAcceptedContractsButton,DisplayOfferedContractsButton}/Text:Text",
                "ContractDisplay:Image", "ContractDisplay/ContractViewport/ContractList", "HeaderButtons/SortByContractTypeDropdown:Dropdown", ":ContractPanelUI");
            // The filter names SortContractsByType knows.
            contracts.Find("HeaderButtons/SortByContractTypeDropdown").GetComponent<Dropdown>().AddOptions(new List<string> { "All", "Contractors", "Fuel Suppliers", "Airlines" });
            // The prefab gets no component types, so the first spec adds RectTransform, Image and
            // Button to its root. RectTransform comes first so that Node gives the later children
            // RectTransforms. Because Image precedes Button, the Button rule finds an Image and
            // adds none.
            contracts.GetComponent<ContractPanelUI>().contractContainerPrefab = Tree(Prefab("ContractContainer"), ":RectTransform,Image,Button",
                "InformationList/Header/BusinessNameText:Text", "InformationList/Header/BusinessLogo:Image", "InformationList/Stars:Image", "InformationList/TextArea/{BusinessTypeText,BusinessClassText,RequirementsText,ExpiryDateText}:Text",
                "TypeIcon:Image", "CheckMark:Image", ":ContractGridContainerUI").gameObject;
            // The procurement panel imitates a browser, with back and forward buttons, an address
            // field with a loading bar, category dropdowns and a product list.
            var procurement = Tree(Node(economy, "ProcurementPanel"), "InfoPanel", "NavigationMenu/{BackwardsButton,ForwardsButton}:Button",
                "NavigationMenu/InputField:InputField", "NavigationMenu/InputField/Placeholder:Text", "NavigationMenu/InputField/LoadingSlider:Slider", "HeaderMenu/Logo:Button",
                "HeaderMenu/{StructuresDropdown,ItemsDropdown,VehiclesDropdown,SystemsDropdown,OtherDropdown}:Dropdown", "ProcureableProductPanel/ProductList", ":ProcurementPanelUI");
            // The Placeholder Text created just above is set as the text the address field shows
            // while empty.
            procurement.Find("NavigationMenu/InputField").GetComponent<InputField>().placeholder = procurement.Find("NavigationMenu/InputField/Placeholder").GetComponent<Text>();
            // The simulated page load runs to 100 (percent); so does an order's completion.
            procurement.Find("NavigationMenu/InputField/LoadingSlider").GetComponent<Slider>().maxValue = 100f;
            // A product's row: title, picture, quantity to order, order button, description, cost, delivery time, requirements and the order's progress.
            var product = Tree(Prefab("ProcurementContainer", typeof(RectTransform), typeof(Image)), "{TitleText,QuantityText,InfoText,CostValueText,DeliveryTimeLengthValueText,RequirementsValueText}:Text",
                "ProductImage:Image", "QuantityInputField:InputField", "QuantityInputField/Placeholder:Text", "OrderButton:Button", "OrderButton/Text:Text", "CompletionSlider:Slider",
                "CompletionSlider/StatusText:Text", ":ProcurementContainerUI");
            // The quantity field of each product row.
            var quantity = product.Find("QuantityInputField").GetComponent<InputField>();
            // The row's Placeholder Text becomes the quantity field's placeholder.
            quantity.placeholder = product.Find("QuantityInputField/Placeholder").GetComponent<Text>();
            // A typed quantity updates the row's cost.
            quantity.onValueChanged.AddPersistentListener(product.GetComponent<ProcurementContainerUI>().UpdatePrice);
            // The order's completion also runs from 0 to 100, like the page-load slider.
            product.Find("CompletionSlider").GetComponent<Slider>().maxValue = 100f;
            // The wired row becomes the procurement panel's product prefab.
            procurement.GetComponent<ProcurementPanelUI>().procurementContainerPrefab = product.gameObject;
            // EconomyPanelUI goes on the economy root first, then the four header buttons, each
            // with a Text. The panel's four sub-panels already exist under it.
            var economyPanel = Tree(economy, ":EconomyPanelUI", "HeaderButtons/{BudgetButton,LoansButton,ContractsButton,ProcurementButton}:Button",
                "HeaderButtons/{BudgetButton,LoansButton,ContractsButton,ProcurementButton}/Text:Text").GetComponent<EconomyPanelUI>();
            // The economy panel's tabs.
            OnClick(economy, "HeaderButtons/BudgetButton", economyPanel.DisplayBudgetPanel);
            OnClick(economy, "HeaderButtons/LoansButton", economyPanel.DisplayLoansPanel);
            OnClick(economy, "HeaderButtons/ContractsButton", economyPanel.DisplayContractsPanel);
            OnClick(economy, "HeaderButtons/ProcurementButton", economyPanel.DisplayProcurementPanel);
        }

        /// <summary>
        /// Builds the operations tab: the service overview, the job task list with its row prefab
        /// and row colours, and the construction and contractor panel, then the header tabs that
        /// switch among them.
        /// </summary>
        private static void BuildOperationsPanel(Transform operations)
        {
            // Tree returns the overview node. Bind then makes a child under it for each named
            // field, carrying that field's component type, or bare for GameObject and Transform
            // fields.
            var overview = Tree(Node(operations, "OperationsOverviewPanel"), ":OperationsOverviewPanelUI").GetComponent<OperationsOverviewPanelUI>();
            Bind(overview, "airportStatusSlider", "airportStatusText", "tarmacLightsOnSlider", "tarmacLightsOnSliderHandleText", "tarmacLightsOffSlider",
                "tarmacLightsOffSliderHandleText", "alwaysAcceptGAToggle", "baggageHandlingSystemSlider", "baggageHandlingStatusText", "avgas100LLRefuelingSlider",
                "avgas100LLRefuelingStatusText", "jetA1RefuelingSlider", "jetA1RefuelingStatusText", "rampAgentServiceRoundSlider", "rampAgentServiceRoundStatusText",
                "cateringServiceSlider", "cateringServiceStatusText", "cleaningServiceSlider", "cleaningServiceStatusText", "deIcingServiceSlider", "deIcingServiceStatusText",
                "skipNightButton", "baggageMainTransform");
            // This slider sits one level down at CloseAllSecurity/Slider, not at a child named
            // after the field, so it is assigned directly rather than through Bind.
            // CloseAllSecurity itself carries a Text.
            overview.closeAllSecuritySlider = Tree(overview.transform, "CloseAllSecurity:Text", "CloseAllSecurity/Slider:Slider").Find("CloseAllSecurity/Slider").GetComponent<Slider>();
            // Both header buttons get a Text child, and the two sort dropdowns get Label captions
            // from Tree.
            var jobTasks = Tree(Node(operations, "JobTasksPanel"), "JobTasksDisplay:Image", "JobTasksDisplay/JobTaskList", "HeaderButtons/{DisplayEmployeeJobTasksButton,DisplayVehicleJobTasksButton}:Button",
                "HeaderButtons/{DisplayEmployeeJobTasksButton,DisplayVehicleJobTasksButton}/Text:Text",
                "HeaderButtons/{SortByJobTaskTypeDropdown,SortByJobTaskStatusDropdown}:Dropdown", ":JobTasksPanelUI").GetComponent<JobTasksPanelUI>();
            // A job task's row: its type, operator, place, status and times, with the prioritize and locate buttons shown while hovered.
            jobTasks.jobTaskContainerPrefab = Tree(Prefab("JobTaskContainer", typeof(RectTransform), typeof(Image)), "JobTaskIcon/IconImage:Image",
                "{TypeText,OperatorIdentifierValueText,LocationValueText,StatusValueText}:Text", "JobTaskTimeData/{StartTimeValueText,LengthTimeValueText,EndTimeValueText}:Text",
                "{SetPriorityButton,LocateJobTaskButton}:Button", ":JobTaskContainerUI").gameObject;
            (jobTasks.jobTaskContainerLightColor, jobTasks.jobTaskContainerDarkColor) = listRowColors;
            // Tree returns ConstructionPanel, and Bind makes every deploy, dismiss and status
            // control named here as a child of it.
            Bind(Tree(Node(operations, "ConstructionPanel"), ":ConstructionPanelUI").GetComponent<ConstructionPanelUI>(), "deployContractorsButton",
                "deployMoreContractorsButton", "deployLessContractorsButton", "deployContractorsButtonText", "deployAllContractorsButton", "dismissContractorsButton",
                "dismissMoreContractorsButton", "dismissLessContractorsButton", "dismissContractorsButtonText", "dismissAllContractorsButton", "currentConstructionDemandText",
                "contractorDeploymentStatusText", "totalObjectsToConstructText", "totalStructuresToConstructText", "totalItemToConstructText", "deployedContractorsText",
                "deployableContractorsText", "totalAirportHandymenText", "contractorBusinessName", "contractorBusinessSize", "maxDeployableContractosText",
                "hourlyCostPerContractorText", "businessContactText", "contractorBusinessLogo", "reviewContractButton", "contractorContractStatusText");
            // OperationsPanelUI goes on the operations root before the header buttons are added.
            var operationsPanel = Tree(operations, ":OperationsPanelUI", "HeaderButtons/{OverviewButton,JobTasksButton,ConstructionButton}:Button",
                "HeaderButtons/{OverviewButton,JobTasksButton,ConstructionButton}/Text:Text").GetComponent<OperationsPanelUI>();
            // The operations panel's tabs.
            OnClick(operations, "HeaderButtons/OverviewButton", operationsPanel.DisplayOverviewPanel);
            OnClick(operations, "HeaderButtons/JobTasksButton", operationsPanel.DisplayJobTasksPanel);
            OnClick(operations, "HeaderButtons/ConstructionButton", operationsPanel.DisplayConstructionPanel);
        }

        /// <summary>
        /// Builds the flight planner: an airline allocation list, a weekly schedule grid with one
        /// row per stand, and the three row prefabs (airline, flight slot, schedule row) that fill
        /// them.
        /// </summary>
        private static void BuildFlightPlannerPanel(Transform menus)
        {
            // The Animator goes on the panel first and FlightPlannerPanelUI last. Each weekday
            // button gets an Image from the Button rule, then a Button and a Text on the same
            // node. FlightScheduleDisplayController sits on ScheduleDisplay, above its
            // FlightScheduleRowList.
            Tree(Node(menus, "FlightPlannerPanel"), ":Animator", "AllocationPanel/HeaderBar/AirlineLogo:Image", "PanelIcon", "Backgrounds",
                "AllocationPanel/HeaderBar/HeaderText:Text", "AllocationPanel/AllocationDisplay/AllocationList", "FlightSchedulePanel/TimeMarker/TimeDisplay/{TimeText,DateText}:Text",
                "FlightSchedulePanel/ScheduleControl/{MondayButton,TuesdayButton,WednesdayButton,ThursdayButton,FridayButton,SaturdayButton,SundayButton}:Button,Text",
                "HeaderBar/{ReturnButton,CloseButton}:Button", "FlightPlanningSettings:Dropdown", "FlightSchedulePanel/ScheduleDisplay/FlightScheduleRowList",
                "FlightSchedulePanel/ScheduleDisplay:FlightScheduleDisplayController", ":FlightPlannerPanelUI");
            // Tree has already made the panel, so it is looked up again by name under menus.
            var planner = menus.Find("FlightPlannerPanel").GetComponent<FlightPlannerPanelUI>();
            // An airline of the allocation list: a click lists its unallocated flights.
            planner.airlineContainerPrefab = Tree(Prefab("AirlineContainer", typeof(RectTransform)), "AirlineLogo:Image", "{AirlineNameText,AllocationRatioText}:Text",
                ":Button,AirlineContainerUI").gameObject;
            // A flight that the player drags from the allocation list onto a stand's row, as wide as its turnaround in minutes; confirmed with its button.
            var slot = Tree(Prefab("FlightSlotContainer", typeof(RectTransform)), "AirlineLogo:Image", "FlightNbrText:Text",
                "FlightTimeDisplay/{ArrivalTimeValueText,TurnaroundTimeValueText,DepartureTimeValueText}:Text", "FlightTimeDisplay/ConfirmFlightPlanButton:Button",
                "FlightSeriesIDNbrDisplay/FlightSeriesIDNbrText:Text", "FlightActivationIndicator:Image", "TimeMarkers",
                ":Image,LayoutElement,BubbleEffectHandler,HoverToolTip,FlightSlotContainerInteractionHandler,FlightSlotContainerUI").GetComponent<FlightSlotContainerUI>();
            (slot.originalColor, slot.originalHighlightColor, slot.greenColor, slot.greenHighlightedColor) = (Color.grey, Color.white, new Color(0.2f, 0.7f, 0.2f), Color.green);
            (slot.orangeColor, slot.orangeHighlightedColor, slot.redColor, slot.redHighlightedColor) = (new Color(1f, 0.5f, 0f), Color.yellow, new Color(0.7f, 0.2f, 0.2f), Color.red);
            // The slot prefab is assigned only after its four colour pairs are set: grey and white
            // as the default, and green, orange and red, each with a brighter highlight.
            planner.flightSlotContainerPrefab = slot.gameObject;
            // The schedule is a day wide, a unit a minute; each stand's row carries its name display.
            var schedule = planner.GetComponentInChildren<FlightScheduleDisplayController>(true);
            ((RectTransform)schedule.transform).sizeDelta = new Vector2(1440f, 400f);
            (schedule.darkRowColor, schedule.lightRowColor) = (Color.grey, Color.white);
            // The row's root carries Image, LayoutElement and FlightScheduleRowContainerUI, with
            // the stand name on its left. Prefab was given a RectTransform, so the cast below
            // holds. Its width matches the schedule's 1440 units (24 × 60 minutes), and its height
            // is one flight slot, FlightPlannerPanelUI.flightSlotContainerHeight.
            var row = Tree(Prefab("FlightScheduleRowContainer", typeof(RectTransform)), "StandNameDisplay:Image", "StandNameDisplay/StandNameText:Text",
                ":Image,LayoutElement,FlightScheduleRowContainerUI");
            ((RectTransform)row).sizeDelta = new Vector2(1440f, FlightPlannerPanelUI.flightSlotContainerHeight);
            // The sized row becomes the schedule controller's row prefab.
            schedule.flightScheduleRowContainerPrefab = row.gameObject;
        }

        /// <summary>
        /// Builds the panels for a selected object: colour picker, right-click options, the object
        /// panel (via BuildObjectPanel), the passenger, employee and asset panels, the flight
        /// information panel and the test-version labels.
        /// </summary>
        private static void BuildObjectPanels(Transform canvas)
        {
            // Each of the hue, saturation and value sliders also gets a Fill Area/Fill from Tree's
            // Slider rule.
            Tree(Node(canvas, "ColorPickerPanel"), "ColorablePartDropdown:Dropdown", "{HueSlider,SaturationSlider,ValueSlider}:Slider", "ColorPreview:Image",
                "ColorPresets:ColorPresets", ":ColorPickerPanelUI");
            // The options a right click on an object lists (a taxiway node: regular or holding point); the current one first, a button for each other.
            Tree(Node(canvas, "RightClickOptionsPanel"), "CurrentSelectedOption/Text:Text", "CurrentSelectedOption:RightClickOptionContainerUI", "OptionsList", ":RightClickOptionsPanelUI")
                .GetComponent<RightClickOptionsPanelUI>().rightClickOptionContainerPrefab = Tree(Prefab("RightClickOptionContainer", typeof(RectTransform)), "Text:Text",
                ":Button,RightClickOptionContainerUI").gameObject;
            // BuildObjectPanel fills ObjectPanel with one data display per kind of object.
            BuildObjectPanel(Node(canvas, "ObjectPanel"));
            // The five needs each get a Slider, and Tree's Slider rule already makes its Fill
            // Area. The next spec finds that Fill Area and adds an Image to it, so the Slider spec
            // must come first. The departure pass has 12 boarding-pass Texts and 9 ticket Texts;
            // the arrival ticket has the same 9.
            Tree(Node(canvas, "PassengerPanel"), "ThoughtBubble:Image,Text", "LockButton:Button", "PersonPhotoPos",
                "PassportText/{LastNameText,FirstMiddleNameText,PassportNbrText,NationalityText,AgeText,GenderText,WeightText,HeightText,LowerStripText}:Text",
                "DepartureBoardingPass/BoardingPassText/{NameText,FlightNbrText,DateText,TimeText,SeatClassText,SeatNbrText,FromDestinationText,FromDestinationIATACodeText,ToDestinationText,ToDestinationIATACodeText,SequenceText,BoardingTimeText}:Text",
                "DepartureBoardingPass/BoardingPassText/{TicketSeatClassText,TicketSeatNbrText,TicketNameText,TicketFlightNbrText,TicketFromDestinationText,TicketToDestinationText,TicketDateText,TicketTimeText,TicketSequenceText}:Text",
                "DepartureBoardingPass/{BoardingPassLogoBig,BoardingPassLogoSmall}:Image",
                "ArrivalBoardingTicket/BoardingPassText/{TicketSeatClassText,TicketSeatNbrText,TicketNameText,TicketFlightNbrText,TicketFromDestinationText,TicketToDestinationText,TicketDateText,TicketTimeText,TicketSequenceText}:Text",
                "ArrivalBoardingTicket/BoardingPassLogoSmall:Image", "BaggageTickets",
                "PassengerNeeds/{Satisfaction,Hunger,Energy,Fun,Bladder}/Slider:Slider", "PassengerNeeds/{Satisfaction,Hunger,Energy,Fun,Bladder}/Slider/Fill Area:Image",
                "PassengerNeeds:PassengerNeedsUI", ":PassengerUI");
            // The employee card mirrors the passenger panel's thought bubble, lock button and
            // photo position, with card backgrounds and seven value Texts.
            Tree(Node(canvas, "EmployeePanel"), "ThoughtBubble:Image,Text", "LockButton:Button", "PersonPhotoPos",
                "CardPanel/{TopBackground,CardBackground,BottomBackground}:Image",
                "EmployeeCardText/{HeaderValueText,EmployeeNameValueText,EmployeeIDNbrValueText,EmployeeBirthDateValueText,EmployeeTitleValueText,EmployeeHiringDateValueText,IDNbrValueText}:Text",
                ":EmployeeUI");
            // Each of the three destination displays gets five Texts, a bare NotFoundText node and
            // a DestinationDisplayUI: 15 Texts in all.
            Tree(Node(canvas, "AssetPanel"), "{Destination1Display,Destination2Display,Destination3Display}/{CodeText,DestinationCityText,DestinationIATACodeText,FlightNbrText,DateText}:Text",
                "{Destination1Display,Destination2Display,Destination3Display}/NotFoundText", "{Destination1Display,Destination2Display,Destination3Display}:DestinationDisplayUI",
                "AssetDataDisplay/{OwnerValueText,ScannedValueText,TypeValueText,ContentValueText,StatusValueText}:Text",
                "FlightDataDisplay/{NumberCodeText,FlightNbrText,DateText,DepartureIATACodeText}:Text", "FlightDataDisplay/AirlineLogo:Image",
                "InteractionDisplay/{MarkAssetForRescueButton,MarkAssetForRemovalButton}:Button", ":AssetUI");
            // Each aircraft slider node carries both a Slider and a Text.
            Tree(Node(canvas, "FlightInformationPanel"), "FlightAllocationButtons/{GoToAircraftButton,RescheduleFlightButton,CancelFlightButton,ClosePanelButton}:Button",
                "DisplayGrahpics/LinkLeft", "DisplayGrahpics/LinkRight", "DisplayGrahpics/FlightDialogMessage:Text",
                "FlightInfo/{FlightNbrText,FromValueText,ToValueText,FullAirlineName,AircraftTypeValueText,ExpectedArrivingPassengersValueText,ArrivalTimeValueText,TurnaroundTimeValueText,DepartureTimeValueText,ExpectedDepartingPassengersValueText,StatusValueText,NextArrivalValueText,FlightFrequencyValueText}:Text",
                "FlightInfo/{AirlineLogo,RefuelIcon,CleaningIcon,MaintenanceIcon}:Image",
                "AircraftInfo/{ModelValueText,ManufacturerValueText,WeightClassValueText,StatusValueText}:Text", "AircraftInfo/{FuelSlider,TurnaroundProgressSlider,HealthSlider}:Slider,Text",
                "MapPlaceholder", ":FlightInformationDisplayUI");
            // The test-version labels are one node with GameTestVersionsLabelsHandler.
            Tree(Node(canvas, "GameTestVersionLabels"), ":GameTestVersionsLabelsHandler");
        }

        /// <summary>
        /// Builds the object panel. Under DataDisplay it makes one display per kind of object
        /// (desks, security, cargo bay, depots, stands, runways, rooms, vehicles, transit
        /// structures). On the panel itself it puts the name field and UI list, and it makes the
        /// three row prefabs that ObjectPanelUI adds to that list. Spec groups used by several
        /// displays are kept in constants.
        /// </summary>
        private static void BuildObjectPanel(Transform panel)
        {
            // The four flight-display specs are joined with '|' because commas already separate
            // brace items and component names; callers split on '|' to get the separate specs
            // back.
            const string flight = "CurrentFlightDisplay/AirlineBanner/AirlineLogo:Image|CurrentFlightDisplay/AirlineBanner/AirlineNameText:Text|CurrentFlightDisplay/{FlightNbrText,DestinationText,DepartureTimeText,ClassText,StatusText,ErrorText}:Text|CurrentFlightDisplay/MessageBanner/MessageText:Text";
            // The data Texts shared by the bathroom, staff room, business room and baggage claim
            // displays.
            const string room = "DataDisplay/{StatusText,SizeText,ValueText,CleanlinessText,RequirementsText}:Text";
            // Every display below is created under this DataDisplay node.
            var data = Node(panel, "DataDisplay");
            // The split yields the four flight specs, the schedule list and :CheckInDeskUI: six
            // specs.
            Tree(Node(data, "CheckInDeskDisplay"), (flight + "|ScheduleDisplay/ContainerList/List|:CheckInDeskUI").Split('|'));
            Tree(Node(data, "SecurityStationDisplay"), "InteractionDisplay/PAXArea/PAXSlider:Slider", "InteractionDisplay/EMPArea/EMPSlider:Slider", ":SecurityStationUI");
            // The boarding desk gets the same four flight specs plus BoardingDeskUI: five specs.
            Tree(Node(data, "BoardingDeskDisplay"), (flight + "|:BoardingDeskUI").Split('|'));
            // A row of the bay's schedule per flight it loads or unloads.
            Tree(Node(data, "CargoBayDisplay"), "ContainerList/List", ":CargoBayUI").GetComponent<CargoBayUI>().cargoBayContainerPrefab =
                Tree(Prefab("CargoBayContainer", typeof(RectTransform)), "{FlightNbrText,DirectionText,StatusText}:Text", ":CargoBayContainerUI").gameObject;
            // The depot shows its capacity in a footer and its vehicles in a list.
            Tree(Node(data, "VehicleDepotDisplay"), "Footer/CapacityText:Text", "ContainerList/List", ":VehicleDepotUI");
            // FuelDepotUI's Text and Transform fields are made by Bind as children of
            // FuelDepotDisplay.
            var fuelDepot = Tree(Node(data, "FuelDepotDisplay"), ":FuelDepotUI").GetComponent<FuelDepotUI>();
            Bind(fuelDepot, "statusText", "fuelTypeText", "totalCapacityLitersText",
                "currentFuelLevelPercentageText", "fuelDeliveryStatusText", "aviationFuelSupplierBusinessName", "mainDepotTanksTransform", "attachableTanksTansform");
            // A row per tank of the depot (its main tanks, then the attached ones) with the tank's level.
            var tankRow = Tree(Prefab("FuelTankContainer", typeof(RectTransform)), ":FuelTankContainerUI").GetComponent<FuelTankContainerUI>();
            // Binding on the prefab makes the tank's name, level slider and capacity Texts
            // children of the row itself.
            Bind(tankRow, "tankNameText", "fuelLevelSlider", "totalCapacityLitersText", "currentFuelLevelPercentageText");
            // A single prefab serves for both the main and the attached tanks.
            fuelDepot.mainFuelTankContainerPrefab = fuelDepot.attachableFuelTankContainerPrefab = tankRow.gameObject;
            // A brace item may hold slashes, so this group expands to GAArea/GASlider,
            // COMArea/COMSlider and CARArea/CARSlider under InteractionDisplay. The stand uses it
            // as it is; the runway prefixes DataDisplay/, which puts its sliders one level deeper.
            const string aircraftTypeSliders = "InteractionDisplay/{GAArea/GASlider,COMArea/COMSlider,CARArea/CARSlider}:Slider";
            // Of the ten turnaround steps only seven get a ProgressText; Cleaning, Catering and
            // DeIcing have just an indication light and a Text.
            Tree(Node(data, "StandDisplay"), aircraftTypeSliders, "UpgradePanelPlaceholder", "DataDisplay/{StatusText,SizeText}:Text", "DataDisplay/DamagePercentage:Slider",
                "DataDisplay/DamagePercentage/SliderText:Text",
                "TurnaroundDisplay/TurnaroundProgressList/{DeboardingProgress,ServiceRoundProgress,CargoUnloadingProgress,RefuelingProgress,MaintenanceProgress,CleaningProgress,CateringProgress,DeIcingProgress,CargoLoadingProgress,BoardingProgress}/IndicationLight:Image",
                "TurnaroundDisplay/TurnaroundProgressList/{DeboardingProgress,ServiceRoundProgress,CargoUnloadingProgress,RefuelingProgress,MaintenanceProgress,CleaningProgress,CateringProgress,DeIcingProgress,CargoLoadingProgress,BoardingProgress}/Text:Text",
                "TurnaroundDisplay/TurnaroundProgressList/{DeboardingProgress,ServiceRoundProgress,CargoUnloadingProgress,RefuelingProgress,MaintenanceProgress,CargoLoadingProgress,BoardingProgress}/ProgressText:Text",
                ":StandUI");
            // The runway's operation dropdown gets a Label caption from Tree, and its tear slider
            // gets a Fill and a SliderText.
            Tree(Node(data, "RunwayDisplay"), "DataDisplay/" + aircraftTypeSliders, "InformationPanel/List/StatusRow/StatusValueText:Text",
                "InformationPanel/List/{LengthText,OperationsCostText,FlightsInPatternText}:Text", "DataDisplay/TearPercentage:Slider", "DataDisplay/TearPercentage/SliderText:Text",
                "UpgradePanelPlaceholder", "DataDisplay/RunwayOperationDropdown:Dropdown", ":RunwayUI");
            // The bathroom adds an entry fee, a cleanliness slider that also carries a Text, and a
            // gender dropdown to the shared room Texts.
            Tree(Node(data, "BathroomDisplay"), room, "DataDisplay/EntryFeeText:Text", "DataDisplay/CleanlinessSlider:Slider,Text",
                "DataDisplay/BathroomGenderDropdown:Dropdown", ":BathroomUI");
            // The staff room adds a dropdown of allowed staff types and clear-all and select-all
            // buttons to the room Texts.
            Tree(Node(data, "StaffRoomDisplay"), room, "DataDisplay/AllowedStaffTypesDropdown:Dropdown", "DataDisplay/Buttons/{ClearAllButton,SelectAllButton}:Button", ":StaffRoomUI");
            Tree(Node(data, "BusinessRoomDisplay"), room, "BusinessLogo/Image:Image", "DataDisplay/{MainText,BusinessHappinessText}:Text", "FranchiseContractPanel/ContainerList/List",
                ":BusinessRoomUI");
            // The baggage claim adds a list to the room Texts.
            Tree(Node(data, "BaggageClaimAreaDisplay"), room, "ContainerList/List", ":BaggageClaimAreaUI");
            Tree(Node(data, "BusDisplay"), "{LicensePlateNbrText,StatusText,PassengersText}:Text", "HealthPercentage:Slider", "HealthPercentage/SliderText:Text", ":BusUI");
            // The brace groups give the fuel truck two sliders, each with its own SliderText.
            Tree(Node(data, "FuelTruckDisplay"), "{LicensePlateNbrText,StatusText,FuelTypeText,FuelKGText}:Text", "{HealthPercentage,FuelPercentage}:Slider",
                "{HealthPercentage,FuelPercentage}/SliderText:Text", ":FuelTruckUI");
            Tree(Node(data, "TransitStructureDisplay"), "CurrentQueuersValueText:Text", ":TransitStructureUI");
            // Tree returns ObjectPanel, whose ObjectPanelUI receives the three row prefabs below.
            var objectPanel = Tree(panel, "ObjectUIArea/ObjectUIList", "ObjectNameInputField:InputField", ":ObjectPanelUI").GetComponent<ObjectPanelUI>();
            // The rows that an object's panel adds to its list: a button, a message and the stationed-employees selector.
            objectPanel.objectPanelButtonPrefab = Tree(Prefab("ObjectPanelButton", typeof(RectTransform)), "Text:Text", ":Button").gameObject;
            // A message row has a header and a body Text on an Image.
            objectPanel.objectPanelMessageDisplayPrefab = Tree(Prefab("ObjectPanelMessageDisplay", typeof(RectTransform)), "{HeaderText,MessageText}:Text", ":Image").gameObject;
            // The selector row has increase and decrease buttons and a value Text under
            // StationedEmployeesAmountDisplay.
            objectPanel.objectPanelNbrOfStationedEmployeesSelectorPrefab = Tree(Prefab("ObjectPanelNbrOfStationedEmployeesSelector", typeof(RectTransform)),
                "{IncreaseNbrOfStationedEmployeesButton,DecreaseNbrOfStationedEmployeesButton}:Button", "StationedEmployeesAmountDisplay/ValueText:Text",
                ":ObjectPanelNbrOfStationedEmployeesSelectorHandler").gameObject;
        }

        /// <summary>
        /// Builds the dialogs: save/load, tooltip, gameplay and audio settings, help, the object
        /// description with its variations grid, structure upgrades, the selected contract, scene
        /// messages and the generic dialog, together with their row prefabs.
        /// </summary>
        private static void BuildDialogs(Transform canvas)
        {
            // The brace group gives both the load and the save panel a Scroll
            // View/Viewport/Content chain. The space in "Scroll View" stays in the name because
            // only '/' splits a path.
            Tree(Node(canvas, "SaveLoadPanel"), "{LoadGamePanel,SaveGamePanel}/Scroll View/Viewport/Content", "LoadGamePanel/LoadButton:Button", "SaveGamePanel/SaveButton:Button",
                "SaveGamePanel/SaveNameInputField:InputField", ":SaveLoadPanelUI");
            // The tooltip panel that closing a drop-down panel hides.
            Tree(Node(canvas, "HoverPanel"), ":Image", "{HeaderText,DescriptionText}:Text,LayoutElement", ":HoverPanel");
            // The row each existing save gets in the save and load panels; a click selects it.
            var loadContainer = Tree(Prefab("LoadContainer", typeof(Image), typeof(Button)), "{Text,LastSave}:Text", ":LoadContainerUI").GetComponent<LoadContainerUI>();
            // The click listener points at the row's own LoadContainerUI, so it is part of the
            // prefab that SaveLoadPanelUI receives next.
            loadContainer.GetComponent<Button>().onClick.AddPersistentListener(loadContainer.SetAsSelected);
            // SaveLoadPanel is the node made at the start of this method.
            canvas.Find("SaveLoadPanel").GetComponent<SaveLoadPanelUI>().loadContainer = loadContainer.gameObject;
            // Tree returns GameplaySettingsPanel, where the clock dropdown is found and given its
            // two entries in this order. AddOptions appends to any options the dropdown already
            // holds.
            Tree(Node(canvas, "GameplaySettingsPanel"), "Panel/{EdgeScrollToggle,AutoSaveToggle}:Toggle", "Panel/{UnitSystemDropdown,ClockSettingDropdown}:Dropdown", "SaveButton:Button",
                ":GameplaySettingsPanel").Find("Panel/ClockSettingDropdown").GetComponent<Dropdown>().AddOptions(new List<string> { "24-hour clock", "12-hour clock (AM/PM)" });
            Tree(Node(canvas, "AudioSettingsPanel"), "Panel/MuteToggle:Toggle", "Panel/VolumeSlider:Slider", "SaveButton:Button", ":AudioSettingsPanel");
            // The help panel's three main Texts sit under HelpDisplay/Texts beside a bare
            // ArrowOverlayPanel.
            Tree(Node(canvas, "HelpPanel"), "ArrowOverlayPanel", "HelpDisplay/Texts/{MainText1,MainText2,MainText3}:Text", "CloseButton:Button", ":HelpPanelUI");
            var description = Tree(Node(canvas, "ObjectDescriptionPanel"), ":ObjectDescriptionPanelUI").GetComponent<ObjectDescriptionPanelUI>();
            // rectTrans holds the panel's own RectTransform, which it has because every node under
            // the canvas gets one.
            description.rectTrans = description.GetComponent<RectTransform>();
            // Bind makes the description panel's name, description, cost and helper Texts as
            // children named after the fields.
            Bind(description, "objectNameText", "objectDescriptionText", "contractorCostText", "operatingCostText", "helperText");
            // The variation buttons (floor colours, fuel types) a hovered build button offers.
            description.variationsHandler = Tree(Node(description.transform, "Variations"), "Grid", ":VariationsHandler").GetComponent<VariationsHandler>();
            // The Grid node made with the handler just above becomes its gridTransform.
            description.variationsHandler.gridTransform = description.transform.Find("Variations/Grid");
            // Each variation button carries a Button, a BuildButtonTextManager and a
            // VariationsButtonAssigner, with a Text child.
            description.variationsHandler.objectVariationContainer = Tree(Prefab("VariationButton", typeof(RectTransform)), "Text:Text",
                ":Button,BuildButtonTextManager,VariationsButtonAssigner").gameObject;
            // Tree returns StructureUpgradePanel, whose StructureUpgradeUI gets an upgrade row
            // with name and price Texts.
            Tree(Node(canvas, "StructureUpgradePanel"), "Upgrades/ContainerList/List", ":StructureUpgradeUI").GetComponent<StructureUpgradeUI>().upgradeContainer =
                Tree(Prefab("StructureUpgradeContainer", typeof(RectTransform)), "{UpgradeText,PriceText}:Text", ":StructureUpgradeContainerUI").gameObject;
            // The contract's signature nodes are bare, while their name Texts and the three
            // sign-area buttons carry components.
            Tree(Node(canvas, "SelectedContract"), "HeaderText:Text", "BusinessLogo:Image", "TextArea/{TextAreaText,CancelationText,DateSignedText}:Text", "SignArea/{CEOSignature,BusinessSignature}",
                "SignArea/{CEOSignatureName,BusinessSignatureName}:Text", "SignArea/{AcceptButton,RejectButton,CancelButton}:Button", "CloseButton:Button", ":SelectedContractUI");
            Tree(Node(canvas, "SceneMessagePanel"), ":Image", "MessageDisplay/TextArea/{HeaderText,MessageText}:Text", "MessageDisplay/TextArea/Buttons/AcceptButton:Button",
                ":SceneMessagePanelUI");
            // A single generic dialog with a message and OK, Yes, No and Close buttons.
            Tree(Node(canvas, "DialogPanel"), "MessageText:Text", "{OKButton,YesButton,NoButton,CloseButton}:Button", ":DialogPanel");
        }

        // Calls the named method of its panel when the button at path under root is clicked, as a listener set in the inspector does.
        private static void OnClick(Transform root, string path, UnityEngine.Events.UnityAction method) =>
            root.Find(path).GetComponent<Button>().onClick.AddPersistentListener(method);

        // A ValueSliderContainerUI child (Slider, SliderValueDisplay/SliderValueText) for each such field of the panel.
        private static void SliderContainers(Component panel)
        {
            // For each public field whose type is exactly ValueSliderContainerUI, this makes a
            // child named after the field, holding a Slider (with Tree's Fill Area/Fill) and
            // SliderValueDisplay/SliderValueText, and stores its ValueSliderContainerUI in the
            // field. For example, bathroomEntranceSliderContainer becomes a child of that name.
            foreach (var field in panel.GetType().GetFields().Where(f => f.FieldType == typeof(ValueSliderContainerUI)))
                field.SetValue(panel, Tree(Node(panel.transform, field.Name), "Slider:Slider", "SliderValueDisplay/SliderValueText:Text", ":ValueSliderContainerUI")
                    .GetComponent<ValueSliderContainerUI>());
        }

        // For each named inspector field of owner: a child of that name carrying the field's component type, assigned to the field.
        private static void Bind(Component owner, params string[] fields)
        {
            // Names are handled in the given order, each making or reusing a child of owner.
            foreach (string name in fields)
            {
                // Non-public instance fields are searched as well, so a private serialized field
                // can be bound. A name with no field throws ArgumentException naming it.
                var field = owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    ?? throw new ArgumentException("No field " + name);
                // The child is named exactly as the field.
                Transform node = Node(owner.transform, name);
                // A GameObject field gets the node's GameObject, and a Transform or subtype field
                // gets the node itself. Any other type is added through Tree by its short class
                // name, so a Slider field gets a Slider with its Fill Area/Fill, and the component
                // is then read back by type.
                if (field.FieldType == typeof(GameObject)) field.SetValue(owner, node.gameObject);
                else if (typeof(Transform).IsAssignableFrom(field.FieldType)) field.SetValue(owner, node);
                else field.SetValue(owner, Tree(node, ":" + field.FieldType.Name).GetComponent(field.FieldType));
            }
        }

        // The child at path under root, created where missing (with a RectTransform under a RectTransform).
        private static Transform Node(Transform root, string path)
        {
            // The walk starts at root, and an empty path returns root itself; that is how
            // colon-only specs in Tree target the root.
            Transform current = root;
            // RemoveEmptyEntries skips empty segments, so "" yields no steps and "A//B" is handled
            // like "A/B".
            foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
                current = current.Find(name) ?? (current is RectTransform ? Create(name, current, typeof(RectTransform)) : Create(name, current)).transform;
            // The returned node is the last segment's, created or found.
            return current;
        }

        // Creates the nodes of each spec "path:Component,Component" under root ("{a,b}" expands to several paths); returns root.
        private static Transform Tree(Transform root, params string[] specs)
        {
            // Specs run in order, so the nodes of earlier specs exist when later specs add to
            // them; a Slider's Fill Area, for instance, can receive an Image from a later spec.
            foreach (string spec in specs)
            {
                // root is read again from its GameObject, because adding a RectTransform in an
                // earlier spec replaces the Transform that root referred to.
                root = root.gameObject.transform;
                // Only the first brace group is expanded here; any later groups are expanded by
                // the recursive calls.
                int brace = spec.IndexOf('{');
                if (brace >= 0)
                {
                    // The first '}' after the '{' closes the group, so groups cannot nest.
                    int end = spec.IndexOf('}', brace);
                    // Each item is spliced between the prefix and the suffix, and the suffix keeps
                    // its ":Type,Type" list. "TimeDisplay/{TimeText,WeekdayText,DateText}:Text"
                    // becomes three specs such as "TimeDisplay/TimeText:Text".
                    foreach (string part in spec.Substring(brace + 1, end - brace - 1).Split(','))
                        Tree(root, spec.Substring(0, brace) + part + spec.Substring(end + 1));
                    // The unexpanded spec itself makes no node.
                    continue;
                }
                // The path comes before the colon and the component list after it.
                string[] pathAndTypes = spec.Split(':');
                Transform node = Node(root, pathAndTypes[0]);
                // A spec with no colon only makes sure the node exists.
                if (pathAndTypes.Length < 2) continue;
                foreach (string typeName in pathAndTypes[1].Split(','))
                {
                    // Names resolve through ComponentType, which throws for an unknown name.
                    Type type = ComponentType(typeName);
                    // A component the node already has is not added again, so an Image the Button
                    // rule already added is skipped when listed later.
                    if (node.GetComponent(type) != null) continue;
                    // A Button gets an Image first unless the node already has one.
                    if (type == typeof(Button) && node.GetComponent<Image>() == null) node.gameObject.AddComponent<Image>();
                    Component added = node.gameObject.AddComponent(type);
                    if (added is ParticleSystem) node.gameObject.AddComponent<ParticleSystemRenderer>();
                    // Every Slider made here gets a Fill Area/Fill child with an Image, which
                    // becomes its fillRect.
                    if (added is Slider slider) slider.fillRect = (RectTransform)Tree(node, "Fill Area/Fill:Image").Find("Fill Area/Fill");
                    // Every Dropdown made here gets a Label child whose Text is its caption.
                    if (added is Dropdown dropdown) dropdown.captionText = Tree(node, "Label:Text").Find("Label").GetComponent<Text>();
                }
            }
            // The transform is read again so that callers receive the RectTransform if the last
            // spec added one.
            return root.gameObject.transform;
        }

        /// <summary>
        /// Overload that takes a GameObject root and builds from its transform.
        /// </summary>
        private static Transform Tree(GameObject root, params string[] specs) => Tree(root.transform, specs);

        /// <summary>
        /// Resolves a component name used in a spec to its type.
        /// </summary>
        private static Type ComponentType(string name)
        {
            // The table is built once, on the first lookup, and kept for all later builds.
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                // The game's own assembly is scanned first, then the one holding Camera, then the
                // one holding WeatherMakerScript. When two types share a short name, the one met
                // first keeps that name.
                foreach (var assembly in new[] { typeof(GameController).Assembly, typeof(Camera).Assembly, typeof(DigitalRuby.WeatherMaker.WeatherMakerScript).Assembly })
                    foreach (Type type in assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType))
                        componentTypes[componentTypes.ContainsKey(type.Name) ? type.FullName : type.Name] = type;
            }
            // An unknown name throws ArgumentException naming it, so a mistyped component in any
            // spec stops the build.
            return componentTypes.TryGetValue(name, out Type found) ? found : throw new ArgumentException("No component type " + name);
        }
    }
}
