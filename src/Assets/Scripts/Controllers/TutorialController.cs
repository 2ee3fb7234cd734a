/*
 * Runs the in-game tutorial courses. Each course is an ordered list of Tutorial steps held in one
 * of four branch lists, and each course's progress is a per-branch index stored in
 * AirportController's AirportData. CreateNewTutorials builds every step, with player and city
 * details baked into its text and emails, and then shows the step at each branch's current index.
 * InitializeTutorials subscribes to TimeController and re-marks steps from the saved indexes
 * without sending emails. On each NotifyMinuteHasPassed call, every branch checks its current
 * step's completion condition; when the condition holds it marks the step done, advances the
 * stored index and sends the next step's email. The conveyor belt branch is skipped wherever
 * GameController's disableBaggageSimulation is set, except during restore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Singleton base gives the Instance-style access used for the other controllers here.
/// IObserverMinutesTime is the interface whose NotifyMinuteHasPassed is implemented below, and it
/// is what lets TimeController.Subscribe take this object in InitializeTutorials.
/// </summary>
public class TutorialController : Singleton<TutorialController>, IObserverMinutesTime
{

    /// <summary>
    /// Shape of a step's completion check: no arguments, true once the step's goal is met. The
    /// checks handed to each Tutorial below, such as HasTerminal, are passed as method groups, and
    /// TryMoveToNextTutorial invokes them through completeCondition() with no arguments.
    /// </summary>
    public delegate bool CompletionCondition();

    /// <summary>
    /// Construction course steps in display order. A step's position in the list is its index,
    /// which is compared against AirportData.currentTerminalTutorialIndex. The list starts empty
    /// and is only filled by CreateTerminalTutorialBranch, so saved indexes only mean something
    /// after steps have been added.
    /// </summary>
    public List<Tutorial> constructionTutorialSteps = new List<Tutorial>();
    /// <summary>
    /// Airside course steps, paired with AirportData.currentAircraftTutorialIndex. Steps are
    /// appended by CreateAircraftTutorialBranch in the order they should be completed.
    /// </summary>
    public List<Tutorial> aircraftTutorialSteps = new List<Tutorial>();
    /// <summary>
    /// Franchise course steps, paired with AirportData.currentFranchiseTutorialIndex. The three
    /// steps added in CreateFranchiseTutorialBranch take indexes 0 to 2, so an index of 3 means the
    /// course is finished.
    /// </summary>
    public List<Tutorial> franchiseTutorialSteps = new List<Tutorial>();
    /// <summary>
    /// Conveyor belt course steps, paired with AirportData.currentConveyorBeltSystemTutorialIndex.
    /// The list is built and restored in every case, but it is displayed and advanced only when
    /// baggage simulation is enabled.
    /// </summary>
    public List<Tutorial> conveyorBeltSystemTutorialSteps = new List<Tutorial>();

    private void Awake()
    {
        // Unity calls this class's Awake instead of the base one, so the explicit base call is
        // what keeps the Singleton setup running for this component.
        base.Awake();
    }

    /// <summary>
    /// Resume path: registers for minute callbacks, then applies saved progress. It builds no steps
    /// itself, so each branch list must already hold entries for every saved index before this
    /// runs.
    /// </summary>
    public void InitializeTutorials()
    {
        // Once subscribed, TimeController can call NotifyMinuteHasPassed, which starts evaluating
        // completion conditions for the current steps.
        Singleton<TimeController>.Instance.Subscribe(this);
        // Restoring only sets flags and sends nothing, so a resumed game does not resend the email
        // of the step the player is already on.
        RestoreTutorials();
    }

    /// <summary>
    /// Rebuilds step flags from a saved index. Every step below the index is marked completed and
    /// active; the step at the index is marked active but not completed. For example, index 2 on a
    /// six-step list marks steps 0 and 1 as done and active, marks step 2 active, and leaves steps
    /// 3 to 5 untouched. The index must be no greater than the list's count.
    /// </summary>
    private void RestoreSavedTutorials(int index, List<Tutorial> tutorials)
    {
        // Completed steps are also flagged active. This mirrors live play, where
        // DisplayNextTutorial activates a step and TryMoveToNextTutorial never deactivates it when
        // the step completes.
        for (int i = 0; i < index; i++) {
            tutorials[i].isCompleted = true;
            tutorials[i].isActive = true;
        }

        // When the index equals Count the course is finished and there is no current step to
        // activate. For example, index 3 on the three-step franchise list activates nothing.
        if (tutorials.Count > index) {
            tutorials[index].isActive = true;
        }
    }

    /// <summary>
    /// Fresh-start path: builds all steps, then shows the step at each branch's current AirportData
    /// index by activating it and sending its email. CreateTutorials appends to the lists, so the
    /// lists should be empty when this runs. Unlike InitializeTutorials, this method does not
    /// subscribe to TimeController.
    /// </summary>
    public void CreateNewTutorials()
    {
        // Steps must exist before the DisplayNextTutorial calls. Those calls do nothing when the
        // index is not below the list count, so on empty lists no first emails would go out.
        CreateTutorials();
        // ref passes the AirportData field itself rather than a copy. DisplayNextTutorial leaves
        // it unchanged, but the same pattern lets TryMoveToNextTutorial write progress straight
        // into the airport data.
        DisplayNextTutorial(constructionTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentTerminalTutorialIndex);
        DisplayNextTutorial(aircraftTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentAircraftTutorialIndex);
        DisplayNextTutorial(franchiseTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentFranchiseTutorialIndex);

        // With baggage simulation disabled, the conveyor belt course is still built, but its first
        // step is neither activated nor emailed.
        if (!Singleton<GameController>.Instance.disableBaggageSimulation) {
            DisplayNextTutorial(conveyorBeltSystemTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentConveyorBeltSystemTutorialIndex);
        }
    }

    /// <summary>
    /// Applies each branch's saved AirportData index through RestoreSavedTutorials. All four
    /// branches are restored, including the conveyor belt branch, whether or not baggage simulation
    /// is enabled.
    /// </summary>
    private void RestoreTutorials()
    {
        RestoreSavedTutorials(Singleton<AirportController>.Instance.AirportData.currentTerminalTutorialIndex, constructionTutorialSteps);
        RestoreSavedTutorials(Singleton<AirportController>.Instance.AirportData.currentAircraftTutorialIndex, aircraftTutorialSteps);
        RestoreSavedTutorials(Singleton<AirportController>.Instance.AirportData.currentFranchiseTutorialIndex, franchiseTutorialSteps);
        RestoreSavedTutorials(Singleton<AirportController>.Instance.AirportData.currentConveyorBeltSystemTutorialIndex, conveyorBeltSystemTutorialSteps);
    }

    /// <summary>
    /// Collects the player and city details once and hands them to each branch builder, which bakes
    /// them into step text and emails. The values are joined into strings at this point, so later
    /// changes to the player's name or city do not reach steps that are already built. The branches
    /// are built in a fixed order: terminal, aircraft, franchise, conveyor belt.
    /// </summary>
    private void CreateTutorials()
    {
        // cityEmailAddress is used as a domain suffix. The builders append it directly after a
        // sender's local part, both in the sender field and in the signature.
        string cityDomain = EmailController.Instance.cityEmailAddress;
        // Each of these three lines calls GetUpdatedPlayerSessionProfileData separately and keeps
        // just one field from the result.
        string cityName = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.city.cityName;
        string playerFirstName = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerFirstName;
        string playerFullName = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().PlayerFullName;

        // Relative folder prefix that each builder joins with a file name to form a step's image
        // path, for example dataPath + "T_Terminal.png".
        string path = "/DataFiles/TutorialImages/";

        CreateTerminalTutorialBranch(cityDomain, cityName, playerFirstName, playerFullName, path);

        CreateAircraftTutorialBranch(cityDomain, cityName, playerFirstName, playerFullName, path);

        CreateFranchiseTutorialBranch(cityDomain, cityName, playerFirstName, playerFullName, path);

        // The conveyor belt branch gets a fixed literal as its domain argument instead of
        // cityDomain, so its sender fields and signatures use that fixed suffix rather than the
        // city's address.
        CreateConveyorBeltSystemTutorialBranch("kopgemanu", cityName, playerFirstName, playerFullName, path);
    }

    /// <summary>
    /// Minute observer callback. Each call tries once to advance every branch, so a branch moves at
    /// most one step per call. For example, if the player already has a terminal, sidewalks and a
    /// secure zone when the terminal step becomes current, completing the next three steps takes
    /// three more calls, and each call sends one email.
    /// </summary>
    public void NotifyMinuteHasPassed()
    {
        // false means no forcing: the branch advances only if the current step's completion
        // condition returns true and the step is not already marked completed.
        TryMoveToNextTutorial(constructionTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentTerminalTutorialIndex, false);
        TryMoveToNextTutorial(aircraftTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentAircraftTutorialIndex, false);
        TryMoveToNextTutorial(franchiseTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentFranchiseTutorialIndex, false);

        // Same baggage guard as in CreateNewTutorials, so the conveyor belt index never moves
        // while the simulation is off.
        if (!Singleton<GameController>.Instance.disableBaggageSimulation) {
            TryMoveToNextTutorial(conveyorBeltSystemTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentConveyorBeltSystemTutorialIndex, false);
        }
    }

    /// <summary>
    /// Appends the construction course steps in order. Each email subject takes its number from
    /// constructionTutorialSteps.Count + 1, evaluated before that step is added, so with an empty
    /// list the first subject ends in 1 and the second in 2. Every email repeats the same sender
    /// and signature strings with cityDomain appended.
    /// </summary>
    private void CreateTerminalTutorialBranch(string cityDomain, string cityName, string playerFirstName, string playerFullName, string dataPath)
    {
        // Arguments, by position: a title, body text, an image path, further text, an EmailModel,
        // and the completion check. The check is a method group, not a call, so nothing is checked
        // while the step is being built. The EmailModel here takes a subject, a sender, a
        // greeting, an empty string, a closing text and a signature.
        Tutorial tutorialStep = new Tutorial(
            "Sign A Construction Company",
            "The first step towards constructing an airport is appointing a contractor company, therefore you will need to sign a contract with an external construction company to get started. To sign a contract, go to the Contracts Tab in the Economy Panel and review your offers. Once you have signed a deal with a company you then need to head over to the Operations Panel and open the Constructions Tab to call the construction workers to your airport. When they have arrived they will start building.\n\n" +
            "To-Do List: \n\n" +
            "1. Open the Economy Panel and navigate to the Contracts Tab.\n" +
            "2. Sign a contract with a contractor.\n" +
            "3. Open the Operations Panel and navigate to the Construction Tab.\n" +
            "4. Make sure that at least one (1) Contractor Off-load Site and one (1) Delivery Site exists.\n" +
            "5. Deploy the construction crew.\n",
            dataPath + "T_SignConstruction.png",
            "Construction requires construction material which will be delivered to a Delivery Site by an external delivery company. The price of the construction material is included in the object's cost. Contractors usually have a deployment fee and when they arrive you will have to pay them by the hour. When done constructing, do not forget to send them home otherwise there is an imminent risk of racking up a bill.",
            new EmailModel(
                "Construction Tutorial: Step " + (constructionTutorialSteps.Count + 1),
                "Erik Lund <erik.lund" + cityDomain,
                "Hey there " + playerFullName + ", my name is Erik Lund and I works as a Senior Consultant with the City Construction Office. " +
                "I've heard that you're interested in learning how to construct an airport and for this reason I have given you access to the Manuals panel where you can take various CEO courses.",
                string.Empty,
                "A new cE-Online Course, Construction, has been enabled in your learning portal. Head over to the Manuals Panel to begin your learning process!", 
                "Erik Lund - Senior Consultant / City Construction\n\n" +
                "Mobile: +4667346523\n" +
                "E-mail: erik.lund" + cityDomain + "\n" +
                "Visit: West St. 1337, H34512"),
            ConstructionController.Instance.ContractorsExistInWorld);

        // The first appended step takes index 0, the index shown by CreateNewTutorials when the
        // saved terminal index is zero.
        constructionTutorialSteps.Add(tutorialStep);

        // Completes when AirportController's HasTerminal returns true. The check is only evaluated
        // once this step is current, because TryMoveToNextTutorial looks at just the step at the
        // saved index.
        tutorialStep = new Tutorial(
            "Construct Terminal",
            "With construction workers en route to the construction site you are now ready to start placing out objects and forming a blueprint for the airport. It is highly recommended to start by placing the terminal foundation as a first step. Please refer to the below image of an exact depiction of the terminal construction function.",
            dataPath + "T_Terminal.png",
            "1. Open the Structures Section in the Construction Panel (bottom left of screen)" +
            "2. Select Terminal Foundation. " +
            "3. Drag the desired terminal size and wait for construction workers to get to work. \n\n" +
            "Tip: To demolish a specific object, hold CTRL when the corresponding object is selected in building panel and left click. To delete an area or room, press the area and select 'Delete' button in the displayed panel.",
            new EmailModel(
                "Construction Tutorial: Step " + (constructionTutorialSteps.Count + 1),
                "Erik Lund <erik.lund" + cityDomain,
                "Hello there again, great job on signing that construction company! Now it's time to start building the airport.",
                string.Empty,
                "A new step in the Construction cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Erik Lund - Senior Consultant / City Construction\n\n" +
                "Mobile: +4667346523\n" +
                "E-mail: erik.lund" + cityDomain + "\n" +
                "Visit: West St. 1337, H34512"),
            Singleton<AirportController>.Instance.HasTerminal);

        constructionTutorialSteps.Add(tutorialStep);

        // This step passes string.Empty as its image path, unlike its neighbours. It completes on
        // HasBasicPublicTransport.
        tutorialStep = new Tutorial(
            "Connect to the Public Transport System",
            "With a terminal built it is highly recommend to construct a bus stop so that the closest cities can implement bus lines to your airport. " +
            "Additionally you can  build some car drop-off sites which will allow employees and passengers to arrive by car. Passengers and employees can only arrive at an airport if it has Bus Stops and or Car Drop-off Sites and only if the Airport status is set to 'Open'.",
            string.Empty,
            "1. Open the Infrastructure Section in the Construction Panel (bottom left of screen).\n" +
            "2. Select Bus Stop or Car Drop-Off.\n" +
            "3. Make sure that the airport is opened via the Operations Panel before expecting anyone to arrive!\n\n" +
            "Note that for a bus stop or equivalent to be demolished, no persons or vehicle can interact with it so make sure to Deactivate it before trying to remove it.",
            new EmailModel(
                "Construction Tutorial: Step " + (constructionTutorialSteps.Count + 1),
                "Erik Lund <erik.lund" + cityDomain,
                "Hello " + playerFullName + "!\n\n " +
                "We here at the city's Public Transportation Office were wondering on how you were expecting passengers to be able to go to your airport if there is no connection to any transport system.",
                string.Empty,
                "A new step in the Construction cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Erik Lund - Senior Consultant / City Construction\n\n" +
                "Mobile: +4667346523\n" +
                "E-mail: erik.lund" + cityDomain + "\n" +
                "Visit: West St. 1337, H34512"),
            Singleton<AirportController>.Instance.HasBasicPublicTransport);

        constructionTutorialSteps.Add(tutorialStep);

        // Completes on HasSidewalk. The greeting uses only the player's first name, while earlier
        // steps use the full name.
        tutorialStep = new Tutorial(
            "Person Walking Restrictions",
            "As airports are complex megastructures it is important to remember that different persons are should only be allowed within different areas and on different types of surface. " +
            "The Government has set the following rules for how people can move about an airport:\n\n" +
            "1. Construction workers can walk across any surface and any zone area. They can walk on grass and across roads and do not need to pass security checkpoints.\n\n" +
            "2. Passengers and employees can only walk on sidewalks and inside the terminal. They are required to pass security checkpoints if moving to a new zone area.\n\n" +
            "3. Security personnel are not required to pass security checkpoints.\n\n",
            dataPath + "T_PersonRestrictions1.png",
            "1. Open the Infrastructure Section in the Construction Panel\n" +
            "2. Select Sidewalk.\n" +
            "3. Place sidewalks to enable passengers and employees to go from Bus Stop and Car Drop-offs to the terminal building.\n\n" +
            "Important: For passengers and employees to cross roads you must place Crosswalks!",
            new EmailModel(
                "Construction Tutorial: Step " + (constructionTutorialSteps.Count + 1),
                "Erik Lund <erik.lund" + cityDomain,
                "Hello " + playerFirstName + "\n\nI just realized I forgot to inform you about person walking restrictions. Please see the new cE-Online Course as this is an important step in the construction process.",
                string.Empty,
                "A new step in the Construction cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Erik Lund - Senior Consultant / City Construction\n\n" +
                "Mobile: +4667346523\n" +
                "E-mail: erik.lund" + cityDomain + "\n" +
                "Visit: West St. 1337, H34512"),
            Singleton<AirportController>.Instance.HasSidewalk);

        constructionTutorialSteps.Add(tutorialStep);

        // The key name comes from toggleZones.ToString() at build time, so rebinding the key later
        // leaves the old name in this text until steps are rebuilt. The step completes on
        // HasSecureZone.
        tutorialStep = new Tutorial(
            "Zoning Restrictions",
            "An airport can be divided into several different zones. An area that is not zoned at all is known as an Open Area and can be accessed by anyone. However, certain objects such as Boarding Desks are required to be placed inside a Secure Area. A Secure Area is an area that is zoned with the Secure Zone and for a person to access it they are required to pass through a security checkpoint when entering and a secure area exit when leaving.\n\nAreas can also be zoned for employee access only. To do this, use the Staff Zone tool.\n\nPlease refer to the below image for an ideal perspective of how a typical person flow between different zones can be structured.",
            dataPath + "T_ZoneRestrictions1.png",
            "Zone your airport to prepare for the different perimeter separation. NOTE! The entire secure zone area must be connected including doors and pathways.\n\nTip: Use the " + Singleton<PlayerInputController>.Instance.toggleZones.ToString() + " key to display zones.",
            new EmailModel(
                "Construction Tutorial: Step " + (constructionTutorialSteps.Count + 1),
                "Erik Lund <erik.lund" + cityDomain,
                "Hello " + playerFirstName + ", \n\nWhen designing your airport, you should pay extra attention to the use of different zones such as Open Zone, Secure Zone and Staff Zone.",
                string.Empty,
                "A new step in the Construction cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Erik Lund - Senior Consultant / City Construction\n\n" +
                "Mobile: +4667346523\n" +
                "E-mail: erik.lund" + cityDomain + "\n" +
                "Visit: West St. 1337, H34512"),
            Singleton<AirportController>.Instance.HasSecureZone);

        constructionTutorialSteps.Add(tutorialStep);

        tutorialStep = new Tutorial(
            "Security and Queues",
            "With a Secure Area established you can now build a security checkpoint to allow the transfer between areas. A very important part of any airport is having structured queueing. Once a security checkpoint has been built you can click on it to reveal its control panel. Here you can designate to what person type of person  the security checkpoint should cater to: Passengers, employees or both. The Build Queue option will allow you to create structured queues which the passenger generally prefer even though it is not required.",
            dataPath + "T_Security1.png",
            "Build a security checkpoint and then build a queue for it. Remember, check-in desks can also have structured queues built the same way.\n\nTip: Use " + Singleton<PlayerInputController>.Instance.toggleQueues.ToString() + " to display queues.",
            new EmailModel(
                "Construction Tutorial: Step " + (constructionTutorialSteps.Count + 1),
                "Erik Lund <erik.lund" + cityDomain, 
                "Great job " + playerFirstName + "! I see that we now have a secure area. Please proceed to the next course step which is also the final step. Thanks for this correspondence we've had and good luck in the future!",
                string.Empty, 
                "A new step in the Construction cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Erik Lund - Senior Consultant / City Construction\n\n" +
                "Mobile: +4667346523\n" +
                "E-mail: erik.lund" + cityDomain + "\n" +
                "Visit: West St. 1337, H34512"),
            Singleton<AirportController>.Instance.HasSecurityCheckpoint);

        // Appends the security checkpoint step, which completes on HasSecurityCheckpoint. Its text
        // embeds toggleQueues in the same way as above. With five steps already in the list, its
        // subject reads Step 6.
        constructionTutorialSteps.Add(tutorialStep);
    }

    /// <summary>
    /// Builds the airside steps. Each email subject is numbered from aircraftTutorialSteps.Count +
    /// 1 at the moment the step is built, so with an empty list the stand step reads Step 1 and the
    /// taxiway step reads Step 2. The signature is shared and has cityDomain appended, and the
    /// first greeting also names the city.
    /// </summary>
    private void CreateAircraftTutorialBranch(string cityDomain, string cityName, string playerFirstName, string playerFullName, string dataPath)
    {
        // Completes when AirportController's HasStand returns true.
        Tutorial tutorialStep = new Tutorial(
            "Aircraft Stands",
            "Aircraft are a core element of your airport's operation. Aircraft require an aircraft stand to be able to park at your airport and there are several stand sizes that can be built. The Small Aircraft Stand can be operated by both General Aviation (small private planes) and smaller Commercial Flights. If you want to enable commercial flights on a stand, the stands are required to be placed adjacent to a terminal building with a secure zone and to be connected with a Boarding Desk. Stands that are only intended for operation by General Aviation (GA for short) can be placed anywhere and do not require a direct connection with a terminal structure. \n\nPlease see the below image for a more exact depiction.",
            dataPath + "T_AircraftStand.png",
            "Here's a rundown of what aircraft stands are about: \n\n" + 
            "1. Small Aircraft Stand: Can be operated by GA and Commercial Flights and can be built with Grass, Concrete or Asphalt foundation.\n" +
            "2. Medium Aircraft Stand: Can be operated by Commercial Flights and can be built with Concrete or Asphalt Foundation." +
            "\n\nOnce you have started the terminal construction place some aircraft stands to get started on the construction of the airside of your airport.",
            new EmailModel(
                "Airside Construction Tutorial: Step " + (aircraftTutorialSteps.Count + 1),
                "Clara Schumann <clara.schumann" + cityDomain,
                "Dear " + playerFullName + ",\n\n" +
                "My name is Clara Schumann and I have been hired by the city of " + cityName + " to assist in setting up the new airport." + 
                "I have been informed by Erik that the terminal construction should soon start so this is a good time to start planning how your airport will handle flights. I have enabled a new course for you in your learning platform. Head over there now to start getting busy with aircraft!",
                string.Empty,
                "A new cE-Online Course, Aircraft & Airlines, has been enabled in your learning portal. Head over to the Manuals Panel to begin your learning process!",
                "Clara Schumann | Senior Aero Stationary Engineer \n\n" +
                "Mobile: 00246823845\n" +
                "Email: clara.schumann" + cityDomain + "\n" +
                "Location: East St. 7331, H11233"),
            Singleton<AirportController>.Instance.HasStand);

        aircraftTutorialSteps.Add(tutorialStep);

        // The body embeds the toggleTaxiways key name at build time. The step completes on
        // TaxiwayController's HoldingPointExists, reached through TaxiwayController.Instance in
        // the same way ConstructionController is reached in the first construction step.
        tutorialStep = new Tutorial(
            "Continuing Airside Construction",
            "To support aircraft operations you need to construct a runway and an air traffic control (ATC) tower. These can be built very easily, so this step will not go into the details of that here. Instead, we will focus on taxiway construction. " +
            "First you will need to lay down a taxiway foundation of your choice and make sure it covers a full path from the runway to any aircraft stands. After placing the taxiway foundation " +
            " you can then specify the taxiway path which is the path an aircraft will follow. Make sure that all aircraft stands have connection with the runway center line. Press " + Singleton<PlayerInputController>.Instance.toggleTaxiways.ToString() + " to toggle taxiway paths.\n\n" +
            "Once the taxiway paths has been constructed you can right click on them to place out holding points. A holding point is a position on the taxiway on which an aircraft can hold and wait, i.e. further instructions from the air traffic controller and are very important to ensure that aircraft can safely enter and exit a runway. You can place as many holding points as you like and they can be used to better control the flow of your  ground traffic.", 
            dataPath + "T_TaxiwayPlacement.png",
            "Please refer to this checklist for proper aircraft ready construction:\n" + 
            "1. Construct a Runway.\n" + 
            "2. Construct an ATC Tower.\n" +
            "3. Lay down taxiway foundation.\n" +
            "4. Drag out taxiway paths (make sure all taxiways are connected).\n" +
            "5. Toggle holding points by right clicking on a taxiway path (press T for visual guidance).",
            new EmailModel(
                "Airside Construction Tutorial: Step " + (aircraftTutorialSteps.Count + 1),
                "Clara Schumann <clara.schumann" + cityDomain,
                "Hi again,\n\nIt is now time to further expand your airport. Please proceed to the learning platform and get started with the new step.",
                string.Empty,
                "A new step in the Aircraft cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Clara Schumann | Senior Aero Stationary Engineer \n\n" +
                "Mobile: 00246823845\n" +
                "Email: clara.schumann" + cityDomain + "\n" +
                "Location: East St. 7331, H11233"),
            TaxiwayController.Instance.HoldingPointExists);

        aircraftTutorialSteps.Add(tutorialStep);

        // Completes on HasFuelDepot. Its subject is numbered from aircraftTutorialSteps.Count + 1,
        // and that list holds two entries at this point, which gives Step 3.
        tutorialStep = new Tutorial(
            "Aircraft Fuel Services",
            "A great source of approval and economic growth in relation to your airport operations is the offering of airport fuel services. " +
            "Aircraft are generally propelled by two different types of propellant: AVGAS 100LL and JET-A1. Avgas 100LL is typically consumed by smaller GA aircraft whilst Jet A1 is an A grade propellant used by Commercial aircraft. There are however of course exceptions and it may vary depending on the aircraft model type.\n\n" +
            "The first thing you need to do is to procure a fuel technology via the Procurement Panel, so that you can build fuel depots and accept contracts. Before you can offer aircraft refueling services you need to sign a contract with an Aircraft Fuel Provider. Do this by navigating to the Contracts Tab in the Economy Panel and review your Aircraft Fuel Provider offers. You must also have procured either the AVGAS 100LL or JET-A1 fuel technology depending on what you plan to offer. Please refer to the below image: ",
            dataPath + "T_Fuel.png",
            "Consider the following criteria's required for you to become compliant with Aircraft Refueling Services: \n\n" +
            "- There are two fuel types available, JET-A1 & AVGAS 100LL).\n" +
            "- JET-A1 is for jet and larger commercial aircraft.\n" +
            "- AVGAS 100LL is for smaller general aviation aircraft.\n" +
            "- Fuel services must be procured via the Procurement Tab in the Economy Panel.\n" +
            "- A contract with an Aviation Fuel Supplier is required.\n" +
            "- Fuel Depots must be constructed prior to offering the service.\n" +
            "- The Aircraft Refueling Service must be toggled ''on' in the Operations Panel.\n",
            new EmailModel(
                "Airside Construction Tutorial: Step " + (aircraftTutorialSteps.Count + 1),
                "Clara Schumann <clara.schumann" + cityDomain,
                "Dear " + playerFullName + ",\n\n" +
                "I have heard that many of your airline and general aviation customers have started to ask for refueling service for their aircraft. This is a great extra source of income for your airport and something that will greatly boost your approval rate on several fronts. Please refer to the newly unlocked step in your learning portal!",
                string.Empty,
                "A new step in the Aircraft cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Clara Schumann | Senior Aero Stationary Engineer \n\n" +
                "Mobile: 00246823845\n" +
                "Email: clara.schumann" + cityDomain + "\n" +
                "Location: East St. 7331, H11233"),
            Singleton<AirportController>.Instance.HasFuelDepot);

        constructionTutorialSteps.Add(tutorialStep);
    }

    /// <summary>
    /// Franchise course in three steps, each subject numbered from franchiseTutorialSteps.Count +
    /// 1. Its signature embeds cityName as well as cityDomain.
    /// </summary>
    private void CreateFranchiseTutorialBranch(string cityDomain, string cityName, string playerFirstName, string playerFullName, string dataPath)
    {
        // Completes on AirportController's HasFoodFranchiseOrShopFranchiseUpgrade.
        Tutorial tutorialStep = new Tutorial(
            "Procure Franchise Upgrades",
            "Eventually your passengers will want to get something to eat and maybe spend some money buying products at your airport. Passengers like to shop and this is equally a way to improve your passengers opinion of you airport as well as a way to earnsome extra money. " +
            "Instead of having you as the airport CEO to deal with shop management, you can simply rent the space to an external company or franchise. They will then happily pay rent and if you get a good deal you can even earn a percentage of each sale.",
            dataPath + "T_franchise1.png",
            "1. Hire a Straregy Director to get started with franchises!\n" +
            "2. Go to the Economy Panel and open up the Procurements Tab.\n" +
            "3. Procure the upgrade for a Franchise, either Shop or Food.",
            new EmailModel(
                "Franchises Tutorial: Step " + (franchiseTutorialSteps.Count + 1),
                "Adam Smith <smith.adam" + cityDomain,
                "Dear " + playerFirstName + ",\n\n" +
                "I hear only good things about the new airport and I thought I contact you regarding a business opportunity that you are missing out on. You see, passengers are hungry and have a demand for shopping. This is a good opportunity to increase your airport rating and at the same time earn some extra money.",
                string.Empty,
                "If this sounds interesting, you should look into the procurement panel and see if you can purchase the food or shop unlockable. In the meantime I will arrange the papers for you to get started. I will be in touch!", 
                "Adam Smith - Economic Advisor for the city of " + cityName + "\n\n" +
                "Email: smith.adam" + cityDomain + "\n" +
                "Cell Phone: 00954669742\n" +
                "Visiting Address: Please no visitors!"),
            Singleton<AirportController>.Instance.HasFoodFranchiseOrShopFranchiseUpgrade);

        franchiseTutorialSteps.Add(tutorialStep);

        // Completes once HasFoodOrFranchiseRoomAndItems returns true. This step only becomes
        // current after the upgrade step above has completed.
        tutorialStep = new Tutorial(
            "Build Franchise Rooms",
            "Time to get going! Start by dragging out a shop or a food room somewhere in the terminal. Remember that passenger spend the most time in the secure area so this is probably where you will be able to make most profit. Each room type have specific items that are required before a company will be interested in renting that area.",
            dataPath + "T_franchise2.png",
            "1. Drag out a food or shop room.\n" +
            "2. Place the required items (shop shelves, cafe fridges etc.). \n\n" +
            "Important: Businesses have different demands on both size and number of items!",
            new EmailModel(
                "Franchises Tutorial: Step " + (franchiseTutorialSteps.Count + 1),
                "Adam Smith <smith.adam" + cityDomain,
                "Hi again,\n\n" +
                "Great! Most paperwork are done here. Now you just need to place a room and the necessary items for external businesses to be able to sell their goods at your airport.",
                string.Empty,
                "A new step in the Aircraft cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Adam Smith - Economic Advisor for the city of " + cityName + "\n\n" +
                "Email: smith.adam" + cityDomain + "\n" +
                "Cell Phone: 00954669742\n" +
                "Visiting Address: Please no visitors!"),
            Singleton<AirportController>.Instance.HasFoodOrFranchiseRoomAndItems);

        franchiseTutorialSteps.Add(tutorialStep);

        // Final franchise step. Its check comes from BusinessController rather than
        // AirportController. Once it completes, the index becomes 3, which equals Count, so
        // DisplayNextTutorial sends nothing more for this branch.
        tutorialStep = new Tutorial(
            "Sign Franchise Contract",
            "Click on the newly placed food or shop room to open the panel. Click on sign contract to see the available businesses offering a contract with you. Examine the contracts in detail to make sure that you get a good deal. Each contract will be valid for a period of time and during this time the business will pay you rent depending on their offer. You will also be able to get a fixed percentage on each sale. This will vary on the size of the contract.",
            dataPath + "T_franchise3.png",
            "Once the contract expires, you will be measured depending on if you managed to provide them with the target customers. If you did, they will gladly pay you a bonus. If not you will pay apenalty under the contract rules. The business will also be less likely to sign a new contract if you fail to deliver your end.",
            new EmailModel(
                "Franchises Tutorial: Step " + (franchiseTutorialSteps.Count + 1),
                "Adam Smith <smith.adam" + cityDomain,
                "Hi " + playerFirstName + ",\n\n" +
                "This is probably my final email. I heard that everything is setup in your airport and that businesses are already contacting me and asking me questions about the new airport. There is no time to lose. Sign a contract according to the manual to get your franchise renting up and running",
                string.Empty,
                "A new step in the Aircraft cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Adam Smith - Economic Advisor for the city of " + cityName + "\n\n" +
                "Email: smith.adam" + cityDomain + "\n" +
                "Cell Phone: 00954669742\n" +
                "Visiting Address: Please no visitors!"),
            Singleton<BusinessController>.Instance.HasAtleastOneFranchise);

        franchiseTutorialSteps.Add(tutorialStep);
    }

    /// <summary>
    /// Builds the conveyor belt course. consultantCompanyDomain receives the fixed literal passed
    /// in by CreateTutorials, and every sender and signature here appends it. Subjects are numbered
    /// from conveyorBeltSystemTutorialSteps.Count + 1.
    /// </summary>
    private void CreateConveyorBeltSystemTutorialBranch(string consultantCompanyDomain, string cityName, string playerFirstName, string playerFullName, string dataPath)
    {
        // Completes on HasConveyorBeltSystemUpgrade. This is index 0, the step CreateNewTutorials
        // shows first when baggage simulation is enabled.
        Tutorial tutorialStep = new Tutorial(
            "Procure Conveyor Belt System",
            "Conveyor Belt Systems are complex machines that need a lot of thought before constructing and this course is here to make sure that you don't screw anything up with this big change. The first step is to procure the schematics and necessary equipment for constructing the system. Head over to the Procurement Tab via the Economy Panel and purchase the system, if and when you have the necessary funds. Please refer to the below image for a more exact depiction:",
            dataPath + "T_conveyorbeltsystem1.png",
            "Keep in mind that this is a great undertaking and thus requires a lot of resources to start with. \n\n" +
            "1. Go to the Procurement Tab in the Economy Panel.\n" +
            "2. Procure the Baggage Handling upgrade.",
            new EmailModel(
                "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
                "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
                "Hey " + playerFullName + "! \n\nMy name is Ellen DeHudburg and I am a consultant working for the local government. I heard that your airport was interested in expanding its operations and wanted to include the ability to process baggage! Right now it seems as if your passengers have to drag all of their belongings with them onto their flight which I understand that no one likes. I have opened up access for a new guide to you in the eC-Online Learning portal. You're welcome!",
                string.Empty,
                "A new cE-Online Course, Conveyor Belt System, has been enabled in your learning portal. Head over to the Manuals Panel to begin your learning process!",
                "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
                "Email: ellen.dehudburg" + consultantCompanyDomain + "\n" +
                "Cell Phone: 00437715693\n" +
                "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.HasConveyorBeltSystemUpgrade);

        conveyorBeltSystemTutorialSteps.Add(tutorialStep);

        // Completes on HasConstructedConveyorBeltSystem. With one step already in the list, its
        // subject reads Step 2.
        tutorialStep = new Tutorial(
            "Construct Conveyor Belt System",
            "Congratulations on your newly purchased conveyor belt system!\n\n Now it's time to start building it. A properly configured conveyor belt system has a few core components:\n\n" +
            "1. A check-in desk\n" +
            "2. A cargo bay\n" +
            "3. Conveyor belts\n" +
            "4. Aircraft stands which the cargo will be delivered to\n\n" +
            "It is recommend that you start out by building a separate building in which you place your cargo bay, here you could also prepare and make space for baggage processing such as passing the baggage through scanners and so forth in the future. The cargo bay should then be connected to the check-in desks using conveyor belts. There are both overground and underground conveyor belts with which you can do this. Please refer to the below image for an idea of what an ideal system setup looks like:",
            dataPath + "T_conveyorbeltsystem2.png",
            "This is the most essential information that you need to be aware of before building. Here's a few pointers to keep in mind when building:\n\n" +
            "1. Underground conveyor belts and overground conveyor belts CAN NOT be built on separate levels!\n2. Think at least twice about your layout and account for the entire departure and arrival flow of the baggage.\n\nIMPORTANT: Before you enable the conveyor belt system you have have a few more steps to complete such as connecting the conveyor belt system and then operating it. This will be covered in the following steps of this course.",
            new EmailModel(
                "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
                "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
                "Hey again!\n\nGreat job on buying that system. I have unlocked the next step for you in the learning process, be sure to check it out! :)",
                string.Empty,
                "A new step in the Conveyor Belt System cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
                "Email: ellen.dehudburg2" + consultantCompanyDomain + "\n" +
                "Cell Phone: 00437715693\n" +
                "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.HasConstructedConveyorBeltSystem);

        conveyorBeltSystemTutorialSteps.Add(tutorialStep);

        tutorialStep = new Tutorial(
            "Connect Conveyor Belt System",
            "You should by now have built all the necessary equipment for a basic functioning conveyor belt system. Now we just need to connect them all!\n\nFor a baggage belt flow, i.e. the path a piece of baggage takes from the moment it is checked-in to the moment it is loaded onto a flight, you must verify that a flight's check-in desk is connected to a cargo bay and that the flight's scheduled stand is connected to the same cargo bay. Lastly, a cargo bay must also be connected to a baggage claim area which the passengers can access when they come off their flight.\n\nTo perform the actual connections, open up each item's panel and check the right hand button list to start connecting!\n\nHere's a helpful picture to show you what it should (could) look like:",
            dataPath + "T_conveyorbeltsystem3.png",
            "So, in short, this is what you want to do:\n\n" +
            "1. Verify that the flight's check-in desk is connected to a cargo bay\n3. Verify that the flight's aircraft stand is connected to a cargo bay\n2. Verify that the baggage claim area is connected to a cargo bay\n\nWhen you have made all of these connections there are just a few final step before we can get it up and running.",
            new EmailModel(
                "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
                "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
                "Hi there again, \n\nGreat going with the building! If you want to you can go ahead with building more complex designs, head over to the next step in the learning course and it'll teach you how.",
                string.Empty,
                "A new step in the Conveyor Belt System cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
                "Email: ellen.dehudburg2" + consultantCompanyDomain + "\n" +
                "Cell Phone: 00437715693\n" +
                "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.HasConnectedConveyorBeltSystem);

        // Appends the connection step, which completes on HasConnectedConveyorBeltSystem and reads
        // Step 3.
        conveyorBeltSystemTutorialSteps.Add(tutorialStep);

        tutorialStep = new Tutorial(
            "Operate Conveyor Belt System",
            "Everything should now be built and connected and there's only a few more steps we need to complete before we can get everything up and running! Here's the rundown;\n\n" +
            "1. All objects must be activated to function so make sure that the check-in desks, cargo bays and baggage claim areas are all activated.\n" +
            "2. Cargo bays require ramp agents to function so make sure that you have enough employed. Each cargo bay requires four ramp agents.\n" +
            "3. A service truck is required to be able to load and offload baggage between the cargo bay and stand so make sure that you have purchased at least one.\n" +
            "4. MAKE SURE that you enable the conveyor belt system in the Operations panel! This is the master control for if you want to offer baggage handling at the airport and, when switched off, cancel any baggage handling operations that has NOT been initiated!",
            dataPath + "T_conveyorbeltsystem4.png",
            "So, in short, make sure that you have done the following:\n\n" +
            "1. Activate all objects that are involved in the baggage process (check-in desk, cargo bay, stand, baggage claim area) and make sure they are correctly connected.\n" +
            "2. Hire ramp agents to work at the cargo bay.\n" +
            "3. Procure enough Service Trucks.\n" +
            "4. Enable baggage handling in the Operations panel.\n\nYou should now be ready to go! Hopefully you will have a correctly functioning baggage handling system, remember that you can always rebuild the conveyor belt even if there is baggage on it. Refer to this tutorial message if you get stuck!",
            new EmailModel(
                "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
                "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
                "Hello again " + playerFirstName + "!\n\nYou're only one final step away from enabling your conveyor belt system! Head over to the Manuals Panel and get going with the new course step.",
                string.Empty,
                "A new step in the Conveyor Belt System cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
                "Email: ellen.dehudburg2" + consultantCompanyDomain + "\n" +
                "Cell Phone: 00437715693\n" +
                "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.CanOperateConveyorBeltSystem);

        // Appends the operation step, which completes on CanOperateConveyorBeltSystem and takes
        // index 3.
        conveyorBeltSystemTutorialSteps.Add(tutorialStep);

        // Completes on HasProcuredAdvancedConveyorBeltSystemPaths. With four steps already in the
        // list, its subject reads Step 5.
        tutorialStep = new Tutorial(
            "Procure Tilt Tray for Conveyor Belt System",
            "You should now have a fully functioning, but basic, Conveyor Belt System up and running. However, this system does not allow the baggage to be split along multiple pathways. To enable this you must purchase the Conveyor Belt Tilt Tray from the Procurement Tab under Economy.",
            dataPath + "T_conveyorbeltsystem5.png",
            "This is a mandatory step for being able to construct more complex Conveyor Belt Systems.",
            new EmailModel(
                "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
                "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
                "Hello!\n\nYes, it's me again and I'm back with another tip. It looks as if you've had your conveyor belt system up and running for a while now and I thought that you might wanted to be able to expand with some more complex design options. Therefore I have now unlocked the next step in your Conveyor Belt System course. You're welcome! ;)",
                string.Empty,
                "A new step in the Conveyor Belt System cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
                "Email: ellen.dehudburg2" + consultantCompanyDomain + "\n" +
                "Cell Phone: 00437715693\n" +
                "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.HasProcuredAdvancedConveyorBeltSystemPaths);

        conveyorBeltSystemTutorialSteps.Add(tutorialStep);

        tutorialStep = new Tutorial(
            "Construct Tilt Tray for Conveyor Belt System",
            "A Tilt Tray is a conveyor belt item that can shift baggage to an adjacent conveyor belt path. Please refer to the image below to get a more complete understanding  of what it looks like in action:",
            dataPath + "T_conveyorbeltsystem6.png",
            "As you can see, they are a great use for diverting baggage to a certain path either based on the route the baggage will take to get to its destination or if you simply want to offload baggage to avoid congestion issues. To configure the tilt tray, right click it and select the appropriate setting. They are as follows:\n\n" +
            "1. To Destination - The tilt tray will divert a bag to it's destination, i.e. a baggage bay (if correctly built).\n" +
            "2. Forward and Left - The tilt tray will divert every other bag forward or left.\n" +
            "3. Forward and Right - The tilt tray will divert every other bag forward or right.\n" +
            "4. Left and Right - The tilt tray will divert every other bag left or right.\n\n" +
            "5. None - The tilt tray will not divert any bags.\n\n" +
            "Please note that the tilt tray by default (when its built) is set to 'To Destination'! Also, tilt trays cannot currnetly be built underground.",
            new EmailModel(
                "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
                "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
                "Hey there again " + playerFirstName + "!\n\nWell done on that purchase! A new step in your course is enabled. Good luck with you new tilt tray and remember, if you have any questions I am unavailable (super busy right now) so please don't contact me back. Thanks.",
                string.Empty,
                "A new step in the Conveyor Belt System cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
                "Email: ellen.dehudburg2" + consultantCompanyDomain + "\n" +
                "Cell Phone: 00437715693\n" +
                "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.HasConstructedAdvancedConveyorBeltSystemPaths);

        // Appends the tilt tray construction step, which completes on
        // HasConstructedAdvancedConveyorBeltSystemPaths and takes index 5.
        conveyorBeltSystemTutorialSteps.Add(tutorialStep);

        // With six steps already in the list, this subject reads Step 7.
        tutorialStep = new Tutorial(
           "Procure Secure Conveyor Belt System",
           "To make sure that you're not allowing any suspicious baggage onboard a flight you need to scan it before it's sent off to the cargo bay. There are three different types of scanners: Generic Scanner, Specific Scanner and Baggage Scanning Station. There's also a device know as the Cargo Destroyer which will allow you to completely destroy any type of baggage you want. You can read more about them in the Procurement Tab in the Economy Panel where you also purchase these systems individually.",
        dataPath + "T_conveyorbeltsystem7.png",
        "Go to the Procurement Tab in the Economy Panel and purchase any of the Conveyor Belt System tiers.",
        new EmailModel(
            "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
            "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
            "Hey again " + playerFirstName + "...\n\nI hope you're not getting annoyed with my messages but I have been hearing that you are experiencing some issues in relation to sending off a bunch of unsecure baggage on flights. The government has told me that you need help sorting this issue out quickly before anything REALLY bad happens! Please refer to the next step in your learning portal.",
            string.Empty,
            "A new step in the Conveyor Belt System cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
            "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
            "Email: ellen.dehudburg2" + consultantCompanyDomain + "\n" +
            "Cell Phone: 00437715693\n" +
            "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.HasConstructedAdvancedConveyorBeltSystemPaths);

        conveyorBeltSystemTutorialSteps.Add(tutorialStep);

        // Last conveyor belt step, Step 8 at index 7. It completes on
        // HasConstructedSecureConveyorBeltSystem. Once it completes, the index becomes 8, equal to
        // Count, and the branch stops.
        tutorialStep = new Tutorial(
           "Construct Secure Conveyor Belt System",
            "Great, you have purchased one of the security component of the Conveyor Belt System. Let's start by diving into the specifics on how each scanner works:\n\n" +
            "The Generic Scanner is a first stage scanner which scans baggage and provides a simple analysis of the contents. If something seems suspicious it will divert the baggage to the output belt.\n\n" +
            "The Specific Scanner is a second stage scanner and can be fitted to scan for certain products. This is great for enforcing government restrictions on baggage. The baggage is scanned for the specified items and if the scanner detects anything then the baggage is diverted to the output belt.\n\n" +
            "Lastly you have the Baggage Scanning Station. This station is operated by a security employee who will thoroughly screen baggage for suspicious or banned items. Turns out the robots aren't perfect, yet.\n\n" +
            "What do you do when you have malicious baggage you want removed? At the end of a conveyor belt, construct the Cargo Destroyer. It will completely destory any baggage you feed it with and is a great security measure to remove that unwanted baggage. Here's a qucik pic of a generic conveyor belt layout featuring a set of scanners:",
            dataPath + "T_conveyorbeltsystem8.png",
            "Perhaps this image can spark some ideas of how you can fix the issues with bad baggage being allowed onboard. Congratulations on completing all of the steps in this course!",
            new EmailModel(
                "Conveyor Belt System Tutorial: Step " + (conveyorBeltSystemTutorialSteps.Count + 1),
                "Ellen DeHudburg <ellen.dehudburg" + consultantCompanyDomain,
                "Good day " + playerFullName + ", depending on where you are of course (I just landed in Taiwan).\n\nI can see that you have now purchased a conveyor belt system security upgrade! Great. Now it's time to implement it, head over to the newly unlocked step in the course! :)\n\nI wish you the best of luck " + playerFirstName + ", I will not be contacting you anymore as I will go on an indefinite vacation. I'm so tired of being a consultant, I just want to live. Anyway, good luck!",
                string.Empty,
                "A new step in the Conveyor Belt System cE-Online Course has been enabled in your learning portal. Head over to the Manuals Panel to continue your learning process.",
                "Ellen DeHudburg - Vice President & Senior Consultant at Kopgemanu\n\n" +
                "Email: ellen.dehudburg2" + consultantCompanyDomain + "\n" +
                "Cell Phone: 00437715693\n" +
                "Visiting Address: Please contact me before visiting"),
            Singleton<AirportController>.Instance.HasConstructedSecureConveyorBeltSystem);

        conveyorBeltSystemTutorialSteps.Add(tutorialStep);
    }

    /// <summary>
    /// Makes the step at index current: flags it active and sends its email through
    /// EmailController. The index is taken by ref but never changed here. When the index is at or
    /// past Count nothing happens, so finishing a course sends no closing email.
    /// </summary>
    private void DisplayNextTutorial(List<Tutorial> tutorialList, ref int index)
    {
        if (index < tutorialList.Count) {

            Tutorial t = tutorialList[index];
            t.isActive = true;
            // An email is sent on every call. Calling this twice for the same index would send the
            // same email twice, which is why RestoreSavedTutorials only sets flags.
            EmailController.Instance.SendEmail(t.email);
        }
    }

    /// <summary>
    /// Advances one branch by at most one step. Because the index is a ref to an AirportData field,
    /// incrementing it here updates the stored progress directly. forceAdvancement skips both the
    /// completion check and the already-completed check.
    /// </summary>
    private void TryMoveToNextTutorial(List<Tutorial> tutorialList, ref int index, bool forceAdvancement)
    {
        // && binds tighter than ||, so this reads: index in range, and then either (condition met
        // and step not yet completed) or forced. The condition is still invoked on a forced call,
        // because it is evaluated before forceAdvancement. For example, at index 1 of a three-step
        // list with the condition true, step 1 is completed and index becomes 2.
        if (index < tutorialList.Count && (tutorialList[index].completeCondition() && !tutorialList[index].isCompleted || forceAdvancement)) {

            // The step is marked completed before the index moves. This keeps the rule
            // RestoreSavedTutorials relies on: every step below the saved index is completed.
            tutorialList[index].isCompleted = true;
            index += 1;
            // The newly shown step's condition is not checked now. The earliest it can complete is
            // on the next call, which is why each call advances at most one step.
            DisplayNextTutorial(tutorialList, ref index);
        }
    }

    /// <summary>
    /// Moves the chosen branch past its current step whether or not that step's condition holds,
    /// then shows the next step. Enum values not listed in the switch do nothing. On a finished
    /// branch the index equals Count, so nothing happens.
    /// </summary>
    public void FoceAdvanceMoveNextTutorial(Enums.TutorialBranchType tutorialBranchType)
    {
        switch (tutorialBranchType) {
            case Enums.TutorialBranchType.Construction:
                TryMoveToNextTutorial(constructionTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentTerminalTutorialIndex, true);
                break;
            case Enums.TutorialBranchType.Aircraft:
                TryMoveToNextTutorial(aircraftTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentAircraftTutorialIndex, true);
                break;
            case Enums.TutorialBranchType.Franchise:
                TryMoveToNextTutorial(franchiseTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentFranchiseTutorialIndex, true);
                break;
            case Enums.TutorialBranchType.ConveyorBeltSystem:
                // A forced skip on the conveyor belt branch is ignored while baggage simulation is
                // disabled, matching NotifyMinuteHasPassed.
                if (!Singleton<GameController>.Instance.disableBaggageSimulation) {
                    TryMoveToNextTutorial(conveyorBeltSystemTutorialSteps, ref Singleton<AirportController>.Instance.AirportData.currentConveyorBeltSystemTutorialIndex, true);
                }
                break;
        }
    }

    /// <summary>
    /// Returns the controller's own list, not a copy, so callers that change flags or entries
    /// change the live tutorial state. Enum values not covered by the switch fall through to return
    /// null.
    /// </summary>
    public List<Tutorial> GetTutorialBranch(Enums.TutorialBranchType tutorialBranchType)
    {
        switch (tutorialBranchType) {
            case Enums.TutorialBranchType.Construction:
                return constructionTutorialSteps;
            case Enums.TutorialBranchType.Aircraft:
                return aircraftTutorialSteps;
            case Enums.TutorialBranchType.Franchise:
                return franchiseTutorialSteps;
            case Enums.TutorialBranchType.ConveyorBeltSystem:
                return conveyorBeltSystemTutorialSteps;
        }

        return null;
    }
}
