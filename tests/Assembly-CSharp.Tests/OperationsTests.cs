/*
 * Drives a fresh sandbox airport through the buttons, panels and controller calls the game's own
 * UI uses, and checks both the model state and the texts shown on screen. Each test starts from
 * the sandbox its constructor launches and finds widgets by Transform paths under the management
 * panel or the status bar. Many tests switch to triple speed so that applicants, banks,
 * contractors and e-mails appear within the frame bounds passed to RunUntil. Click, Hover and Text
 * wrap the path lookups, while PassHour, OpenManagementPanel and OpenTab set up the checks that
 * depend on an hour passing or a panel being open. Every test ends by asserting that the collected
 * exceptions list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // The airport's operations in a new SandboxWorld game: staff, economy, loans, the management panel and road traffic,
    // driven through the controllers and buttons the game's UI uses.
    public class OperationsTests : GameSceneTest
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from its own freshly
        /// started sandbox.
        /// </summary>
        public OperationsTests()
        {
            StartSandbox();
        }

        /// <summary>
        /// Runs one frame after the click so that the UI changes the click causes have been applied
        /// before the caller reads texts or children.
        /// </summary>
        private static void Click(Transform root, string path)
        {
            Click(root.Find(path));
            PlayerLoopRunner.RunFrame();
        }

        // The pointer over an applicant's or employee's container shows its hire/fire button.
        private static void Hover(Transform container) => container.GetComponent<EmployeeContainerUI>().OnPointerEnter(new PointerEventData(EventSystem.current));

        /// <summary>
        /// Fails the test with a null reference if either the path or its Text component is
        /// missing.
        /// </summary>
        private static string Text(Transform root, string path) => root.Find(path).GetComponent<Text>().text;

        /// <summary>
        /// Evaluated again on every access, so it always follows the current UI controller's top
        /// panel.
        /// </summary>
        private static Transform StatusBar => UIController.Instance.topPanel.statusBar.transform;

        /// <summary>
        /// Evaluated again on every access, so each read returns whatever the economy controller
        /// hands out at that moment.
        /// </summary>
        private static EconomyData Economy => EconomyController.Instance.GetEconomyData();

        // Triple speed (the status bar's button), then frames until the next full hour has passed and one more game minute.
        private static void PassHour()
        {
            // Triple speed is set first so that a whole game hour fits within the 1500-frame bound
            // of the first wait.
            Click(StatusBar, "TimeControl/TripleTimeButton");
            // The hour is read before waiting so the first wait ends on its rollover. Starting at
            // 08:37, it stops on the first frame in hour 9, and the second wait then stops at
            // 09:01.
            int hour = TimeController.Instance.GetCurrentWorldTime().Time.Hour;
            RunUntil(() => TimeController.Instance.GetCurrentWorldTime().Time.Hour != hour, 1500);
            RunUntil(() => TimeController.Instance.GetCurrentWorldTime().Time.Minute == 1, 50);
        }

        private static Transform OpenManagementPanel(string mainPanelButton)
        {
            // Shows the panel directly through the UI controller and then picks the tab, unlike
            // OpenTab below, which goes through the status bar's e-mail button.
            UIController.Instance.ShowHideManagementPanel(true);
            Click(ManagementPanelController.Instance.transform, "MainTopPanel/" + mainPanelButton);
            return ManagementPanelController.Instance.transform;
        }

        [Fact]
        public void AnApplicantHiredInTheStaffPanelIsListedAsStaffAndPaidFromTheNextHour()
        {
            // Waits at triple speed until some employee in the airport's dictionary has hasApplied
            // set, so the applicants view has at least one row.
            Click(StatusBar, "TimeControl/TripleTimeButton");
            RunUntil(() => AirportController.Instance.GetDictionaryOfPersonType<EmployeeController>().Values.Any(e => e.EmployeeModel.hasApplied), 500);
            Transform staff = OpenManagementPanel("StaffButton").Find("StaffPanel");
            Transform list = staff.Find("EmployeeDisplay/EmployeeViewport/EmployeeList");
            // Switches the shared employee list to applicants, so child 0 is assumed to be an
            // applicant's row.
            Click(staff, "HeaderButtons/ApplicantsButton");
            // The employee is taken from the row before hiring, because the same list is later
            // shown in the staff view and its rows change.
            EmployeeController employee = list.GetChild(0).GetComponent<EmployeeContainerUI>().employee;
            // The salary is formatted with one decimal, so a salary of 12.5 must read "Salary
            // Claim: $12.5/h".
            Assert.Equal("Salary Claim: $" + employee.EmployeeModel.salary.ToString("f1") + "/h", Text(list.GetChild(0), "SalaryClaimText"));

            // The order matters here: hover first, then click.
            Hover(list.GetChild(0));
            Click(list.GetChild(0), "SetEmploymentButton");
            // Back in the staff view, the list must show the new hire, whose row is child 0 in the
            // checks below.
            Click(staff, "HeaderButtons/StaffButton");

            Assert.True(employee.EmployeeModel.isHired);
            Assert.Equal(Enums.EmployeeActivity.EnrouteToAirport, employee.EmployeeModel.currentActivity);
            // Compares the whole child sequence, so the staff list must hold the new hire and
            // nobody else.
            Assert.Equal(new[] { employee }, list.Cast<Transform>().Select(c => c.GetComponent<EmployeeContainerUI>().employee));
            Assert.Equal(employee.EmployeeModel.fullName, Text(list.GetChild(0), "NameText"));
            Assert.EndsWith("Enroute To Airport", Text(list.GetChild(0), "ActivityText"));

            // An hour must pass before the salary appears in the hourly expenses, which are
            // compared with a tolerance of 3 decimal places.
            PassHour();
            Assert.Equal(employee.EmployeeModel.salary, Economy.hourlyExpenses, 3);
            // The status bar shows expenses negated and rounded with "N0", so a salary of 15.2
            // reads "- $15/h".
            Assert.Equal("- $" + employee.EmployeeModel.salary.ToString("N0") + "/h", Text(StatusBar, "MoneyDisplay/HourlyBalanceText"));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AVacantBoardSeatRecruitsThreeApplicantsOfWhomOnlyOneCanBeHired()
        {
            Transform staff = OpenManagementPanel("StaffButton").Find("StaffPanel");
            // The board view holds one seat per executive role, found by its role name.
            Click(staff, "HeaderButtons/BoardButton");
            Transform cfoSeat = staff.Find("BoardPanel/CFO");
            Assert.Equal("Vacant", Text(cfoSeat, "NameText"));
            // Clicking the vacant seat through ExecutiveUI's pointer handler is what starts the
            // recruiting.
            cfoSeat.GetComponent<ExecutiveUI>().OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.Equal("Recruiting...", Text(cfoSeat, "NameText"));

            Click(StatusBar, "TimeControl/TripleTimeButton");
            // Counts only CFO-type employees that have applied, and waits for exactly three of
            // them.
            RunUntil(() => AirportController.Instance.GetDictionaryOfPersonType<EmployeeController>().Values
                .Count(e => e.EmployeeModel.employeeType == Enums.EmployeeType.CFO && e.EmployeeModel.hasApplied) == 3, 1000);
            Click(staff, "HeaderButtons/ApplicantsButton");
            // Filters the rows by employee type because the applicants list can also hold other
            // applicants.
            Transform[] applicants = staff.Find("EmployeeDisplay/EmployeeViewport/EmployeeList").Cast<Transform>()
                .Where(c => c.GetComponent<EmployeeContainerUI>().employee.EmployeeModel.employeeType == Enums.EmployeeType.CFO).ToArray();
            EmployeeController[] candidates = applicants.Select(c => c.GetComponent<EmployeeContainerUI>().employee).ToArray();
            Assert.Equal(3, candidates.Length);

            // The first applicant is hired, then a second hire is attempted while the seat is
            // already filled.
            Hover(applicants[0]);
            Click(applicants[0], "SetEmploymentButton");
            Hover(applicants[1]);
            Click(applicants[1], "SetEmploymentButton");

            // Only the first candidate ends up hired.
            Assert.Equal(new[] { true, false, false }, candidates.Select(e => e.EmployeeModel.isHired));
            Assert.Equal(candidates[0], AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.CFO));
            // The refused second hire leaves this message in the dialog panel.
            Assert.Equal("Cannot hire employee as you already have a CFO.", DialogPanel.Instance.transform.Find("MessageText").GetComponent<Text>().text);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // first row was destroyed while the second still exists.
            Assert.True(applicants[0] == null && applicants[1] != null, "only the hired applicant leaves the applicants list");
            Click(staff, "HeaderButtons/BoardButton");
            // The seat that read "Vacant" and then "Recruiting..." now shows the new CFO's name.
            Assert.Equal(candidates[0].EmployeeModel.fullName, Text(cfoSeat, "NameText"));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void FeesCollectedDuringAnHourAreAddedToTheFundsWhenTheHourEnds()
        {
            float funds = Economy.funds;
            // A bare GameObject is enough here, since the fee call only takes a Transform for the
            // runway.
            Transform runway = new GameObject("Runway").transform;

            // Medium maps to the medium runway fee and Small to the light fee, so the expected sum
            // is built from the economy's own fee fields and follows whatever fees are set.
            EconomyController.Instance.CollectRunwayUseageFee(Enums.ThreeStepScale.Medium, runway);
            EconomyController.Instance.CollectRunwayUseageFee(Enums.ThreeStepScale.Small, runway);
            float fees = Economy.mediumAircraftRunwayFee + Economy.lightAircraftRunwayFee;
            // Collected fees show in the hourly balance at once, but the funds stay unchanged
            // until the hour ends.
            Assert.Equal("+ $" + fees.ToString("N0") + "/h", Text(StatusBar, "MoneyDisplay/HourlyBalanceText"));
            Assert.Equal(funds, Economy.funds);

            PassHour();
            // At the turn of the hour the collected fees are added to the funds exactly, with
            // float equality and no tolerance.
            Assert.Equal(funds + fees, Economy.funds);
            Assert.Equal("$" + (funds + fees).ToString("N0"), Text(StatusBar, "MoneyDisplay/TotalFundsText"));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheEconomyPanelOpenedThroughTheManagementPanelShowsAndFollowsTheHourlyIncome()
        {
            Transform management = OpenManagementPanel("EconomyButton");
            Transform economy = management.Find("EconomyPanel");
            Transform income = economy.Find("BudgetPanel/BudgetOverviewPanel/totalIncomeValueText");
            // GetComponentsInChildren skips inactive objects by default, so this asserts that the
            // economy panel is the only active ManagementPanelUI.
            Assert.Equal(new[] { "EconomyPanel" }, management.GetComponentsInChildren<ManagementPanelUI>().Select(p => p.name));
            Assert.True(income.gameObject.activeInHierarchy);
            Assert.Equal("$0", income.GetComponent<Text>().text);

            EconomyController.Instance.CollectRunwayUseageFee(Enums.ThreeStepScale.Large, new GameObject("Runway").transform);
            // The income text is polled for up to 150 frames instead of being read in the same
            // frame as the fee call.
            RunUntil(() => income.GetComponent<Text>().text != "$0", 150);

            // Large maps to the heavy runway fee, and the income shows that fee formatted with
            // "N0".
            Assert.Equal("$" + Economy.heavyAircraftRunwayFee.ToString("N0"), income.GetComponent<Text>().text);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ALoanTakenFromABankInTheLoansPanelRaisesTheFundsIsPaidBackHourlyAndRepaid()
        {
            Click(StatusBar, "TimeControl/TripleTimeButton");
            // A bank has to exist before the loans panel can offer a loan, so time runs at triple
            // speed until one appears.
            RunUntil(() => BusinessController.Instance.GetListOfAllBusinessesByType<BankModel>().Count > 0, 1000);
            Click(OpenTab("EconomyButton"), "EconomyPanel/HeaderButtons/LoansButton");
            Transform loans = LoansPanelUI.Instance.transform;
            // The loans display is waited for because it is not active in the same frame as the
            // button click.
            RunUntil(() => loans.Find("LoansDisplay").gameObject.activeInHierarchy, 150);
            Transform offer = loans.Find("LoansDisplay/Loan1");
            BankModel bank = offer.GetComponent<LoanContainerUI>().bank;
            // The loan object is kept so its later state can be checked. Its amount is copied now
            // because the hourly payments lower loan.amount.
            LoanModel loan = bank.availableLoan;
            float amount = loan.amount, funds = Economy.funds;
            Assert.Equal(bank.businessName, Text(offer, "LoanDisplay/BankNameText"));
            Assert.Equal("$" + amount.ToString("N0"), Text(offer, "LoanDisplay/LoanInformationContainer/LoanValues/AmountText"));

            // Taking the loan adds its full amount to the funds at once and makes the bank an
            // active business.
            Click(offer, "LoanInteractionButton");
            Assert.True(loan.isActive);
            Assert.Equal(funds + amount, Economy.funds);
            Assert.Contains(bank, BusinessController.Instance.GetListOfActiveBusinessesByType<BankModel>());

            PassHour();
            // After one hour the balance has dropped by one payment: 100000 taken with a 5000
            // hourly payment leaves 95000, compared to one decimal place.
            Assert.Equal(amount - loan.hourlyPayment, loan.amount, 1);
            // The hourly expenses consist of the repayment plus the loan's own HourlyCost.
            Assert.Equal(loan.hourlyPayment + loan.HourlyCost, Economy.hourlyExpenses, 1);

            // The same button now repays what is left of the loan.
            Assert.Equal("REPAY", Text(offer, "LoanInteractionButton/Text"));
            // The funds are read again just before repaying, so the check covers only what the
            // repayment removes.
            funds = Economy.funds;
            Click(offer, "LoanInteractionButton");
            Assert.False(loan.isActive);
            // loan.amount is read after the click, so this check relies on it still holding the
            // balance that was repaid.
            Assert.Equal(funds - loan.amount, Economy.funds, 1);
            Assert.DoesNotContain(bank, BusinessController.Instance.GetListOfActiveBusinessesByType<BankModel>());
            Assert.Empty(exceptions);
        }

        // The status bar's e-mail button opens the management panel (on the e-mail tab); then the named tab of its top panel.
        private static Transform OpenTab(string mainPanelButton)
        {
            // Going through the e-mail button also brings the panel up, with the e-mail tab
            // active, before the named tab is clicked.
            Click(StatusBar, "PanelButtons/EmailButton");
            Click(ManagementPanelController.Instance.transform, "MainTopPanel/" + mainPanelButton);
            return ManagementPanelController.Instance.transform;
        }

        [Fact]
        public void EveryManagementTabAndEconomySubTabOpensAndShowsTheGamesValues()
        {
            Transform management = OpenTab("CEOButton");
            // The profile is fetched fresh so the CEO panel is compared against current data.
            PlayerSessionProfileData profile = GameDataController.Instance.GetUpdatedPlayerSessionProfileData();
            Assert.Equal(profile.PlayerFullName, Text(management, "CEOPanel/CEOInformationDisplay/FullNameValueText"));
            Assert.Equal(profile.playerAirport.airportName, Text(management, "CEOPanel/AirportInformationDisplay/AirportNameValueText"));
            // Each top tab is opened in turn, ending on Economy so that the economy panel is
            // active for the checks below.
            foreach (string tab in new[] { "DashboardButton", "EmailButton", "StaffButton", "OperationsButton", "ManualsButton", "EconomyButton" })
                Click(management, "MainTopPanel/" + tab);
            Transform economy = management.Find("EconomyPanel");
            // In a new game nothing has been collected yet, so the income reads "$0".
            Assert.Equal("$0", Text(economy, "BudgetPanel/BudgetOverviewPanel/totalIncomeValueText"));
            Click(economy, "BudgetPanel/HeaderButtons/FeesButton");
            Transform fees = economy.Find("BudgetPanel/FeesPanel");
            Assert.True(fees.gameObject.activeInHierarchy);
            // The fees view shows the medium landing fee formatted with "N0".
            Assert.Equal("$" + Economy.mediumAircraftRunwayFee.ToString("N0"), Text(fees, "aviationMediumLandingSliderContainer/SliderValueDisplay/SliderValueText"));
            Click(economy, "BudgetPanel/HeaderButtons/SalariesButton");
            Assert.True(economy.Find("BudgetPanel/SalariesPanel").gameObject.activeInHierarchy);
            // The overview is restored before switching the economy panel's own header tabs.
            Click(economy, "BudgetPanel/HeaderButtons/OverviewButton");
            Click(economy, "HeaderButtons/LoansButton");
            // The loans display is polled like in the loan test, as it does not activate in the
            // click's frame.
            RunUntil(() => economy.Find("LoansPanel/LoansDisplay").gameObject.activeInHierarchy, 150);
            Click(economy, "HeaderButtons/ContractsButton");
            Assert.Equal("FILTER BY: ALL", Text(economy, "ContractPanel/HeaderButtons/SortByContractTypeDropdown/Label"));
            Click(economy, "HeaderButtons/ProcurementButton");
            Transform products = economy.Find("ProcurementPanel/ProcureableProductPanel/ProductList");
            // The product list fills over several frames, so the wait runs until a "Shop Upgrade"
            // row appears.
            RunUntil(() => products.Cast<Transform>().Any(p => p.Find("TitleText").GetComponent<Text>().text == "Shop Upgrade"), 300);

            // The operations panel's job-tasks tab lists each kind's task types in its filter, and stays open for an hour.
            Click(management, "MainTopPanel/OperationsButton");
            Click(management, "OperationsPanel/HeaderButtons/JobTasksButton");
            Transform jobTasks = management.Find("OperationsPanel/JobTasksPanel");
            // One dropdown serves both kinds of task. Its option count follows the kind selected,
            // with one option per name in the matching enum.
            Dropdown typeFilter = jobTasks.Find("HeaderButtons/SortByJobTaskTypeDropdown").GetComponent<Dropdown>();
            Click(jobTasks, "HeaderButtons/DisplayVehicleJobTasksButton");
            Assert.Equal(Enum.GetNames(typeof(Enums.VehicleJobTaskType)).Length, typeFilter.options.Count);
            Click(jobTasks, "HeaderButtons/DisplayEmployeeJobTasksButton");
            Assert.Equal(Enum.GetNames(typeof(Enums.EmployeeJobTaskType)).Length, typeFilter.options.Count);
            // The hour runs with the job-tasks panel open, so its updates are also covered by the
            // exception check.
            PassHour();
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AContractorSignedInTheContractsTabIsListedAsAcceptedStartsTheConstructionCourseAndIsCancelled()
        {
            Click(StatusBar, "TimeControl/TripleTimeButton");
            // A contractor business has to exist before the contracts list can offer one.
            RunUntil(() => BusinessController.Instance.GetListOfAllBusinessesByType<ContractorModel>().Count > 0, 500);
            Transform management = OpenTab("EconomyButton"), economy = management.Find("EconomyPanel");
            Click(economy, "HeaderButtons/ContractsButton");
            Transform list = economy.Find("ContractPanel/ContractDisplay/ContractViewport/ContractList");
            // The contract list can hold other kinds of businesses, so the first contractor row is
            // picked by type.
            Transform offer = list.Cast<Transform>().First(c => c.GetComponent<ContractGridContainerUI>().CurrentBusiness is ContractorModel);
            var contractor = (ContractorModel)offer.GetComponent<ContractGridContainerUI>().CurrentBusiness;
            Assert.Equal(contractor.businessName, Text(offer, "InformationList/Header/BusinessNameText"));

            // Clicking a row opens the SelectedContractUI singleton with that business's contract.
            Click(offer);
            Transform selected = Singleton<SelectedContractUI>.Instance.transform;
            Assert.True(selected.Find("SignArea/AcceptButton").gameObject.activeInHierarchy);
            Click(selected, "SignArea/AcceptButton");
            // Accepting closes the selected-contract panel after a few frames, so the test waits
            // for it to go inactive.
            RunUntil(() => !selected.gameObject.activeSelf, 200);
            Assert.True(contractor.contract.isAccepted);
            // The accepted-contracts view must now list the contractor.
            Click(economy, "ContractPanel/HeaderButtons/DisplayAcceptedContractsButton");
            Assert.Contains(contractor, list.Cast<Transform>().Select(c => c.GetComponent<ContractGridContainerUI>().CurrentBusiness));

            // The construction course's first step is done once the signed contractor's workers are called to the airport.
            Click(management, "MainTopPanel/OperationsButton");
            Click(management, "OperationsPanel/HeaderButtons/ConstructionButton");
            // Sending out every signed contractor is what completes the first step of the
            // construction course, and the test waits until the tutorial index moves to 1.
            Click(management, "OperationsPanel/ConstructionPanel/deployAllContractorsButton");
            RunUntil(() => AirportController.Instance.AirportData.currentTerminalTutorialIndex == 1, 1500);
            Assert.True(TutorialController.Instance.constructionTutorialSteps[0].isCompleted);

            Click(management, "MainTopPanel/EconomyButton");
            Click(economy, "ContractPanel/HeaderButtons/DisplayAcceptedContractsButton");
            // The row is looked up again after the tab switches instead of reusing the earlier
            // transform.
            Click(list.Cast<Transform>().First(c => c.GetComponent<ContractGridContainerUI>().CurrentBusiness == contractor));
            // Cancelling asks for confirmation first, and the contract is only dropped after the
            // dialog's Yes.
            Click(selected, "SignArea/CancelButton");
            Click(DialogPanel.Instance.transform, "YesButton");
            Assert.False(contractor.contract.isAccepted);
            Assert.DoesNotContain(contractor, list.Cast<Transform>().Select(c => c.GetComponent<ContractGridContainerUI>().CurrentBusiness));
            // With no contractor, the construction panel no longer offers to send the workers home.
            Click(management, "MainTopPanel/OperationsButton");
            Click(management, "OperationsPanel/HeaderButtons/ConstructionButton");
            // The dismiss button is checked for interactable rather than for being active.
            Assert.False(management.Find("OperationsPanel/ConstructionPanel/dismissAllContractorsButton").GetComponent<Button>().interactable);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void OpeningTheBudgetPanelLeavesTheFeesAsTheyWere()
        {
            // Takes a JsonUtility snapshot of the whole EconomyData, so a change to any serialized
            // field on opening the fees view would change the string.
            string fees = JsonUtility.ToJson(Economy);
            Transform economy = OpenTab("EconomyButton").Find("EconomyPanel");
            Click(economy, "BudgetPanel/HeaderButtons/FeesButton");
            Assert.Equal(fees, JsonUtility.ToJson(Economy));
            Assert.Equal("$" + Economy.heavyAircraftRunwayFee.ToString("N0"), Text(economy, "BudgetPanel/FeesPanel/aviationHeavyLandingSliderContainer/SliderValueDisplay/SliderValueText"));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AnEmailIsListedOpenedAndDeletedInTheEmailTab()
        {
            Click(StatusBar, "TimeControl/TripleTimeButton");
            // Time runs at triple speed until at least one e-mail has been sent, since unsent
            // e-mails are not shown.
            RunUntil(() => EmailController.Instance.emailData.allEmails.Any(e => e.isSent), 300);
            Transform panel = OpenTab("EmailButton").Find("EmailPanel"), list = panel.Find("EmailDisplay/EmailViewport/EmailList");
            EmailModel email = EmailController.Instance.emailData.allEmails.First(e => e.isSent);
            // Single also asserts that the e-mail has exactly one row.
            Transform row = list.Cast<Transform>().Single(c => c.GetComponent<EmailContainerUI>().emailModel == email);
            Assert.Equal(email.subject, Text(row, "SubjectText"));

            // A word typed into the search field leaves only the e-mails whose subject holds it.
            InputField search = panel.Find("HeaderButtons/SearchField").GetComponent<InputField>();
            // Searches for the subject's longest word, and ties keep the earlier word. For "Your
            // first airport report" the word is "airport".
            string word = email.subject.Split(' ').OrderByDescending(w => w.Length).First();
            search.text = word;
            Assert.True(row.gameObject.activeSelf);
            // Each row must be active exactly when its subject contains the word, ignoring case.
            Assert.All(list.Cast<Transform>(), c => Assert.Equal(c.GetComponent<EmailContainerUI>().emailModel.subject.ToLower().Contains(word.ToLower()), c.gameObject.activeSelf));
            // Clearing the search shows all rows again for the lookups below.
            search.text = "";

            // The inbox shown again lists its e-mails anew.
            Click(panel, "TopPanel/InboxButton");
            // One more frame after the click's own frame lets the inbox finish listing again, and
            // the row is then looked up anew because the earlier transform may no longer be in the
            // list.
            PlayerLoopRunner.RunFrame();
            row = list.Cast<Transform>().Single(c => c.GetComponent<EmailContainerUI>().emailModel == email);

            // Opening the e-mail shows it in the selected panel and marks it read.
            row.GetComponent<EmailContainerUI>().OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(panel.Find("SelectedEmailPanel").gameObject.activeSelf);
            Assert.Equal(email.message1, Text(panel, "SelectedEmailPanel/SelectedEmail/TextArea/MessageText1"));
            Assert.True(email.isRead);

            // Trashed from the opened e-mail, then deleted from the trash folder with the row's trash button.
            Click(panel, "SelectedEmailPanel/ActionBar/TrashButton");
            Click(panel, "TopPanel/TrashButton");
            row = list.Cast<Transform>().Single(c => c.GetComponent<EmailContainerUI>().emailModel == email);
            // The hover is needed so the row's trash button can be clicked.
            row.GetComponent<EmailContainerUI>().OnPointerEnter(new PointerEventData(EventSystem.current));
            Click(row, "TrashButton");
            // Deleting from the trash removes the e-mail from the data as well as from the list.
            Assert.DoesNotContain(email, EmailController.Instance.emailData.allEmails);
            Assert.DoesNotContain(email, list.Cast<Transform>().Select(c => c.GetComponent<EmailContainerUI>().emailModel));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheCEOTabShowsTheAirportOnItsMap()
        {
            Transform ceo = OpenTab("CEOButton").Find("CEOPanel");
            Airport airport = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport;
            OnlineMaps map = ceo.GetComponentInChildren<OnlineMaps>();
            // Assert.Single both checks for exactly one marker and returns it.
            OnlineMapsMarker marker = Assert.Single(map.markers);
            Assert.Equal(airport.airportName, marker.label);
            // The marker's Vector2 holds longitude then latitude, both cast from double to float.
            Assert.Equal(new Vector2((float)airport.longitude, (float)airport.latitude), marker.position);
            // The map is centred on the airport's marker.
            Assert.Equal(marker.position, map.position);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheManualsTabListsTheCoursesAndTheStepsOfAnOpenedCourse()
        {
            Transform manuals = OpenTab("ManualsButton").Find("ManualsPanel");
            Transform[] courses = manuals.Find("TutorialBranchesDisplay").Cast<Transform>().ToArray();
            // The course headers must appear in this exact order.
            Assert.Equal(new[] { "Construction", "Aircraft and Airlines", "Franchise", "Conveyor Belt System" }, courses.Select(c => Text(c, "TutorialHeaderText")));

            // Clicking the first course, Construction, fills the steps list.
            Click(courses[0]);
            Transform[] steps = manuals.Find("TutorialStepsDisplay/TutorialStepsViewport/TutorialStepsList").Cast<Transform>().ToArray();
            // Every step header is numbered from 1 and followed by the tutorial's own header text.
            Assert.Equal(TutorialController.Instance.constructionTutorialSteps.Select((t, i) => "Step " + (i + 1) + ": " + t.headerText), steps.Select(c => Text(c, "HeaderText")));
            Assert.Equal("Step 1: Sign A Construction Company", Text(steps[0], "HeaderText"));
            // In a new game the first construction step is still in progress.
            Assert.Equal("IN PROGRESS", Text(steps[0], "CompletionBar/StatusText"));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheConveyorBeltSystemAndTheShopUpgradeBoughtInProcurementBringTheirBuildButtons()
        {
            HireExecutives(Enums.EmployeeType.ProcurementDirector, Enums.EmployeeType.COO, Enums.EmployeeType.StrategyDirector);
            Transform management = ManagementPanelController.Instance.transform, economy = management.Find("EconomyPanel");
            Click(management, "MainTopPanel/EconomyButton");
            Click(economy, "HeaderButtons/ProcurementButton");
            Transform products = economy.Find("ProcurementPanel/ProcureableProductPanel/ProductList");
            // Rows are searched again on each call, and the function returns null while a product
            // is not listed.
            Transform Product(string title) => products.Cast<Transform>().FirstOrDefault(p => Text(p, "TitleText") == title);
            RunUntil(() => Product("Baggage Handling Service") != null && Product("Shop Upgrade") != null, 300);
            var buttons = Singleton<UpgradeButtonController>.Instance;
            // Neither build button is shown before the purchase.
            Assert.False(buttons.conveyorBeltSystemButtonTransform.gameObject.activeSelf || buttons.shopButtonTransforms[0].gameObject.activeSelf);

            float funds = Economy.funds;
            Click(Product("Baggage Handling Service"), "OrderButton");
            Click(Product("Shop Upgrade"), "OrderButton");
            // The funds must drop by exactly 250000 and 50000 for the two orders, compared with
            // float equality.
            Assert.Equal(funds - 250000f - 50000f, Economy.funds);
            Assert.Equal("IN PROGRESS", Text(Product("Shop Upgrade"), "OrderButton/Text"));

            // They are delivered after 6 and 20 hours.
            PassTheNight();
            // After the night, the wait runs until both build buttons are active.
            RunUntil(() => buttons.conveyorBeltSystemButtonTransform.gameObject.activeSelf && buttons.shopButtonTransforms[0].gameObject.activeSelf, 300);

            // The conveyor belt system brings the service truck; a quantity of 2 typed into its row shows twice the cost of one.
            Click(economy, "HeaderButtons/ProcurementButton");
            // Procurement is opened again so that the list shows the truck the conveyor belt
            // system makes available.
            RunUntil(() => Product("Crafter Service Truck") != null, 300);
            Transform truck = Product("Crafter Service Truck");
            truck.Find("QuantityInputField").GetComponent<InputField>().text = "2";
            Assert.Equal("COST: 2000$ + 50$/H", Text(truck, "CostValueText"));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ADeliveryTruckWithNothingToDeliverDrivesTheRoadFromTheWorldEntryToTheWorldExit()
        {
            // The truck is expected to spawn at the east spawn point and leave at the east exit.
            Vector3 entry = TrafficController.Instance.eastVehicleSpawnPoint.transform.position;
            Vector3 exit = TrafficController.Instance.eastVehicleExitPoint.transform.position;
            TrafficController.Instance.SpawnVehicleInstantly(Enums.VehicleType.DeliveryTruck);
            // The vehicle list is polled until the spawned truck's GameObject is active.
            RunUntil(() => TrafficController.Instance.GetVehicleList().Values.Any(v => v.gameObject.activeSelf), 100);
            // Single also asserts that no other vehicle is in the list yet.
            VehicleController truck = TrafficController.Instance.GetVehicleList().Values.Single();
            Assert.IsType<DeliveryTruckController>(truck);
            Assert.Equal(entry, truck.transform.position);

            Click(StatusBar, "TimeControl/TripleTimeButton");
            var track = new List<Vector3>();
            RunUntil(() =>
            {
                // The position is recorded on every frame while the truck is in the list. The
                // frame on which it is removed adds nothing, so the last entry is its final
                // position on the road.
                bool returned = !TrafficController.Instance.GetVehicleList().ContainsValue(truck);
                if (!returned) track.Add(truck.transform.position);
                return returned;
            }, 1500);

            float furthest = track.Max(p => p.y);
            // The truck must have reached more than 100 units above its entry y, which rules out a
            // truck that turned back near the entry.
            Assert.True(furthest > entry.y + 100f, "the truck turned back early, at y " + furthest);
            // The last recorded position has to lie within 20 units of the exit point.
            Assert.True(Vector2.Distance(track.Last(), exit) < 20f, "the truck left the world at " + track.Last());
            // Every recorded point must lie within 4 units of the nearest normal-road node.
            Assert.All(track, p => Assert.True(Vector2.Distance(p, TrafficController.Instance.GetNearestNode(p, Enums.RoadType.NormalRoad).worldPosition) < 4f, "off the road at " + p));
            Assert.Empty(exceptions);
        }
    }
}
