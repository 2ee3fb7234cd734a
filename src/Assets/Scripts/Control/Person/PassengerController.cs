/*
 * Drives one airport passenger from arrival to departure. A dispatcher coroutine wakes on a random
 * medium interval and updates the passenger's flight permissions and needs. When the passenger is
 * idle, it picks one PassengerActivity from a priority tree that depends on travel direction and
 * zone. GenerateActionList expands that activity into an ordered list of PassengerAction
 * descriptions on the model, ConvertDescriptionsToActions binds each description to a coroutine or
 * a method in a pooled slot, and ProcessActionList runs the slots one by one, checking the
 * activity's dependency object again before each step. Finished steps are removed from the model's
 * list, so a saved passenger can resume the steps that remain, and repeated failures feed a
 * cooldown list that the choice tree consults.
 */
using System.Collections; 
using System.Collections.Generic; 
using System.Linq; 
using UnityEngine; 
using UnityEngine.UI; 
using System; 
 
/// <summary>
/// Builds on PersonController. The fields and helpers used here without being declared
/// (currentInteractionItem, currentRoom, GoToPosition, the shouldBreak flags, the waits, the queue
/// coroutines) come from it. This class adds activity choice, baggage and the steps tied to a
/// flight.
/// </summary>
public class PassengerController : PersonController 
{ 
	[Space, Header("--- Passenger Controller ---")] 
	IEnumerator processActionListCoroutine; 
	/// <summary>
	/// Reused buffer returned by GenerateQueueActionList. Each call clears it, so callers copy it
	/// at once with AddRange before the next call overwrites its contents.
	/// </summary>
	List<Enums.PassengerAction> tempQueueActions; 
	/// <summary>
	/// Pool of PassengerActionOrder slots, filled with 20 entries in Initialize.
	/// ConvertDescriptionsToActions binds description i to slot i, so no activity may expand to
	/// more descriptions than there are slots. The longest list built here is PassSecurity with
	/// bags: 1 initiate + 3 queue + 3 X-ray drop + 4 metal detector + 2 pick-up + 1 leave = 14
	/// steps.
	/// </summary>
	List<PassengerActionOrder> actionList; 
	/// <summary>
	/// Slot that ProcessActionList is running. It moves in step with the front of the model's
	/// description list, and RestartStaticQueueing sends it back to 0 through hasBeenResetForQueue.
	/// </summary>
	int actionListIndex; 
 
	[Space, Header("Interaction Objects")] 
	public PlaceableObject dependencyObject; 
	/// <summary>
	/// When false, a null dependencyObject does not count as a problem. Each dependency check turns
	/// it back on, and only Eat, Wander and StandStill switch it off in their cases.
	/// </summary>
	public bool nullCheckWithDependencyObject; 
 
	[Space] 
	public bool dependencyCheckResult; 
	[Space] 
	public bool allBagsAccountedFor;

	/// <summary>
	/// Per-tick caches set at the top of the dispatcher loop. PercieveTime, PercieveWorld,
	/// ActivityNotRecentlyFailed and AnalyzeRecentlyFailedActivities read tempPassengerModel, so
	/// their results are only meaningful after the dispatcher has assigned it.
	/// </summary>
	PassengerModel tempPassengerModel; 
	BagController tempBag; 
	CommercialFlightModel tempCurrentFlight; 
	/// <summary>
	/// Latest time difference computed in PercieveTime or in the waiting check of
	/// WaitForBaggageToAppear.
	/// </summary>
	TimeSpan tempTimeSpan; 
	/// <summary>
	/// Cooldown in minutes for the failure record being examined in
	/// AnalyzeRecentlyFailedActivities. It is overwritten for each record.
	/// </summary>
	int activtyFailureCooldownTimeMinutes; 
	/// <summary>
	/// Holds the result of the latest dependency check. InteractionObjectDependencyIssueFound
	/// resets its flag and message before filling them in.
	/// </summary>
	InteractionDependencyValidationData tempInteractionDependencyValidationData; 
	/// <summary>
	/// Age of the failure record being examined, compared against the cooldown.
	/// </summary>
	TimeSpan tempPassengerActivityRecordTimeSpan; 
	/// <summary>
	/// Expired failure records collected during the scan and removed only afterwards, so the
	/// model's list is not changed while it is walked.
	/// </summary>
	List<PassengerActivityRecord> tempPassengerActivityRecordList; 
	/// <summary>
	/// Set by RestartStaticQueueing. ProcessActionList reads it on its next pass, restarts from
	/// slot 0 and clears it.
	/// </summary>
	bool hasBeenResetForQueue;

	public bool passengerCheckInHasClosed; 
	public bool passengerBoardingHasClose; 
 
	/// <summary>
	/// Calls GetModel on every access. The dispatcher caches the result in tempPassengerModel once
	/// per tick for its helpers.
	/// </summary>
	public PassengerModel PassengerModel {get{return GetModel<PassengerModel>();}} 
 
	/// <summary>
	/// Must run before Launch. It builds the slot pool and scratch lists, binds the passenger's
	/// handlers into the base class, and prepares the model.
	/// </summary>
	public override void Initialize() 
	{ 
		base.Initialize();  
 
		// Twenty reusable slots. ConvertDescriptionsToActions writes into them by index instead of
		// allocating new ones for each activity.
		actionList = new List<PassengerActionOrder>(); 
		for(int i = 0; i < 20; i++) 
			actionList.Add(new PassengerActionOrder()); 
 
		tempQueueActions = new List<Enums.PassengerAction>(); 
		tempPassengerActivityRecordList = new List<PassengerActivityRecord>(); 
		tempInteractionDependencyValidationData = new InteractionDependencyValidationData(); 
 
		// Base-class hooks. Shared person code calls these delegates to cancel the running
		// activity or to restart a static queue, and the passenger versions are bound here.
		// InteractWithReliefItem below calls cancellationAction the same way.
		cancellationAction = CancelCurrentActivity; 
		restartStaticQueueingAction = RestartStaticQueueing; 
 
		// A personModel that is already set is kept; only a null one is replaced by this object's
		// PassengerModel component.
		if(personModel == null) 
			personModel =  transform.GetComponent<PassengerModel>(); 
		PassengerModel.Initialize(); 
	} 
 
	/// <summary>
	/// Only passengers that were not restored from a save get random baggage; restored passengers
	/// already have their owned assets. The dispatcher starts after base.Launch. The passenger then
	/// becomes clickable and the statistic for current total passengers is incremented.
	/// </summary>
	public override void Launch() 
	{ 
		if(!PassengerModel.spawnedFromSerializer) 
			GenerateBaggage(); 
		SetPassengerGrahpicSprites(); 
		base.Launch(); 
		StartCoroutine(ActivityDispatcher()); 
		SelectionController.Instance.AddClickableObjectToList(this); 
		StatisticsRepository.Instance.SimpleValueChange(Enums.StatisticsType.CurrentTotalPassengers, Enums.OperatorType.Add); 
	} 
 
	/// <summary>
	/// Returns the controller to an idle state. StopAllCoroutines comes first, so neither the
	/// dispatcher nor a running action list can read the lists and flags while they are being
	/// cleared. actionList is left empty here; Initialize is what fills its 20 slots. The model is
	/// reset before base.Reset.
	/// </summary>
	public override void Reset() 
	{ 
		StopAllCoroutines(); 
		processActionListCoroutine = null; 
		tempQueueActions.Clear(); 
		actionList.Clear(); 
		dependencyObject = null; 
		nullCheckWithDependencyObject = false; 
		dependencyCheckResult = false; 
		allBagsAccountedFor = false; 
 
		tempTimeSpan = new TimeSpan(); 
		activtyFailureCooldownTimeMinutes = 0; 
 
		tempPassengerActivityRecordTimeSpan = new TimeSpan(); 
		tempPassengerActivityRecordList.Clear(); 
 
		tempBag = null; 
		passengerCheckInHasClosed = false; 
		passengerBoardingHasClose = false; 
 
		PassengerModel.ResetPassengerModel(); 
		base.Reset(); 
	} 
 
	/// <summary>
	/// Main loop. It first idles until the save system reports loadComplete, then resumes any saved
	/// action list. After that it loops forever: update flight timing, flight permissions and
	/// needs, and, if the passenger is idle, choose and start one activity. It then sleeps
	/// randomMediumWait, so passengers think at spread-out moments rather than on the same frame.
	/// </summary>
	IEnumerator ActivityDispatcher() 
	{ 
		// While the game is still loading, a passenger who is queueing or moving through a static
		// queue is polled every frame instead of on the medium wait.
		while(!SaveLoadGameDataController.Instance.loadComplete) 
		{ 
			if(PassengerModel.isQueueing || PassengerModel.isMovingThroughStaticQueue) 
				yield return null; 
			else 
				yield return randomMediumWait; 
		} 
 
		// The restored description list holds only the steps that were still left when the game
		// was saved, and currentActivity was restored with it. The steps therefore run directly,
		// without regenerating the list from the start.
		if(PassengerModel.spawnedFromSerializer && PassengerModel.currentActionDescriptionList.Count > 0) 
			InitiateProcessActionList(); 

		while(true) 
		{ 
			// Cache the model and the flight for this tick. Every helper called below reads these
			// fields instead of fetching them again.
			tempPassengerModel = PassengerModel; 
			tempCurrentFlight = tempPassengerModel.CurrentFlight; 

			// These calls run even while the passenger is busy. They can raise
			// shouldBreakTimedActivity or cancel the running activity in the middle of it.
			PercieveTime(); 
			PercieveWorld(); 
			UpdateNeeds(); 
 
			// Only an idle passenger chooses. InitiateProcessActionList sets isOccupied, and the
			// last line of CancelActionListProcessing clears it.
			if(!tempPassengerModel.isOccupied) 
			{					 
				// Expire old failure records first, so the ActivityNotRecentlyFailed checks below
				// see the current cooldowns.
				AnalyzeRecentlyFailedActivities(); 
				Think("I'm thinking of what to do next."); 
 
				// Departure tree, checked in priority order. First get off the arriving vehicle,
				// then leave when ordered to, then serve needs, check in and pass security
				// landside, then handle the gate and needs airside. Every leaf assigns
				// currentActivity, and a random wait activity is the fallback when the preferred
				// activity is on cooldown.
				if(tempPassengerModel.travelDirection == Enums.TravelDirection.Departure) 
				{ 
					// A departing passenger starts by getting off the vehicle that brought them.
					// DeboardTransport is chosen without a cooldown check.
					if (!tempPassengerModel.hasDeboarded) 
					{ 
						tempPassengerModel.currentActivity = Enums.PassengerActivity.DeboardTransport; 
					} 
					else if (tempPassengerModel.shouldLeaveAirport) 
					{ 
						// Leaving from airside means exiting the secure zone first; once landside,
						// LeaveAirport is chosen. If the matching exit activity is on cooldown,
						// the passenger waits instead.
						if(tempPassengerModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone && ActivityNotRecentlyFailed(Enums.PassengerActivity.LeaveSecureZone) ) 
							tempPassengerModel.currentActivity = Enums.PassengerActivity.LeaveSecureZone; 
						else if (tempPassengerModel.shouldLeaveAirport && PassengerModel.currentGenericZoneType != Enums.GenericZoneType.SecureZone && ActivityNotRecentlyFailed(Enums.PassengerActivity.LeaveAirport) ) 
							tempPassengerModel.currentActivity = Enums.PassengerActivity.LeaveAirport; 
						else 
						{ 
							tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
						} 
					} 
					else if (tempPassengerModel.currentGenericZoneType != Enums.GenericZoneType.SecureZone) // airport 
					{ 
						// Landside, the bathroom wins over everything. Other needs are served only
						// before check-in opens and while the passenger does not feel fine. Once
						// check-in is allowed, CheckIn and then PassSecurity take over.
						if(tempPassengerModel.isInNeedOfBathroom && ActivityNotRecentlyFailed(Enums.PassengerActivity.UseBathroom) ) 
							tempPassengerModel.currentActivity = Enums.PassengerActivity.UseBathroom; 
						else if (!tempPassengerModel.isCheckedIn && !PassengerModel.isAllowedToCheckIn && !tempPassengerModel.feelsFine)  
						{ 
							if(tempPassengerModel.isInNeedOfBathroom && ActivityNotRecentlyFailed(Enums.PassengerActivity.UseBathroom) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.UseBathroom; 
							else if (tempPassengerModel.isHungry && ActivityNotRecentlyFailed(Enums.PassengerActivity.Eat) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.Eat; 
							else if (tempPassengerModel.isTired && ActivityNotRecentlyFailed(Enums.PassengerActivity.Rest) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.Rest; 
							else if (tempPassengerModel.isBored && ActivityNotRecentlyFailed(Enums.PassengerActivity.HaveFun) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.HaveFun; 
							else 
								tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
						} 
						else if(tempPassengerModel.isAllowedToCheckIn && !tempPassengerModel.isCheckedIn && ActivityNotRecentlyFailed(Enums.PassengerActivity.CheckIn) ) 
							tempPassengerModel.currentActivity = Enums.PassengerActivity.CheckIn; 
						else if (tempPassengerModel.isCheckedIn && !tempPassengerModel.hasPassedSecurity && tempPassengerModel.isAllowedToPassSecurity && ActivityNotRecentlyFailed(Enums.PassengerActivity.PassSecurity) ) 
							tempPassengerModel.currentActivity = Enums.PassengerActivity.PassSecurity; 
						else 
						{ 
							tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
						} 
					} 
					else if(tempPassengerModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone) 
					{ 
						// Airside, once PercieveTime has called the passenger to the gate. The
						// passenger walks to the gate, boards when allowed, or rests at the gate
						// while boarding is not yet allowed.
						if(tempPassengerModel.shouldGoToGateArea) 
						{ 
							if(!tempPassengerModel.isAtGateArea && ActivityNotRecentlyFailed(Enums.PassengerActivity.GoToGate)) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.GoToGate; 
							else if (tempPassengerModel.isAtGateArea && PassengerModel.isAllowedToBoard && ActivityNotRecentlyFailed(Enums.PassengerActivity.BoardAircraft) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.BoardAircraft; 
							else if (tempPassengerModel.isAtGateArea && !PassengerModel.isAllowedToBoard && ActivityNotRecentlyFailed(Enums.PassengerActivity.Rest)) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.Rest; 
							else 
							{ 
								tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
							} 
						} 
						else if (!tempPassengerModel.shouldGoToGateArea) 
						{ 
							// Not yet called to the gate. A passenger who does not feel fine
							// serves needs first. A tired passenger prefers walking to the gate
							// when a stand is assigned, and the Rest fallback in that branch has
							// no cooldown check.
							if (!tempPassengerModel.feelsFine) 
							{ 
								if (tempPassengerModel.isInNeedOfBathroom && ActivityNotRecentlyFailed(Enums.PassengerActivity.UseBathroom) )  
									tempPassengerModel.currentActivity = Enums.PassengerActivity.UseBathroom; 
								else if (tempPassengerModel.isHungry && ActivityNotRecentlyFailed(Enums.PassengerActivity.Eat) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade) ) 
									tempPassengerModel.currentActivity = Enums.PassengerActivity.Eat; 
								else if (tempPassengerModel.isTired) 
								{ 
									if(tempPassengerModel.canGoToGateArea && !tempPassengerModel.isAtGateArea && ActivityNotRecentlyFailed(Enums.PassengerActivity.GoToGate)) 
										tempPassengerModel.currentActivity = Enums.PassengerActivity.GoToGate; 
									else 
										tempPassengerModel.currentActivity = Enums.PassengerActivity.Rest; 
								} 
								else if (tempPassengerModel.isBored && ActivityNotRecentlyFailed(Enums.PassengerActivity.HaveFun) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade) ) 
									tempPassengerModel.currentActivity = Enums.PassengerActivity.HaveFun; 
								else if (tempPassengerModel.canGoToGateArea && !tempPassengerModel.isAtGateArea && ActivityNotRecentlyFailed(Enums.PassengerActivity.GoToGate)) 
									tempPassengerModel.currentActivity = Enums.PassengerActivity.GoToGate; 
								else 
								{ 
									tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
								} 
							} 
							else if(tempPassengerModel.canGoToGateArea && !tempPassengerModel.isAtGateArea && ActivityNotRecentlyFailed(Enums.PassengerActivity.GoToGate)) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.GoToGate; 
							else if(!tempPassengerModel.canGoToGateArea && PassengerModel.feelsFine) 
							{ 
								// Feeling fine with no stand yet: when RandomRangeF(0f, 1f)
								// returns below 0.25, the passenger goes shopping unless HaveFun
								// is on cooldown. Otherwise a wait activity is chosen.
								if( Utils.RandomRangeF(0f,1f) < 0.25f && ActivityNotRecentlyFailed(Enums.PassengerActivity.HaveFun)) 
									tempPassengerModel.currentActivity = Enums.PassengerActivity.HaveFun; 
								else 
								{ 
									tempPassengerModel.currentActivity = GetRandomWaitActivity();	 
								} 
							} 
							else 
							{ 
								tempPassengerModel.currentActivity = GetRandomWaitActivity();	 
							} 
						} 
					} 
				} 
				else if(tempPassengerModel.travelDirection == Enums.TravelDirection.Arrival) 
				{ 
					// Arrival tree. First leave the aircraft, then use the bathroom if needed,
					// then claim baggage on the side of security that matches the route type, and
					// finally exit the secure zone or the airport.
					if(!tempPassengerModel.hasDeboarded) 
					{ 
						tempPassengerModel.currentActivity = Enums.PassengerActivity.DeboardAircraft; 
					} 
					else if(tempPassengerModel.isInNeedOfBathroom && ActivityNotRecentlyFailed(Enums.PassengerActivity.UseBathroom) ) 
					{ 
						tempPassengerModel.currentActivity = Enums.PassengerActivity.UseBathroom; 
					} 
					else if(tempPassengerModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone) 
					{ 
						// Airside baggage claim applies only to international flights; domestic
						// baggage is claimed landside below. ClaimBaggage waits until the flight's
						// cargo has reached the claim area, and until then the passenger serves
						// needs.
						if(tempPassengerModel.hasBaggageToClaim && PassengerModel.CurrentFlight.flightRouteType == Enums.FlightRouteType.International) 
						{ 
							if(tempPassengerModel.CurrentFlight.cargoHasArrivedToCargoClaimArea && ActivityNotRecentlyFailed(Enums.PassengerActivity.ClaimBaggage) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.ClaimBaggage; 
							else if (tempPassengerModel.isInNeedOfBathroom && ActivityNotRecentlyFailed(Enums.PassengerActivity.UseBathroom) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.UseBathroom; 
							else if(tempPassengerModel.isHungry && ActivityNotRecentlyFailed(Enums.PassengerActivity.Eat) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.Eat; 
							else if(tempPassengerModel.isTired && ActivityNotRecentlyFailed(Enums.PassengerActivity.Rest) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.Rest; 
							else if(tempPassengerModel.isBored && ActivityNotRecentlyFailed(Enums.PassengerActivity.HaveFun) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.HaveFun; 
							else 
							{ 
								tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
							} 
						} 
						else if(ActivityNotRecentlyFailed(Enums.PassengerActivity.LeaveSecureZone)) 
							tempPassengerModel.currentActivity = Enums.PassengerActivity.LeaveSecureZone; 
						else 
						{ 
							tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
						} 
					} 
					else if(tempPassengerModel.currentGenericZoneType != Enums.GenericZoneType.SecureZone) // airport 
					{ 
						// Landside claim for domestic flights, with the same need fallbacks as
						// airside. Without baggage to claim, the passenger heads out of the
						// airport.
						if(tempPassengerModel.hasBaggageToClaim && PassengerModel.CurrentFlight.flightRouteType == Enums.FlightRouteType.Domestic) 
						{ 
							if(tempPassengerModel.CurrentFlight.cargoHasArrivedToCargoClaimArea && ActivityNotRecentlyFailed(Enums.PassengerActivity.ClaimBaggage) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.ClaimBaggage; 
							else if (tempPassengerModel.isInNeedOfBathroom && ActivityNotRecentlyFailed(Enums.PassengerActivity.UseBathroom) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.UseBathroom; 
							else if(tempPassengerModel.isHungry && ActivityNotRecentlyFailed(Enums.PassengerActivity.Eat) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.Eat; 
							else if(tempPassengerModel.isTired && ActivityNotRecentlyFailed(Enums.PassengerActivity.Rest) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.Rest; 
							else if(tempPassengerModel.isBored && ActivityNotRecentlyFailed(Enums.PassengerActivity.HaveFun) && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade) ) 
								tempPassengerModel.currentActivity = Enums.PassengerActivity.HaveFun; 
							else 
							{ 
								tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
							} 
						} 
						else if(ActivityNotRecentlyFailed(Enums.PassengerActivity.LeaveAirport) ) 
							tempPassengerModel.currentActivity = Enums.PassengerActivity.LeaveAirport; 
						else 
						{ 
							tempPassengerModel.currentActivity = GetRandomWaitActivity(); 
						} 
					} 
					else // airspace 
					{ 
						tempPassengerModel.currentActivity = GetRandomWaitActivity();	 
					} 
				} 
 
				// CancelActionListProcessing set currentActivity to Empty when the previous
				// activity ended. It is still Empty here only if no branch above assigned an
				// activity.
				ActivateGenericPassengerActivity(); 
			} 
 
			// Runs every tick, whether or not the passenger is busy.
			MonitorAnimations(); 
			UpdateReferenceVariables();	 
			 
			yield return randomMediumWait; 
		} 
	} 
	 
	/// <summary>
	/// Starts the activity the dispatcher chose. When nothing was chosen, the cooldown list is
	/// cleared, so every activity is available again on the next tick.
	/// </summary>
	protected void ActivateGenericPassengerActivity() 
	{  
		if(PassengerModel.currentActivity == Enums.PassengerActivity.Empty) 
		{ 
			PassengerModel.recentlyFailedActivities.Clear(); 
		} 
		else 
		{ 
			// The description list must exist before InitiateProcessActionList, because its
			// ProcessActionList converts that list into slots.
			GenerateActionList(); 
			InitiateProcessActionList(); 
		} 
	} 
 
	/// <summary>
	/// Marks the passenger busy before anything else, so the dispatcher cannot pick a second
	/// activity on its next tick. It then clears any open problem report for this activity and
	/// starts the step runner. It is also the entry point for resuming a loaded passenger's saved
	/// steps.
	/// </summary>
	void InitiateProcessActionList() 
	{                    
		PassengerModel.isOccupied = true; 
		AttemptResolvePassengerProblem(PassengerModel.currentActivity); 
		processActionListCoroutine = ProcessActionList(); 
		StartCoroutine(processActionListCoroutine); 
	} 
	 
	/// <summary>
	/// Runs the bound slots in order. After each step, the first description is removed from the
	/// model's list, and the loop stops once that list is empty, even though actionList has more
	/// slots. A coroutine step is awaited until it finishes, while a direct step runs inline.
	/// Cancellation is only noticed between steps: a cancel raised during a long step takes effect
	/// after that step returns.
	/// </summary>
	IEnumerator ProcessActionList() 
	{ 
		ConvertDescriptionsToActions(); 
		actionListIndex = 0;

		while (actionListIndex < actionList.Count) 
		{ 
			// RestartStaticQueueing has rebuilt the front of both lists, so processing starts
			// again from the first slot.
			if(hasBeenResetForQueue) 
			{ 
				actionListIndex = 0; 
				hasBeenResetForQueue = false; 
			} 
 
			// The dependency is checked again before every step. A missing or deconstructing
			// object, or one made unusable by the room or desk rules, makes CancelCurrentActivity
			// set the break flag, which the next check turns into a failed end.
			tempInteractionDependencyValidationData = InteractionObjectDependencyIssueFound(); 
			if(tempInteractionDependencyValidationData.interactionDependencyIssueFound) 
				CancelCurrentActivity(tempInteractionDependencyValidationData.interactionDependencyIssueMessage);  
 
			if(ShouldBreakActionListCoroutine()) 
			{ 
				CancelActionListProcessing(false); 
				yield break; 
			} 
 
			// A slot with neither delegate set does nothing, but it still consumes one description
			// below.
			if(actionList[actionListIndex].coroutineAction != null) 
			{ 
				// Waits for the nested coroutine to finish. Each coroutineAction is a fresh
				// enumerator created by ConvertDescriptionsToActions and can run only once.
				yield return StartCoroutine(actionList[actionListIndex].coroutineAction); 
			} 
			else if(actionList[actionListIndex].directAction != null) 
				actionList[actionListIndex].directAction(); 
 
			// Removing the finished description keeps the saved list equal to the steps still to
			// do, and an empty list means the activity is complete. If the list was empty from the
			// start, nothing is removed, and the loop walks every slot in one frame without
			// yielding.
			if (PassengerModel.currentActionDescriptionList.Count > 0) 
			{ 
				PassengerModel.currentActionDescriptionList.RemoveAt(0); 
	
				if(PassengerModel.currentActionDescriptionList.Count == 0) 
					break; 
			} 
			 
			actionListIndex++; 
		} 
 
		// Normal end: the activity counts as a success unless a cancel was flagged during the last
		// step.
		CancelActionListProcessing(!ShouldBreakActionListCoroutine()); 
	} 
 
	/// <summary>
	/// Common exit for both success and failure. Both break flags are cleared first, so they cannot
	/// leak into the next activity. ResetPassengerActivity then runs while currentActivity still
	/// names the finishing activity, because it switches on that value.
	/// </summary>
	void CancelActionListProcessing(bool activitySuccessful) 
	{ 
		shouldBreakActionListCoroutine = false; 
        shouldBreakTimedActivity = false; 
		ResetPassengerActivity(PassengerModel.currentActivity, activitySuccessful);

		// A failure goes onto the cooldown list only when the same activity fails twice in a row.
		// Example: CheckIn fails and justNowFailedActivity becomes CheckIn; CheckIn is chosen
		// again and fails again, so a record is added and the marker returns to Empty. A success,
		// or a failure of a different activity, in between replaces the marker.
		if(!activitySuccessful) 
		{
			Think("I had to cancel " + Utils.ConvertEnumStringToReadableString(PassengerModel.currentActivity.ToString()) + " because of " + breakActionListReason +"."); 
			 
			if(PassengerModel.justNowFailedActivity == PassengerModel.currentActivity) 
			{ 
				AddActivityAsRecentlyFailed(PassengerModel.currentActivity); 
				PassengerModel.justNowFailedActivity = Enums.PassengerActivity.Empty; 
			} 
			else 
			{ 
				PassengerModel.justNowFailedActivity = PassengerModel.currentActivity; 
			} 
		} 
		else 
		{ 
			PassengerModel.justNowFailedActivity = Enums.PassengerActivity.Empty; 
		} 
		 
		// Cleared only after the reset has used them. Setting isOccupied to false lets the
		// dispatcher choose again on its next tick.
		PassengerModel.currentActivity = Enums.PassengerActivity.Empty; 
		PassengerModel.currentActionDescriptionList.Clear();  
		animationManager.StandUp();  
		PassengerModel.isOccupied = false;  
	} 
 
	/// <summary>
	/// Expands currentActivity into the ordered descriptions stored on the model. Queue segments
	/// come from GenerateQueueActionList, and the optional baggage steps depend on what the
	/// passenger carries. StandStill has no case and PassCustoms adds nothing, so their lists stay
	/// empty and ProcessActionList ends them on its first pass.
	/// </summary>
	void GenerateActionList() 
	{ 
		PassengerModel.currentActionDescriptionList.Clear(); 
		 
		// Any activity other than boarding, resting, wandering or standing still takes the
		// passenger away from the gate. isAtGateArea is therefore cleared, and a GoToGate is
		// needed again before boarding.
		if(PassengerModel.currentActivity != Enums.PassengerActivity.BoardAircraft && PassengerModel.currentActivity != Enums.PassengerActivity.Rest && PassengerModel.currentActivity != Enums.PassengerActivity.Wander && PassengerModel.currentActivity != Enums.PassengerActivity.StandStill && PassengerModel.isAtGateArea) 
			ResetPassengerGatePrecense();
		
		switch (PassengerModel.currentActivity) 
		{ 
		case Enums.PassengerActivity.DeboardTransport: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.DeboardTransportationVehicle); 
			// Bag pick-up at the vehicle is added only for passengers who carry checked-in
			// baggage.
			if(IsCarryingAssetByContainer(Enums.DeliveryContainerType.CheckedInBaggage)) 
			{ 
				PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToTransportVehicleBaggageClaimPoint); 
				PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.ClaimTransportationVehicleBaggage); 
			} 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToTransitStructureControllerDeboarding); 
			break; 
		case Enums.PassengerActivity.CheckIn: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.InitiateCheckIn); 
			// The check-in desk gets the static queue and the desk steps but no LeaveQueue. That
			// gives 9 steps: InitiateCheckIn, MoveToQueueEntryPoint, EnterQueue,
			// MoveThroughStaticQueue, WaitForDeskInteractionPoint, InteractWithDesk, CheckIn,
			// DropBags, LeaveCheckIn.
			PassengerModel.currentActionDescriptionList.AddRange(GenerateQueueActionList(Enums.QueueType.Static, Enums.ItemType.CheckInDesk));  
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.CheckIn); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.DropBags); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveCheckIn); 
			 
			break; 
		case Enums.PassengerActivity.PassSecurity: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.InitiatePassSecurity); 
			// The security queue has only the three static queue steps. The checkpoint itself is
			// handled by the X-ray and metal detector steps that follow.
			PassengerModel.currentActionDescriptionList.AddRange(GenerateQueueActionList(Enums.QueueType.Static, Enums.ItemType.SecurityStation)); 
			// The X-ray drop steps and the pick-up steps are guarded by the same carrying check.
			// Whenever bags are dropped before the detector, they are picked up after it.
			if(IsCarryingAssetByContainer(Enums.DeliveryContainerType.Unspecified)) 
			{ 
				PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.WaitForXRayDropBagPointAvailability); 
				PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToXRayDropBagPoint); 
				PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.DropBagAtXRay); 
			} 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.WaitForMetalDetectorAvailability); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToMetalDetectorEntryPoint); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.EnterMetalDetector);   
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveThroughMetalDetector); 
			if(IsCarryingAssetByContainer(Enums.DeliveryContainerType.Unspecified)) 
			{ 
				PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToXRayBagPickUpPoint); 
				PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.PickUpBagAtXRay); 
			}			 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveSecurity); 
			break; 
		case Enums.PassengerActivity.UseBathroom: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToBathroom); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToReliefItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.AdjustReliefItemPositioning); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.EnterOpenReliefItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.EnterCloseReliefItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.InteractWithReliefItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveOpenReliefItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveCloseReliefItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToSinkItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.AdjustSinkItemPositioning); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.InteractWithSinkItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveBathroom); 
			break; 
		case Enums.PassengerActivity.Eat: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.InitiateEating); 
			// Dynamic queue for the cafe counter: MoveThroughDynamicQueue,
			// WaitForDeskInteractionPoint, InteractWithDesk, LeaveQueue. Seating and eating come
			// after paying.
			PassengerModel.currentActionDescriptionList.AddRange(GenerateQueueActionList(Enums.QueueType.Dynamic, Enums.ItemType.CafeCounter));  
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToEatingSeat); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.AdjustEatingSeatPositioning); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.Eat); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveEatingSeat); 
			break; 
		case Enums.PassengerActivity.Rest: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToRestingItem); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.AdjustRestingItemPositioning); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.Rest); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveRestingItem); 
			break; 
		case Enums.PassengerActivity.HaveFun: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToShop); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.Shop); 
			// Paying comes after browsing. Shop ends by switching the dependency group to Desks,
			// which this counter queue then relies on.
			PassengerModel.currentActionDescriptionList.AddRange(GenerateQueueActionList(Enums.QueueType.Dynamic, Enums.ItemType.ShopCounter));  
			break; 
		case Enums.PassengerActivity.Wander: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.Wander); 
			break; 
		case Enums.PassengerActivity.GoToGate: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToGateArea); 
			break; 
		case Enums.PassengerActivity.BoardAircraft: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.InitiateAircraftBoarding); 
			// The boarding desk queue has no LeaveQueue; FinishAircraftBoarding releases the desk
			// point instead.
			PassengerModel.currentActionDescriptionList.AddRange(GenerateQueueActionList(Enums.QueueType.Dynamic, Enums.ItemType.BoardingDesk));  
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.FinishAircraftBoarding); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.BoardAircraft); 
			break; 
		case Enums.PassengerActivity.DeboardAircraft: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.DeboardAircraft); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToGateArea); 
			break; 
		case Enums.PassengerActivity.ClaimBaggage: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToBaggageClaimArea); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToConveyorBelt); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.WaitForBaggageToAppear); 
			break; 
		case Enums.PassengerActivity.PassCustoms: 
			break; 
		case Enums.PassengerActivity.LeaveSecureZone: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToSecureZoneExitEntryPoint); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveThroughSecureZoneExit); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.LeaveSecureZoneExitArea); 
			break; 
		case Enums.PassengerActivity.LeaveAirport: 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.MoveToTransitStructureControllerBoardingPoint); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.WaitForTransportationVehicle); 
			PassengerModel.currentActionDescriptionList.Add(Enums.PassengerAction.BoardTransportationVehicle); 
			break; 
		} 
	} 
 
	/// <summary>
	/// Binds description i to slot i. Calling an iterator method only creates its enumerator, and
	/// none of its body, including its SetCurrent lookups, runs until ProcessActionList starts it.
	/// Each step therefore sees the state left by the steps before it.
	/// </summary>
	void ConvertDescriptionsToActions() 
	{ 
		// Every slot is cleared first, so a shorter list never runs delegates left over from the
		// previous activity.
		for (int i = 0; i < actionList.Count; i++) 
		{ 
			actionList[i].coroutineAction = null; 
			actionList[i].directAction = null; 
		}			 
 
		for (int i = 0 ; i < PassengerModel.currentActionDescriptionList.Count; i++) 
		{ 
			// The kind is stored with the slot so that RestartStaticQueueing can find queue slots
			// by their action.
			actionList[i].passengerAction = PassengerModel.currentActionDescriptionList[i]; 
			switch (PassengerModel.currentActionDescriptionList[i]) 
			{ 
			case Enums.PassengerAction.MoveToQueueEntryPoint: 
				actionList[i].coroutineAction = MoveToQueueEntryPoint(); 
				break; 
			case Enums.PassengerAction.EnterQueue: 
				actionList[i].coroutineAction = EnterQueue(); 
				break; 
			case Enums.PassengerAction.MoveThroughStaticQueue: 
				actionList[i].coroutineAction = MoveThroughStaticQueue(); 
				break; 
			case Enums.PassengerAction.MoveThroughDynamicQueue: 
				actionList[i].coroutineAction = MoveThroughDynamicQueue(); 
				break; 
			case Enums.PassengerAction.WaitForDeskInteractionPoint: 
				actionList[i].coroutineAction = WaitForDeskInteractionPoint(); 
				break; 
			case Enums.PassengerAction.InteractWithDesk: 
				actionList[i].coroutineAction = InteractWithDesk(); 
				break; 
			case Enums.PassengerAction.LeaveQueue: 
				actionList[i].coroutineAction = LeaveQueue(); 
				break; 
			case Enums.PassengerAction.DeboardTransportationVehicle: 
				actionList[i].coroutineAction = DeboardTransportationVehicle(); 
				break; 
			case Enums.PassengerAction.MoveToTransportVehicleBaggageClaimPoint: 
				actionList[i].coroutineAction = MoveToTransportVehicleBaggageClaimPoint(); 
				break; 
			case Enums.PassengerAction.ClaimTransportationVehicleBaggage: 
				actionList[i].coroutineAction = ClaimTransportationVehicleBaggage(); 
				break; 
			case Enums.PassengerAction.MoveToTransitStructureControllerDeboarding: 
				actionList[i].coroutineAction = MoveToTransitStructureControllerDeboarding(); 
				break; 
			case Enums.PassengerAction.InitiateCheckIn: 
				// The Initiate steps (other than InitiateAircraftBoarding) and
				// FinishAircraftBoarding are plain methods. ProcessActionList calls them
				// synchronously, without yielding.
				actionList[i].directAction = InitiateCheckIn; 
				break; 
			case Enums.PassengerAction.CheckIn: 
				actionList[i].coroutineAction = CheckIn(); 
				break; 
			case Enums.PassengerAction.DropBags: 
				actionList[i].coroutineAction = DropBags(); 
				break; 
			case Enums.PassengerAction.LeaveCheckIn: 
				actionList[i].coroutineAction = LeaveCheckIn(); 
				break; 
			case Enums.PassengerAction.InitiatePassSecurity: 
				actionList[i].directAction = InitiatePassSecurity; 
				break; 
			case Enums.PassengerAction.WaitForXRayDropBagPointAvailability: 
				actionList[i].coroutineAction = WaitForXRayDropBagPointAvailability(); 
				break; 
			case Enums.PassengerAction.MoveToXRayDropBagPoint: 
				actionList[i].coroutineAction = GoToXRayDropBagPoint(); 
				break; 
			case Enums.PassengerAction.DropBagAtXRay: 
				actionList[i].coroutineAction = DropBagAtXRay(); 
				break; 
			case Enums.PassengerAction.WaitForMetalDetectorAvailability: 
				actionList[i].coroutineAction = WaitForMetalDetectorAvailability(); 
				break; 
			case Enums.PassengerAction.MoveToMetalDetectorEntryPoint: 
				actionList[i].coroutineAction = GoToMetalDetectorEntryPoint(); 
				break; 
			case Enums.PassengerAction.EnterMetalDetector: 
				actionList[i].coroutineAction = EnterMetalDetector(); 
				break; 
			case Enums.PassengerAction.MoveThroughMetalDetector: 
				actionList[i].coroutineAction = GoThroughMetalDetector(); 
				break; 
			case Enums.PassengerAction.MoveToXRayBagPickUpPoint: 
				actionList[i].coroutineAction = GoToXRayBagPickUpPoint(); 
				break; 
			case Enums.PassengerAction.PickUpBagAtXRay: 
				actionList[i].coroutineAction = PickUpBagAtXRay(); 
				break; 
			case Enums.PassengerAction.LeaveSecurity: 
				actionList[i].coroutineAction = LeaveSecurity(); 
				break; 
			case Enums.PassengerAction.MoveToBathroom: 
				actionList[i].coroutineAction = GoToBathroom(); 
				break; 
			case Enums.PassengerAction.MoveToReliefItem: 
				actionList[i].coroutineAction = GoToReliefItem(); 
				break; 
			case Enums.PassengerAction.AdjustReliefItemPositioning: 
				actionList[i].coroutineAction = AdjustReliefItemPositioning(); 
				break;			 
			case Enums.PassengerAction.EnterOpenReliefItem: 
				actionList[i].coroutineAction = EnterOpenReliefItem(); 
				break; 
			case Enums.PassengerAction.EnterCloseReliefItem: 
				actionList[i].coroutineAction = EnterCloseReliefItem(); 
				break;			 
			case Enums.PassengerAction.InteractWithReliefItem: 
				actionList[i].coroutineAction = InteractWithReliefItem(); 
				break; 
			case Enums.PassengerAction.LeaveOpenReliefItem: 
				actionList[i].coroutineAction = LeaveOpenReliefItem(); 
				break; 
			case Enums.PassengerAction.LeaveCloseReliefItem: 
				actionList[i].coroutineAction = LeaveCloseReliefItem(); 
				break; 
			case Enums.PassengerAction.MoveToSinkItem: 
				actionList[i].coroutineAction = GoToSinkItem(); 
				break; 
			case Enums.PassengerAction.AdjustSinkItemPositioning: 
				actionList[i].coroutineAction = AdjustSinkItemPositioning(); 
				break; 
			case Enums.PassengerAction.InteractWithSinkItem: 
				actionList[i].coroutineAction = InteractWithSinkItem(); 
				break; 
			case Enums.PassengerAction.LeaveBathroom: 
				actionList[i].coroutineAction = LeaveBathroom(); 
				break; 
			case Enums.PassengerAction.InitiateEating: 
				actionList[i].directAction = InitiateEating; 
				break; 
			case Enums.PassengerAction.MoveToEatingSeat: 
				actionList[i].coroutineAction = GoToEatingSeat(); 
				break; 
			case Enums.PassengerAction.AdjustEatingSeatPositioning: 
				actionList[i].coroutineAction = AdjustEatingSeatPositioning(); 
				break; 
			case Enums.PassengerAction.Eat: 
				actionList[i].coroutineAction = Eat(); 
				break; 
			case Enums.PassengerAction.LeaveEatingSeat: 
				actionList[i].coroutineAction = LeaveEatingSeat(); 
				break; 
			case Enums.PassengerAction.MoveToRestingItem: 
				actionList[i].coroutineAction = GoToRestingItem(); 
				break; 
			case Enums.PassengerAction.AdjustRestingItemPositioning: 
				actionList[i].coroutineAction = AdjustRestingItemPositioning(); 
				break; 
			case Enums.PassengerAction.Rest: 
				actionList[i].coroutineAction = Rest(); 
				break; 
			case Enums.PassengerAction.LeaveRestingItem: 
				actionList[i].coroutineAction = LeaveRestingItem(); 
				break; 
			case Enums.PassengerAction.MoveToShop: 
				actionList[i].coroutineAction = GoToShop(); 
				break; 
			case Enums.PassengerAction.Shop: 
				actionList[i].coroutineAction = Shop(); 
				break; 
			case Enums.PassengerAction.Wander: 
				actionList[i].coroutineAction = Wander(); 
				break; 
			case Enums.PassengerAction.StandStill: 
				actionList[i].coroutineAction = StandStill(); 
				break; 
			case Enums.PassengerAction.MoveToGateArea: 
				actionList[i].coroutineAction = MoveToGateArea(); 
				break; 
			case Enums.PassengerAction.InitiateAircraftBoarding: 
				actionList[i].coroutineAction = InitiateAircraftBoarding(); 
				break; 
			case Enums.PassengerAction.FinishAircraftBoarding: 
				actionList[i].directAction = FinishAircraftBoarding; 
				break; 
			case Enums.PassengerAction.BoardAircraft: 
				actionList[i].coroutineAction = BoardAircraft(); 
				break; 
			case Enums.PassengerAction.DeboardAircraft: 
				actionList[i].coroutineAction = DeboardAircraft(); 
				break; 
			case Enums.PassengerAction.MoveToBaggageClaimArea: 
				actionList[i].coroutineAction = MoveToBaggageClaimArea(); 
				break; 
			case Enums.PassengerAction.MoveToConveyorBelt: 
				actionList[i].coroutineAction = MoveToConveyorBelt(); 
				break; 
			case Enums.PassengerAction.WaitForBaggageToAppear: 
				actionList[i].coroutineAction = WaitForBaggageToAppear(); 
				break; 
			case Enums.PassengerAction.MoveToSecureZoneExitEntryPoint: 
				actionList[i].coroutineAction = MoveToSecureZoneExitEntryPoint(); 
				break; 
			case Enums.PassengerAction.MoveThroughSecureZoneExit: 
				actionList[i].coroutineAction = MoveThroughSecureZoneExit(); 
				break; 
			case Enums.PassengerAction.LeaveSecureZoneExitArea: 
				actionList[i].coroutineAction = LeaveSecureZoneExitArea(); 
				break; 
			case Enums.PassengerAction.MoveToTransitStructureControllerBoardingPoint: 
				actionList[i].coroutineAction = MoveToTransitStructureControllerBoardingPoint(); 
				break; 
			case Enums.PassengerAction.WaitForTransportationVehicle: 
				actionList[i].coroutineAction = WaitForTransportationVehicle(); 
				break; 
			case Enums.PassengerAction.BoardTransportationVehicle: 
				actionList[i].coroutineAction = BoardTransportationVehicle(); 
				break; 
			} 
		} 
	} 
	 
	/// <summary>
	/// Decides whether the current activity can go on. For each activity, a null cached object is
	/// restored from the saved reference ID when one exists, or searched for anew when none is
	/// saved. The result goes into dependencyObject, with a message that becomes the cancel reason.
	/// Room and desk rules can then blank it, and an issue is reported when checking is on and the
	/// object is null or being deconstructed.
	/// </summary>
	InteractionDependencyValidationData InteractionObjectDependencyIssueFound() 
	{ 
		// Each check starts clean: no dependency, checking on, no issue, empty message.
		dependencyObject = null; 
		nullCheckWithDependencyObject = true; 
		tempInteractionDependencyValidationData.interactionDependencyIssueFound = false; 
		tempInteractionDependencyValidationData.interactionDependencyIssueMessage = string.Empty; 
 
		switch (PassengerModel.currentActivity) 
		{ 
		case Enums.PassengerActivity.DeboardTransport: 
		case Enums.PassengerActivity.LeaveAirport:			 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find a transit structure"; 
			if(currentTransitStructure == null && !PassengerModel.currentTransitStructureReferenceID.Equals(string.Empty) ) 
				SetCurrentTransitStructureController(); 
			else if(currentTransitStructure == null && PassengerModel.currentTransitStructureReferenceID.Equals(string.Empty)) 
				GetTransitStructure(); 
            // A transit structure that is not activated cannot be used for leaving the airport, so
            // for LeaveAirport it counts as not found.
            if(PassengerModel.currentActivity == Enums.PassengerActivity.LeaveAirport && currentTransitStructure != null && !currentTransitStructure.isActivated) 
                dependencyObject = null;
            else
				dependencyObject = currentTransitStructure; 
			break; 
		case Enums.PassengerActivity.CheckIn: 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find my check-in desk"; 
			if(currentInteractionItem == null && !PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty) ) 
				SetCurrentCheckInDesk(); 
			else if(currentInteractionItem == null && PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
				GetCheckInDesk(); 
			dependencyObject = currentInteractionItem; 
			break; 
		case Enums.PassengerActivity.PassSecurity:			 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find a suitable security check-point"; 
			if(currentInteractionItem == null && !PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty) ) 
				SetCurrentSecurityStation(); 
			else if(currentInteractionItem == null && PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
			{ 
				// The security station is searched using the boarding desk's position. If the
				// flight has no boarding desk, the passenger is told to leave the airport instead;
				// dependencyObject stays null and the activity is cancelled.
				string destinationID = string.Empty; 
				if(PassengerModel.CurrentFlight != null) 
					destinationID = PassengerModel.CurrentFlight.referenceID; 
				if(PassengerModel.CurrentFlight.BoardingDesk != null) 
					GetSecurityStation(PassengerModel.CurrentFlight.BoardingDesk.transform.position); 
				else 
					PassengerModel.shouldLeaveAirport = true;				 
			} 
			dependencyObject = currentInteractionItem; 
			break; 
		case Enums.PassengerActivity.UseBathroom: 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find a bathroom"; 
			if(currentRoom == null && !PassengerModel.currentRoomReferenceID.Equals(string.Empty) ) 
				SetCurrentRoom(); 
			else if(currentRoom == null && PassengerModel.currentRoomReferenceID.Equals(string.Empty)) 
				GetRoom(Enums.RoomType.Bathroom); 
 
			// Until GoToBathroom sets the ReliefItems group, the bathroom room itself is the
			// dependency. After that, the nearest item of the current group inside the room is
			// required, and LeaveCloseReliefItem later switches the group to WashItems.
			if(PassengerModel.currentInteractionItemGroupDependency != Enums.InteractionItemGroup.None && currentRoom != null) 
			{ 
				if(currentInteractionItem == null && !PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty) )	 
					SetCurrentInteractionItem(); 
				else if(currentInteractionItem == null && PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
					GetInteractionItem(PassengerModel.currentInteractionItemGroupDependency, Enums.DistanceType.Nearest, currentRoom); 
 
				dependencyObject = currentInteractionItem; 
			} 
			else 
				dependencyObject = currentRoom; 
			break; 
		case Enums.PassengerActivity.Eat: 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find somewhere to eat"; 
			if(currentRoom == null && !PassengerModel.currentRoomReferenceID.Equals(string.Empty) ) 
				SetCurrentRoom(); 
			else if(currentRoom == null && PassengerModel.currentRoomReferenceID.Equals(string.Empty)) 
				GetRoom(Enums.RoomType.FoodRoom); 
			 
			// Eating first looks for a random item of the group in the room, then for the nearest
			// one anywhere. If both searches fail, checking is switched off and the eating steps
			// go on with no item; GoToEatingSeat, AdjustEatingSeatPositioning and LeaveEatingSeat
			// all handle a null item.
			if(PassengerModel.currentInteractionItemGroupDependency != Enums.InteractionItemGroup.None && currentRoom != null) 
			{ 
				if(currentInteractionItem == null && !PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty) ) 
					SetCurrentInteractionItem(); 
				else if(currentInteractionItem == null && PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
					GetInteractionItem(PassengerModel.currentInteractionItemGroupDependency, Enums.DistanceType.Random, currentRoom);  
				if(currentInteractionItem == null) 
					GetInteractionItem(PassengerModel.currentInteractionItemGroupDependency, Enums.DistanceType.Nearest, null); 
				if(currentInteractionItem == null) 
					nullCheckWithDependencyObject = false; 
				else 
					dependencyObject = currentInteractionItem; 
			} 
			else 
				dependencyObject = currentRoom; 
			break; 
		case Enums.PassengerActivity.Rest: 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find somewhere to rest"; 
			// At the gate the nearest seat is taken. Elsewhere an approximately nearest seat is
			// tried first, with the nearest one as the fallback.
			if(currentInteractionItem == null & !PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
				SetCurrentInteractionItem(); 
			else if(currentInteractionItem == null & PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
			{ 
				if(PassengerModel.isAtGateArea) 
					GetInteractionItem(Enums.InteractionItemGroup.Seats, Enums.DistanceType.Nearest, null); 
				else 
				{ 
					GetInteractionItem(Enums.InteractionItemGroup.Seats, Enums.DistanceType.ApproximatelyNearest, null); 
					if(currentInteractionItem == null) 
						GetInteractionItem(Enums.InteractionItemGroup.Seats, Enums.DistanceType.Nearest, null); 
				} 
			} 
			dependencyObject = currentInteractionItem; 
			break; 
		case Enums.PassengerActivity.HaveFun: 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find somewhere to shop"; 
			if(currentRoom == null && !PassengerModel.currentRoomReferenceID.Equals(string.Empty) ) 
				SetCurrentRoom(); 
			else if(currentRoom == null && PassengerModel.currentRoomReferenceID.Equals(string.Empty)) 
				GetRoom(Enums.RoomType.ShopRoom); 
 
			if(PassengerModel.currentInteractionItemGroupDependency != Enums.InteractionItemGroup.None && currentRoom != null) 
			{ 
				if(currentInteractionItem == null && !PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty) ) 
					SetCurrentInteractionItem(); 
				else if(currentInteractionItem == null && PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
					GetInteractionItem(PassengerModel.currentInteractionItemGroupDependency, Enums.DistanceType.Nearest, currentRoom);	 
				dependencyObject = currentInteractionItem; 
			} 
			else 
				dependencyObject = currentRoom; 
			break; 
		case Enums.PassengerActivity.Wander:	 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not move"; 
			// Wandering depends on the saved room only when one is recorded. Without a saved room,
			// nothing is checked.
			if(!PassengerModel.currentRoomReferenceID.Equals(string.Empty) ) 
			{ 
				SetCurrentRoom(); 
				dependencyObject = currentRoom; 
			} 
			else if (PassengerModel.currentRoomReferenceID.Equals(string.Empty)) 
			{ 
				nullCheckWithDependencyObject = false; 
			} 
			break; 
		case Enums.PassengerActivity.StandStill:	 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "stand still"; 
			// Standing still never needs an object, so it can never fail this check.
			nullCheckWithDependencyObject = false; 
			break; 
		case Enums.PassengerActivity.GoToGate: 
		case Enums.PassengerActivity.BoardAircraft: 
		case Enums.PassengerActivity.DeboardAircraft: 
			// Going to the gate, boarding and deboarding all depend on the flight's boarding desk.
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find my boarding desk"; 
			if(currentInteractionItem == null && !PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty) ) 
				SetCurrentBoardingDesk(); 
			else if(currentInteractionItem == null && PassengerModel.currentInteractionItemReferenceID.Equals(string.Empty)) 
				GetBoardingDesk(); 
			dependencyObject = currentInteractionItem; 
			break; 
		case Enums.PassengerActivity.ClaimBaggage: 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find my baggage claim area"; 
			if(currentRoom == null && !PassengerModel.currentRoomReferenceID.Equals(string.Empty) ) 
				SetCurrentRoom(); 
			else if(currentRoom == null && PassengerModel.currentRoomReferenceID.Equals(string.Empty)) 
				GetBaggageClaimArea(); 
			dependencyObject = currentRoom; 
			break; 
		case Enums.PassengerActivity.LeaveSecureZone: 
			tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "find a security exit"; 
			if(currentSecureZoneExit == null && !PassengerModel.currentSecureZoneExitReferenceID.Equals(string.Empty) ) 
				SetCurrentSecureZoneExit(); 
			else if(currentSecureZoneExit == null && PassengerModel.currentSecureZoneExitReferenceID.Equals(string.Empty)) 
				GetSecureZoneExit(personModel.permissions); 
			dependencyObject = currentSecureZoneExit; 
			break; 
		default: 
			tempInteractionDependencyValidationData.interactionDependencyIssueFound = false; 
			break; 
		} 
		 
		// Rule applied after the switch: a room that is neither activated nor operated blanks the
		// dependency for every activity.
		if(currentRoom != null && !currentRoom.isActivated && !currentRoom.isOperated)
			dependencyObject = null; 
		// For a desk dependency, an unoperated desk is acceptable only while its queuers should
		// wait.
		if(PassengerModel.currentInteractionItemGroupDependency == Enums.InteractionItemGroup.Desks && currentInteractionItem != null) 
		{ 
			if(!currentInteractionItem.isOperated && !((DeskController)currentInteractionItem).queuersShouldWait) 
				dependencyObject = null; 
		} 
		 
		// Final rule. With checking on, a null or deconstructing dependency is an issue; with
		// checking off, nothing is.
		if(nullCheckWithDependencyObject) 
		{ 
			if(dependencyObject == null) 
				tempInteractionDependencyValidationData.interactionDependencyIssueFound = true; 
			else if(dependencyObject.deconstructionInProgress) 
				tempInteractionDependencyValidationData.interactionDependencyIssueFound = true; 
			else 
				tempInteractionDependencyValidationData.interactionDependencyIssueFound = false; 
		} 
		else 
			tempInteractionDependencyValidationData.interactionDependencyIssueFound = false; 
 
		return tempInteractionDependencyValidationData; 
	} 
 
	/// <summary>
	/// Time-based triggers. For departures, once boarding is in progress and not closed for a
	/// checked-in passenger, BoardingOpenTime minus now is compared with 10 minutes; any span of 10
	/// minutes or less, including a negative one, sends the passenger to the gate. Example:
	/// boarding opens 8 game minutes from now, so 8 ≤ 10 and shouldGoToGateArea becomes true.
	/// </summary>
	void PercieveTime() 
	{ 
		if(tempCurrentFlight != null) 
		{ 
			if(tempPassengerModel.travelDirection == Enums.TravelDirection.Departure) 
			{ 
				if(!tempCurrentFlight.boardingClosed && tempPassengerModel.isCheckedIn && tempCurrentFlight.boardingInProgress) 
				{ 
					tempTimeSpan = tempCurrentFlight.BoardingOpenTime - TimeController.Instance.GetCurrentContinuousTime(); 
					if(tempTimeSpan.TotalMinutes <= 10) 
					{ 
						tempPassengerModel.shouldGoToGateArea = true; 
					} 
				} 
			} 
			else if(tempPassengerModel.travelDirection == Enums.TravelDirection.Arrival) 
			{ 
				// For arrivals, baggage still unclaimed 3 hours after arriving is removed and the
				// claim dropped, unless the passenger is claiming at that moment. Example: 180
				// minutes after arrival, TotalHours is 3 and the bags go.
				tempTimeSpan = TimeController.Instance.GetCurrentContinuousTime() - tempPassengerModel.timeArrivedAtAirport.Time; 
				if(tempPassengerModel.hasBaggageToClaim && tempTimeSpan.TotalHours >= 3 && tempPassengerModel.currentActivity != Enums.PassengerActivity.ClaimBaggage) 
				{ 
					tempPassengerModel.hasBaggageToClaim = false; 
					RemoveUnclaimedPassengerBaggage(); 
				} 
			} 
		} 
	}											 
 
	/// <summary>
	/// Updates permissions from the flight's state each tick. It also raises
	/// shouldBreakTimedActivity, which the timed loops in InteractWithSinkItem, Eat and Shop
	/// consume to end early when something more urgent is possible. shouldLeaveAirport is only ever
	/// set to true here, never back to false.
	/// </summary>
	void PercieveWorld() 
	{	 
		if(tempCurrentFlight != null) 
		{ 
			if(tempPassengerModel.travelDirection == Enums.TravelDirection.Departure) 
			{ 
				// Missing check-in or boarding before it closes makes leaving mandatory.
				if(tempCurrentFlight.checkinClosed &&  !tempPassengerModel.isCheckedIn)  
				{ 
					tempPassengerModel.shouldLeaveAirport = true;  
				} 
 
				if(tempCurrentFlight.boardingClosed &&  !tempPassengerModel.hasBoarded)  
				{ 
					tempPassengerModel.shouldLeaveAirport = true;  
				} 
				 
				// Leaving takes away every permission. A running CheckIn or BoardAircraft is
				// cancelled at its next step boundary.
				if(tempPassengerModel.shouldLeaveAirport) 
				{ 
					tempPassengerModel.isAllowedToCheckIn = false; 
					tempPassengerModel.isAllowedToPassSecurity = false; 
					tempPassengerModel.canGoToGateArea = false; 
					tempPassengerModel.shouldGoToGateArea = false; 
					tempPassengerModel.isAllowedToBoard = false; 
 
					// Interrupts a timed activity so the passenger can start leaving, unless
					// leaving the secure zone is on cooldown.
					if(ActivityNotRecentlyFailed(Enums.PassengerActivity.LeaveSecureZone)) 
						shouldBreakTimedActivity = true; 
 
					if(tempPassengerModel.currentActivity == Enums.PassengerActivity.CheckIn) 
					{ 
						CancelCurrentActivity("Check-In Closed"); 
					} 
					else if(tempPassengerModel.currentActivity == Enums.PassengerActivity.BoardAircraft) 
					{ 
						CancelCurrentActivity("Boarding Closed");  
					} 
				} 
				else 
				{ 
					// Check-in permission copies the flight's isCheckingIn. Open check-in
					// interrupts timed activities for a passenger who has not yet checked in.
					tempPassengerModel.isAllowedToCheckIn = tempCurrentFlight.isCheckingIn; 
					if(tempPassengerModel.isAllowedToCheckIn && !tempPassengerModel.isCheckedIn && ActivityNotRecentlyFailed(Enums.PassengerActivity.CheckIn)) 
					{ 
						shouldBreakTimedActivity = true; 
					} 
					 
					// Security, gate and boarding permissions are updated only once the passenger
					// has checked in. Before that, they keep their previous values.
					if(tempPassengerModel.isCheckedIn) 
					{ 
						tempPassengerModel.isAllowedToPassSecurity = true; 
						tempPassengerModel.canGoToGateArea = tempCurrentFlight.StandIsAssigned; 
						tempPassengerModel.isAllowedToBoard = tempCurrentFlight.isBoarding; 
					} 
					 
					// A resting passenger is interrupted as soon as the gate becomes available.
					if(tempPassengerModel.canGoToGateArea && !tempPassengerModel.isAtGateArea && tempPassengerModel.currentActivity == Enums.PassengerActivity.Rest && ActivityNotRecentlyFailed(Enums.PassengerActivity.GoToGate) ) 
					{ 
						shouldBreakTimedActivity = true; 
					} 
 
					// Called to the gate. Away from the gate, bathroom, eating, resting and
					// shopping are cut short. At the gate, open boarding interrupts whatever timed
					// activity is running.
					if(tempPassengerModel.shouldGoToGateArea) 
					{ 
						if(!tempPassengerModel.isAtGateArea) 
						{ 
							if(tempPassengerModel.currentActivity == Enums.PassengerActivity.UseBathroom || 
								tempPassengerModel.currentActivity == Enums.PassengerActivity.Eat ||  
								tempPassengerModel.currentActivity == Enums.PassengerActivity.Rest ||  
								tempPassengerModel.currentActivity == Enums.PassengerActivity.HaveFun ) 
							{ 
								shouldBreakTimedActivity = true; 
							} 
						} 
						else if(tempPassengerModel.isAtGateArea && tempPassengerModel.isAllowedToBoard && ActivityNotRecentlyFailed(Enums.PassengerActivity.BoardAircraft) ) 
						{ 
							shouldBreakTimedActivity = true; 
						} 
					} 
				} 
			} 
			else if(tempPassengerModel.travelDirection == Enums.TravelDirection.Arrival) 
			{ 
				// Arrivals never check in, pass security or board. Cargo reaching the claim area
				// interrupts timed activities so the baggage claim can start.
				tempPassengerModel.isAllowedToCheckIn = false; 
				tempPassengerModel.isAllowedToPassSecurity = false; 
				tempPassengerModel.canGoToGateArea = false; 
				tempPassengerModel.shouldGoToGateArea = false; 
				tempPassengerModel.isAllowedToBoard = false; 
 
				if(tempCurrentFlight.cargoHasArrivedToCargoClaimArea && ActivityNotRecentlyFailed(Enums.PassengerActivity.ClaimBaggage)) 
					shouldBreakTimedActivity = true;  
			} 
		} 
		else 
		{ 
			// Without a flight nothing is permitted, and the passenger is told to leave.
			tempPassengerModel.isAllowedToCheckIn = false; 
			tempPassengerModel.isAllowedToPassSecurity = false; 
			tempPassengerModel.canGoToGateArea = false; 
			tempPassengerModel.shouldGoToGateArea = false; 
			tempPassengerModel.isAllowedToBoard = false; 
			tempPassengerModel.shouldLeaveAirport = true; 
		}	 
	} 
 
	void HaveExperience() 
	{ 
 
	} 
 
	/// <summary>
	/// Scores the bathroom fee collected by EconomyController: any positive fee costs 5
	/// satisfaction, and a free visit adds 2.
	/// </summary>
	void AssessReliefExperience( float fee) 
	{ 
		if( fee  > 0f) 
		{ 
			Think("I had to pay to use the bathroom!"); 
			PassengerModel.Satisfaction -= 5f; 
		} 
		else 
		{ 
			Think("It is nice that the bathroom is free!"); 
			PassengerModel.Satisfaction += 2f; 
		} 
	} 
 
	#region FlightCycle 
	/// <summary>
	/// Restores currentTransitStructure from the saved ID, then walks straight to a random cargo
	/// point of the vehicle.
	/// </summary>
	IEnumerator MoveToTransportVehicleBaggageClaimPoint() 
	{ 
		SetCurrentTransitStructureController(); 
		tempTransformPosition = currentTransitStructure.GetRandomVehicleCargoPoint(); 
		yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles)); 
	}	 
 
	IEnumerator ClaimTransportationVehicleBaggage() 
	{ 
		yield return Utils.veryShortWait;  
		ActivateDeactivateCarriedAssets(true); 
	} 
 
	/// <summary>
	/// A queue point index of -1 means no queue point is held yet. Setting the Desks group turns on
	/// the desk-operation rule in InteractionObjectDependencyIssueFound for the rest of check-in.
	/// </summary>
	void InitiateCheckIn() 
	{ 
		PassengerModel.currentQueuePointIndex = -1;// default 
		PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.Desks; 
		Think("I'm going to the check-in queue."); 
		speechBubble.Speak(Enums.IconType.TimeIcon, true); 
	} 
 
	/// <summary>
	/// Restores the desk and the interaction point from their saved values, plays the check-in
	/// interaction, then pauses briefly.
	/// </summary>
	IEnumerator CheckIn() 
	{ 
		SetCurrentCheckInDesk(); 
		SetCurrentInteractionItemPoint(); 
		currentInteractionItem.Interact(false, string.Empty, DataPlaceholderAudio.Instance.checkInClip, 0);	 
		yield return randomShortWait; 
	} 
		 
	/// <summary>
	/// Walks to the bag drop point that matches the passenger's interaction point index, then hands
	/// over the checked-in bags. The point is released as soon as the passenger arrives, before any
	/// bag is processed. When the desk does not accept bags, the move passes false as its last
	/// argument and no bag is handed over, yet the passenger still ends up checked in.
	/// </summary>
	IEnumerator DropBags() 
	{ 
		SetCurrentCheckInDesk(); 
		SetCurrentInteractionItemPoint(); 
		tempTransformPosition = ((CheckInDeskController)currentInteractionItem).GetPassengerBagDropPoint(PassengerModel.currentInteractionPointIndex); 
		if(((CheckInDeskController)currentInteractionItem).acceptBags) 
			yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles)); 
		else 
			yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false)); 
 
		currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID());	 
 
		if(((CheckInDeskController)currentInteractionItem).acceptBags) 
		{ 
			// Owned IDs that do not resolve to a bag, or whose bag is not being carried, are
			// skipped without a wait. Every existing carried bag costs one short wait, but only
			// checked-in baggage is handed over.
			for (int i = 0; i < personModel.ownedAssetsReferenceList.Count; i++) 
			{ 
				tempBag = AirportController.Instance.GetAssetByReferenceID(personModel.ownedAssetsReferenceList[i]) as BagController; 
				if(tempBag == null) 
					continue;  
				 
 
				if(!IsCarryingAssetByReferenceID(tempBag.GetAssetReferenceID())) 
					continue; 
				 
 
				if(tempBag.BagModel.containerType == Enums.DeliveryContainerType.CheckedInBaggage) 
				{ 
					// The bag is registered with the flight first, then the passenger stops
					// carrying it, then it is dispatched to the conveyor system from this desk's
					// drop point.
					PassengerModel.CurrentFlight.AddBagToFlight(tempBag.BagModel.referenceID, Enums.TravelDirection.Departure); 
					StopCarryingAssetByReferenceID(tempBag.GetAssetReferenceID(), false, false); 
					tempBag.DispatchBagToConveyorBeltSystem(((CheckInDeskController)currentInteractionItem).GetBagDropPoint(currentInteractionPoint), Enums.ItemType.CheckInDesk, currentInteractionItem.GetReferenceID()); 
				} 
				yield return randomShortWait; 
			} 
		} 
		else 
		{ 
			yield return randomShortWait; 
		} 
 
		// Reached only when the step runs to its end. The flight's checked-in count rises once per
		// passenger.
		PassengerModel.isCheckedIn = true; 
		PassengerModel.CurrentFlight.nbrOfCheckedInPassengers++; 
		Think("I have checked in."); 
	} 
 
	IEnumerator LeaveCheckIn() 
	{ 
		SetCurrentCheckInDesk(); 
		SetCurrentInteractionItemPoint(); 
		// Leaving check-in is a short wander away from the desk.
		yield return StartCoroutine(Wander()); 
	} 
 
	/// <summary>
	/// Walks to a random walkable position in the bathroom. Switching the group to ReliefItems
	/// makes the next dependency check pick a relief item in this room.
	/// </summary>
	IEnumerator GoToBathroom() 
	{ 
		Think("Going to " + currentRoom.ObjectName + " for toilets."); 
		speechBubble.Speak(Enums.IconType.BathroomIcon, true); 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentRoom.GetRandomWalkableRoomPosition(), Vector3.zero, false)); 
        PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.ReliefItems; 
	} 
	 
	protected IEnumerator GoToReliefItem() 
	{ 
		SetCurrentInteractionItem();	 
 
		// interactionPoints[0] is the point used for approaching and leaving; toilets also use
		// interactionPoints[1] inside the cubicle.
		tempTransformPosition = currentInteractionItem.interactionPoints[0].transform; 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false) ); 
    } 
 
	/// <summary>
	/// Direct movement for the final alignment, after the path walk in GoToReliefItem.
	/// </summary>
	IEnumerator AdjustReliefItemPositioning() 
	{ 
		SetCurrentInteractionItem();	 
 
		tempTransformPosition = currentInteractionItem.interactionPoints[0].transform; 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false) ); 
	}	 
 
	/// <summary>
	/// Toilets only: open the door, step to the inner point, close the door. Other relief items do
	/// nothing in this step.
	/// </summary>
	IEnumerator EnterOpenReliefItem() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem.itemType == Enums.ItemType.Toilet) 
		{ 
			currentInteractionItem.Interact(false,"ToiletDoorOpen", null); 
			tempTransformPosition = currentInteractionItem.interactionPoints[1].transform; 
			yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles)); 
			currentInteractionItem.Interact(false, "ToiletDoorClose", null); 
		} 
	} 
 
	IEnumerator EnterCloseReliefItem() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem.itemType == Enums.ItemType.Toilet) 
		{ 
			animationManager.SitDown(); 
			yield return oneSecondWait; 
			// Five game minutes from now; InteractWithReliefItem counts down to this time.
			activityDurationTime = new TimeSpan(0, 5, 0); 
			activityCompletionTime = TimeController.Instance.GetCurrentContinuousTime().Add(activityDurationTime); 
			Think("I'm using the toilet."); 
		} 
	} 
 
	/// <summary>
	/// Relief loop, one pass per second. Bladder rises by 20 per pass, and the loop stops at 100 or
	/// once the completion time set by EnterCloseReliefItem (set only for toilets) passes. Example:
	/// starting at 30, the passes give 50, 70, 90 and 110, so the loop ends on the fourth pass. A
	/// broken item cancels the activity, and the passenger stands up and wanders off.
	/// </summary>
	IEnumerator InteractWithReliefItem() 
	{ 
		SetCurrentInteractionItem(); 
		activityCompletionSpan =  activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
		isPerformingActivityByTimeMesaure = true; 
		while (activityCompletionSpan.TotalMinutes > 0) 
		{ 
			activityCompletionSpan = activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
			PassengerModel.Bladder += 20; 
			if(PassengerModel.Bladder >= 100f) 
				break; 
 
			if(currentInteractionItem.isBroken) 
			{ 
				cancellationAction("Relief Item Broke"); 
				animationManager.StandUp(); 
				yield return oneSecondWait;  
				yield return StartCoroutine(Wander()); 
				break; 
			} 
			yield return oneSecondWait; 
		} 
		currentInteractionItem.Interact(true, string.Empty, DataPlaceholderAudio.Instance.flushToiletClip); 
		// Runs after the loop however it ended. The fee for this item decides the satisfaction
		// change.
		AssessReliefExperience(EconomyController.Instance.CollectAirportBathroomUsage(currentInteractionItem.transform)); 
	} 
 
	IEnumerator LeaveOpenReliefItem() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem.itemType == Enums.ItemType.Toilet) 
		{ 
			animationManager.StandUp();  
			yield return oneSecondWait; 
		} 
	} 
 
	IEnumerator LeaveCloseReliefItem() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem.itemType == Enums.ItemType.Toilet) 
		{ 
			currentInteractionItem.Interact(false,"ToiletDoorOpen", null); 
			tempTransformPosition = currentInteractionItem.interactionPoints[0].transform; 
			yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false)); 
			currentInteractionItem.Interact(false, "ToiletDoorClose", null); 
		} 
		 
		// Frees the relief item and forgets it. The WashItems group makes the next dependency
		// check look for a wash item.
		currentInteractionItem.ReleaseInteractionPoint(currentInteractionItem.interactionPoints[0].transform, GetPersonReferenceID()); 
		PassengerModel.currentInteractionItemReferenceID = string.Empty; 
		currentInteractionItem = null; 
		PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.WashItems; 
	} 
 
	IEnumerator GoToSinkItem() 
	{ 
		SetCurrentInteractionItem(); 
 
		tempTransformPosition = currentInteractionItem.interactionPoints[0].transform; 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false) ); 
	} 
 
	IEnumerator AdjustSinkItemPositioning() 
	{ 
		SetCurrentInteractionItem(); 
		 
		tempTransformPosition = currentInteractionItem.interactionPoints[0].transform; 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles)); 
	} 
 
	IEnumerator InteractWithSinkItem() 
	{ 
		SetCurrentInteractionItem(); 
		// Two game minutes at the sink. shouldBreakTimedActivity ends the wait early and is
		// cleared here, so it interrupts only this loop.
		activityDurationTime = new TimeSpan(0, 2, 0); 
		activityCompletionTime = TimeController.Instance.GetCurrentContinuousTime().Add(activityDurationTime); 
		isPerformingActivityByTimeMesaure = true; 
		Think("I'm using the sink."); 
		currentInteractionItem.Interact(true, string.Empty, DataPlaceholderAudio.Instance.rinseSinkClip); 
		activityCompletionSpan =  activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
		while (activityCompletionSpan.TotalMinutes > 0) 
		{ 
			activityCompletionSpan = activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
 
			if(shouldBreakTimedActivity) 
			{ 
				shouldBreakTimedActivity = false; 
				break; 
			} 
			yield return oneSecondWait; 
		} 
	} 
 
	IEnumerator LeaveBathroom() 
	{ 
		SetCurrentInteractionItem(); 
		Think("I've finished with the bathroom."); 
		yield return StartCoroutine(Wander()); 
		// The sink point is released only after the passenger has wandered away.
		currentInteractionItem.ReleaseInteractionPoint(currentInteractionItem.interactionPoints[0].transform, GetPersonReferenceID()); 
	} 
 
	/// <summary>
	/// Restores the food room. The Desks group makes a desk the dependency for the counter queue
	/// that follows.
	/// </summary>
	void InitiateEating() 
	{ 
		SetCurrentRoom(); 
		Think("Going to " + currentRoom.ObjectName + " for eating."); 
		speechBubble.Speak(Enums.IconType.RestaurantIcon, true); 
		PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.Desks; 
	} 
 
	/// <summary>
	/// The seat steps tolerate a null item, which happens when the eating dependency check found
	/// none.
	/// </summary>
	IEnumerator GoToEatingSeat() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem != null) 
		{ 
			SetCurrentInteractionItemPoint(); 
			yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentInteractionPoint.position, currentInteractionPoint.eulerAngles, false)); 
		}		 
	} 
 
	IEnumerator AdjustEatingSeatPositioning() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem != null) 
		{ 
			SetCurrentInteractionItemPoint(); 
			yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, currentInteractionPoint.position, currentInteractionPoint.eulerAngles)); 
		} 
	} 
 
	/// <summary>
	/// Eating loop, one pass per second. Hunger rises by 5 per pass and is capped at 100, which
	/// ends the loop; the 20-minute completion time or shouldBreakTimedActivity also end it.
	/// Example: from 80, the passes give 85, 90, 95 and 100, and the loop stops on the fourth.
	/// </summary>
	IEnumerator Eat() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem != null) 
		{ 
			animationManager.SitDown(); 
		} 
		Think("I'm eating."); 
		activityDurationTime = new TimeSpan(0, 20, 0); 
		activityCompletionTime = TimeController.Instance.GetCurrentContinuousTime().Add(activityDurationTime); 
		activityCompletionSpan =  activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
		isPerformingActivityByTimeMesaure = true; 
		 
		while (activityCompletionSpan.TotalMinutes > 0) 
		{ 
			activityCompletionSpan = activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
			PassengerModel.Hunger += 5; 
 
			if(PassengerModel.Hunger >= 100) 
			{ 
				PassengerModel.Hunger = 100; 
				break; 
			} 
 
			if(shouldBreakTimedActivity) 
			{ 
				shouldBreakTimedActivity = false; 
				break; 
			} 
			yield return new WaitForSeconds(1f); 
		} 
	} 
 
	/// <summary>
	/// With an item, the passenger stands up, wanders off and then releases the seat point. Without
	/// one, the passenger only wanders.
	/// </summary>
	IEnumerator LeaveEatingSeat() 
	{ 
		SetCurrentInteractionItem(); 
		if(currentInteractionItem != null) 
		{ 
			SetCurrentInteractionItemPoint(); 
			animationManager.StandUp(); 
			yield return oneSecondWait;  
			yield return StartCoroutine(Wander()); 
			currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID()); 
		} 
		else 
		{ 
			yield return StartCoroutine(Wander()); 
			yield return oneSecondWait; 
		} 
		Think("I've finished eating."); 
	} 
 
	IEnumerator GoToShop() 
	{ 
		SetCurrentRoom(); 
		Think("Going to " + currentRoom.ObjectName + " for some shopping."); 
		speechBubble.Speak(Enums.IconType.ShoppingIcon, true); 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentRoom.GetRandomWalkableRoomPosition(), Vector3.zero, false)); 
	} 
	 
	/// <summary>
	/// Shopping loop lasting up to 20 game minutes. Each pass picks a random shelf in the room,
	/// walks to its point turned 180 degrees from that point's angle, lingers 1 to 2.5 seconds,
	/// releases the shelf and adds 20 Fun. The loop ends at Fun 100, at the completion time or on
	/// shouldBreakTimedActivity, and every exit switches to the Desks group for paying. Example:
	/// Fun 40 reaches 100 after three shelves.
	/// </summary>
	IEnumerator Shop() 
	{ 
		SetCurrentRoom(); 
		Think("I'm shopping."); 
		activityDurationTime = new TimeSpan(0, 20, 0); 
		activityCompletionTime = TimeController.Instance.GetCurrentContinuousTime().Add(activityDurationTime); 
		activityCompletionSpan =  activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
		isPerformingActivityByTimeMesaure = true; 
 
		SetCurrentInteractionItem(); 
		// Counts failed shelf searches over the whole activity, not per shelf. After more than 30
		// failures, roughly 30 seconds of one-per-second retries, the passenger gives up and goes
		// to pay.
		int interactionRetrievalFailCounter = 0; 
 
		while (activityCompletionSpan.TotalMinutes > 0) 
		{ 
			while(currentInteractionItem == null) 
			{ 
				GetInteractionItem(Enums.InteractionItemGroup.Shelves, Enums.DistanceType.Random, currentRoom); 
				interactionRetrievalFailCounter++; 
 
				if(interactionRetrievalFailCounter > 30 && currentInteractionItem == null) 
				{ 
					PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.Desks; 
					Think("I'm going to pay."); 
					yield break; 
				} 
 
				yield return oneSecondWait; 
			} 
 
			SetCurrentInteractionItemPoint(); 
 
			yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentInteractionPoint.position, new Vector3(0, 0, currentInteractionPoint.eulerAngles.z - 180))); 
			yield return new WaitForSeconds(Utils.RandomRangeF(1, 2.5f)); 
			// The shelf and its point are released and forgotten, so the next pass searches again.
			currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID()); 
			currentInteractionItem = null; 
			currentInteractionPoint = null; 
			PassengerModel.currentInteractionItemReferenceID = string.Empty; 
			PassengerModel.currentInteractionPointIndex = -1; 
			activityCompletionSpan =  activityCompletionTime - TimeController.Instance.GetCurrentContinuousTime(); 
			PassengerModel.Fun += 20; 
			if(PassengerModel.Fun >= 100) 
			{ 
				break; 
			} 
 
			if(shouldBreakTimedActivity) 
			{ 
				shouldBreakTimedActivity = false; 
				break; 
			} 
		yield return oneSecondWait; 
		} 
 
		Think("I'm going to pay."); 
		PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.Desks; 
	} 
 
	/// <summary>
	/// Walks near a position that Utils.GetPositionBehind derives from the boarding queue's anchor,
	/// using a random distance between 2 and 5. Only departing passengers mark themselves as at the
	/// gate; arrivals use this step right after deboarding.
	/// </summary>
	IEnumerator MoveToGateArea() 
	{ 
		SetCurrentBoardingDesk(); 
		Think("Going to gate area."); 
		yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.NearTarget, Utils.GetPositionBehind(((BoardingDeskController)currentInteractionItem).attachedQueue.queueAnchorPoint, true, Utils.RandomRangeF(2,5), false), Vector3.zero, false)); 
		Think("I am at the gate area"); 
		if(PassengerModel.travelDirection == Enums.TravelDirection.Departure) 
			PassengerModel.isAtGateArea = true; 
	} 
 
	/// <summary>
	/// Sets isBoarding and the Desks group, then staggers entry into the queue: the medium wait
	/// when ChanceOccured(0.75f) succeeds, the long wait otherwise.
	/// </summary>
	IEnumerator InitiateAircraftBoarding() 
	{ 
		SetCurrentBoardingDesk(); 
		PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.Desks; 
		PassengerModel.isBoarding = true; 
		Think("I'm going to the boarding queue."); 
		if( Utils.ChanceOccured(0.75f)) 
			yield return randomMediumWait; 
		else 
			yield return randomLongWait; 
	} 
 
	/// <summary>
	/// Runs after the desk interaction. It frees the desk point for the next passenger, marks the
	/// passenger as boarded and adds them to the desk's list of passengers currently boarding.
	/// </summary>
	void FinishAircraftBoarding() 
	{ 
		SetCurrentBoardingDesk(); 
		SetCurrentInteractionItemPoint(); 
		currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID()); 
		PassengerModel.isBoarding = false; 
		PassengerModel.hasBoarded = true; 
		((BoardingDeskController)currentInteractionItem).currentlyBoardingPassengersRefIDs.Add(PassengerModel.referenceID); 
	} 
 
	/// <summary>
	/// With a jetway, the passenger walks straight to the stand's boarding point. Without one, the
	/// passenger first follows the desk's transit path forward. Either way, the desk's
	/// RequestBoarding takes over afterwards.
	/// </summary>
	IEnumerator BoardAircraft() 
	{ 
		SetCurrentBoardingDesk(); 
 
		if(((BoardingDeskController)currentInteractionItem).HasJetway()) 
		{ 
			tempTransformPosition = ((BoardingDeskController)currentInteractionItem).ConnectedStand.BoardingPoint; 
			yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false)); 
		} 
		else 
		{ 
			yield return StartCoroutine (MoveThroughDirectPath(((BoardingDeskController)currentInteractionItem).GetPassengerTransitPath(), Enums.PathDirection.Forward)); 
			tempTransformPosition = ((BoardingDeskController)currentInteractionItem).ConnectedStand.BoardingPoint; 
			yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false)); 
		} 
 
		((BoardingDeskController)currentInteractionItem).RequestBoarding(this); 
	} 
	 
	/// <summary>
	/// Reverse of boarding. Without a jetway on the flight's stand, the transit path is walked
	/// backward; the passenger then moves to an available passenger point at the desk. hasDeboarded
	/// lets the arrival tree move on.
	/// </summary>
	IEnumerator DeboardAircraft() 
	{ 
		SetCurrentBoardingDesk(); 
 
		if(!PassengerModel.CurrentFlight.Stand.hasJetway) 
		{ 
			yield return StartCoroutine (MoveThroughDirectPath(((BoardingDeskController)currentInteractionItem).GetPassengerTransitPath(), Enums.PathDirection.Backward)); 
		} 
		 
		tempTransformPosition = ((BoardingDeskController)currentInteractionItem).GetAvailableInteractionPoint(Enums.PersonType.Passenger, false); 
		yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false)); 
		 
		PassengerModel.hasDeboarded = true; 
	} 
				 
	IEnumerator PassCustoms() 
	{ 
		PassengerModel.hasPassedCustoms = true; 
		Think("I have passed customs."); 
		yield return null; 
	} 
 
	/// <summary>
	/// Walks to a random position in the claim area restored from the saved room ID.
	/// </summary>
	IEnumerator MoveToBaggageClaimArea() 
	{ 
		SetCurrentRoom(); 
		Think("Going to baggage claim area."); 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentRoom.GetRandomWalkableRoomPosition(), Vector3.zero, false)); 
		Think("I'm at the baggage claim area."); 
	} 
 
	/// <summary>
	/// Retries until both a conveyor belt and a path node toward it (attemptedTargetNode) exist. An
	/// unreachable belt is dropped and searched for again. With no belt at all, a 5% ChanceOccured
	/// roll makes the passenger wander before the one-second wait. Finally the passenger paths to
	/// that node, facing the belt.
	/// </summary>
	IEnumerator MoveToConveyorBelt() 
	{ 
		SetCurrentRoom(); 
		SetCurrentInteractionItem(); 
		PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.ConveyorBelts; 
		while(currentInteractionItem == null || attemptedTargetNode == null) 
		{ 
			Think("Waiting for a free spot by the conveyor belt."); 
			GetInteractionItem(PassengerModel.currentInteractionItemGroupDependency, Enums.DistanceType.Nearest, currentRoom); 
			if(currentInteractionItem != null) 
			{ 
				yield return StartCoroutine(AttemptPlotToTarget(currentInteractionItem.transform.position)); 
 
				if(attemptedTargetNode == null) 
				{ 
					currentInteractionItem = null; 
				} 
			} 
			else 
			{ 
				if(Utils.ChanceOccured(0.05f)) 
				{ 
					yield return StartCoroutine(Wander()); 
				} 
				yield return oneSecondWait; 
			} 
		} 
 
		Think("Going to a conveyor belt."); 
		yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, attemptedTargetNode.worldPosition, Utils.GetAngleFromPositions(transform.position, currentInteractionItem.transform.position))); 
	} 
 
	/// <summary>
	/// Polls on veryShortWait. A bag not yet handled by its owner is picked up once it has reached
	/// the claim area and lies within 2 units; bags that no longer exist count as accounted for.
	/// After maxActivityWaitingTimeMinutes (set to 30 here), the passenger frees the belt spot and
	/// walks to each bag that has arrived and stopped moving. If some are still not in hand, the
	/// baggage is written off and the activity is cancelled.
	/// </summary>
	IEnumerator WaitForBaggageToAppear() 
	{ 
		SetCurrentRoom(); 
		SetCurrentInteractionItem(); 
		SetCurrentInteractionItemPoint(); 
		Think("I'm waiting for my baggage."); 
		PassengerModel.maxActivityWaitingTimeMinutes = 30; 
		PassengerModel.timeStartedWaitingForActivity = TimeController.Instance.GetCurrentContinuousTime(); 
		while(true) 
		{ 
			allBagsAccountedFor = true; 
			for (int i = 0; i < PassengerModel.ownedAssetsReferenceList.Count; i++) 
			{ 
				tempBag = AirportController.Instance.GetAssetByReferenceID(PassengerModel.ownedAssetsReferenceList[i]) as BagController; 
				if(tempBag != null && !tempBag.BagModel.isBeingHandledByOwner) 
				{ 
					allBagsAccountedFor = false; 
					if(tempBag.BagModel.hasArrivedToCargoClaimArea && (Vector2.Distance(transform.position,tempBag.transform.position) <= 2f)) 
					{ 
						StartCarryAsset(tempBag); 
					}								 
				} 
			} 
 
			if(allBagsAccountedFor) 
				break; 
			 
			tempTimeSpan = TimeController.Instance.GetCurrentContinuousTime() - PassengerModel.timeStartedWaitingForActivity; 
			if(tempTimeSpan.TotalMinutes >= personModel.maxActivityWaitingTimeMinutes) 
			{ 
				currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID()); 
				for (int i = 0; i < PassengerModel.ownedAssetsReferenceList.Count; i++) 
				{ 
					tempBag = AirportController.Instance.GetAssetByReferenceID(PassengerModel.ownedAssetsReferenceList[i]) as BagController; 
					if(tempBag != null && !tempBag.BagModel.isBeingHandledByOwner && tempBag.BagModel.hasArrivedToCargoClaimArea && !tempBag.BagModel.isMoving) 
					{ 
						yield return StartCoroutine(AttemptPlotToTarget(tempBag.transform.position)); 
						if(attemptedTargetNode != null) 
						{ 
							yield return StartCoroutine( GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempBag.transform.position, Utils.GetAngleFromPositions(transform.position, tempBag.transform.position))); 
							if(Vector2.Distance(transform.position,tempBag.transform.position) <= 2f) 
							{ 
								StartCarryAsset(tempBag); 
							} 
						} 
					} 
				} 
 
				// Recount after fetching bags. When every bag is now in hand, the outer loop goes
				// on and its next pass finds all bags accounted for and exits normally.
				allBagsAccountedFor = true; 
				for (int i = 0; i < PassengerModel.ownedAssetsReferenceList.Count; i++) 
				{ 
					tempBag = AirportController.Instance.GetAssetByReferenceID(PassengerModel.ownedAssetsReferenceList[i]) as BagController; 
					if(tempBag != null && !tempBag.BagModel.isBeingHandledByOwner) 
					{ 
						allBagsAccountedFor = false; 
					} 
				} 
 
				if(!allBagsAccountedFor) 
				{ 
					Think("I can't find all of my bags."); 
					PassengerModel.hasBaggageToClaim = false; 
					RemoveUnclaimedPassengerBaggage(); 
					CancelCurrentActivity("Bags Not Found"); 
					yield break; 
				} 
			} 
			 
			yield return veryShortWait; 
		} 
		 
		Think("I have found all my bags."); 
		// Success: the belt spot is freed and the claim cleared, so the arrival tree moves on to
		// leaving.
		currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID()); 
		PassengerModel.hasBaggageToClaim = false; 
	} 
	#endregion

	#region Misc 
	 
	/// <summary>
	/// Fallback when nothing better applies. If ChanceOccured(p) succeeds with probability p, Rest
	/// comes up 25% of the time when it is not on cooldown, StandStill 0.75 × 0.99 = 74.25% and
	/// Wander 0.75%. With Rest on cooldown, the split is 99% StandStill and 1% Wander.
	/// </summary>
	Enums.PassengerActivity GetRandomWaitActivity() 
	{ 
		if (Utils.ChanceOccured(0.25f) && ActivityNotRecentlyFailed(Enums.PassengerActivity.Rest) ) 
		{ 
			return Enums.PassengerActivity.Rest; 
		} 
		else 
		{ 
			if(Utils.ChanceOccured(0.99f)) 
				return Enums.PassengerActivity.StandStill; 
			else 
				return Enums.PassengerActivity.Wander; 
		} 
	} 
 
	#endregion 
 
	#region Queuing 
 
	/// <summary>
	/// Takes the first entry of the nearest-items result for the passenger's zone. The as cast
	/// gives null for an item that is not a desk, and then no ID is saved.
	/// </summary>
	void GetInformationDesk() 
	{ 
		currentInteractionItem = Singleton<BuildingController>.Instance.GetNearestItems(Enums.ItemType.InformationDesk, this.transform.position, PassengerModel.currentGenericZoneType, Enums.SpecificZoneType.None)[0] as DeskController; 
		if(currentInteractionItem != null) 
		{ 
			PassengerModel.currentInteractionItemReferenceID = currentInteractionItem.GetReferenceID(); 
		} 
	} 
 
	/// <summary>
	/// A random check-in desk of the flight. Saving its ID lets later steps, and a reloaded game,
	/// restore the same desk.
	/// </summary>
	void GetCheckInDesk() 
	{ 
		currentInteractionItem = PassengerModel.CurrentFlight.GetRandomCheckInDesk(); 
		if(currentInteractionItem != null) 
		{ 
			PassengerModel.currentInteractionItemReferenceID = currentInteractionItem.GetReferenceID(); 
		} 
	} 
 
	/// <summary>
	/// Picks the least occupied counter in the current room for food and shop rooms. Any other room
	/// type leaves currentInteractionItem unchanged, and its ID is saved if it is not null.
	/// </summary>
	void GetCounter(Enums.RoomType roomType) 
	{ 
		SetCurrentRoom(); 
		switch(roomType) 
		{ 
			case Enums.RoomType.FoodRoom: 
				currentInteractionItem = (DeskController)currentRoom.GetLeastOccupiedRoomItem(Enums.ItemType.CafeCounter); 
				break; 
			case Enums.RoomType.ShopRoom: 
				currentInteractionItem = (DeskController)currentRoom.GetLeastOccupiedRoomItem(Enums.ItemType.ShopCounter); 
				break; 
		} 
		 
		if(currentInteractionItem != null) 
		{ 
			PassengerModel.currentInteractionItemReferenceID = currentInteractionItem.GetReferenceID(); 
		} 
	} 
 
	void GetBoardingDesk() 
	{ 
		currentInteractionItem = PassengerModel.CurrentFlight.BoardingDesk; 
		if(currentInteractionItem != null) 
		{ 
			PassengerModel.currentInteractionItemReferenceID = currentInteractionItem.GetReferenceID(); 
		} 
	} 
 
	/// <summary>
	/// The claim area comes from the flight. Its ID is saved so that SetCurrentRoom can restore it
	/// in later steps.
	/// </summary>
	void GetBaggageClaimArea() 
	{ 
		currentRoom = PassengerModel.CurrentFlight.CargoClaimArea; 
		if(currentRoom != null) 
		{ 
			PassengerModel.currentRoomReferenceID = currentRoom.GetReferenceID(); 
		} 
	} 
 
	void GetCustomsBooth() 
	{ 
		 
	} 
 
	/// <summary>
	/// Restores the desk from the saved reference ID and also makes it the queueing object that the
	/// queue steps use.
	/// </summary>
	void SetCurrentCheckInDesk() 
	{ 
		currentInteractionItem = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableItem>(personModel.currentInteractionItemReferenceID) as InteractionItemModel; 
		currentQueueingObject = currentInteractionItem; 
	} 
 
	/// <summary>
	/// Unlike check-in, the boarding desk is always read from the flight rather than from a saved
	/// ID.
	/// </summary>
	void SetCurrentBoardingDesk() 
	{ 
		currentInteractionItem = PassengerModel.CurrentFlight.BoardingDesk; 
		currentQueueingObject = currentInteractionItem; 
	} 
	#endregion 
 
	#region Setters 
	/// <summary>
	/// When RandomRangeI(0f, 10f) returns more than 5, a colorable outfit is tinted with a random
	/// shirt color on torso and arms, and that color is kept in the appearance. Otherwise one
	/// random index picks a non-colorable torso sprite, its arm color and its photo clothing from
	/// separate arrays, so those arrays must match in order and be at least as long as the sprite
	/// array. In both cases one random pants color goes on all leg parts.
	/// </summary>
	void SetPassengerGrahpicSprites() 
	{ 
		SetPersonGraphicSprites(); 
		torso.color = PassengerModel.personApperance.personClothingColor; 
		if(Utils.RandomRangeI(0f,10f) > 5) 
		{ 
			PassengerModel.personApperance.personClothingColor = DataPlaceholderPerson.Instance.personShirtColors[Utils.RandomRangeI(0, (DataPlaceholderPerson.Instance.personShirtColors.Length -1))]; 
			torso.sprite =  DataPlaceholderPerson.Instance.personTopDownClothesColorable[Utils.RandomRangeI(0, (DataPlaceholderPerson.Instance.personTopDownClothesColorable.Length -1))]; 
			torso.color = PassengerModel.personApperance.personClothingColor; 
			photoCloths =  DataPlaceholderPerson.Instance.personPhotoClothesColorable[Utils.RandomRangeI(0, (DataPlaceholderPerson.Instance.personPhotoClothesColorable.Length -1))]; 
			rightUpperArm.color = PassengerModel.personApperance.personClothingColor; 
			rightUnderArm.color = PassengerModel.personApperance.personClothingColor; 
			leftUpperArm.color = PassengerModel.personApperance.personClothingColor; 
			leftUnderArm.color = PassengerModel.personApperance.personClothingColor; 
			PassengerModel.personApperance.hasColorableClothing = true; 
		} 
		else 
		{ 
			int index = Utils.RandomRangeI(0, (DataPlaceholderPerson.Instance.personTopDownClothesNonColorable.Length -1)); 
			Color color = DataPlaceholderPerson.Instance.personColorsForNonColorable[index]; 
			torso.sprite = DataPlaceholderPerson.Instance.personTopDownClothesNonColorable[index]; 
			torso.color = Color.white; 
			photoCloths = DataPlaceholderPerson.Instance.personPhotoClothesNonColorableMale[index]; 
			rightUpperArm.color = color; 
			rightUnderArm.color = color; 
			leftUpperArm.color = color; 
			leftUnderArm.color = color; 
			PassengerModel.personApperance.hasColorableClothing = false; 
		} 
		 
		Color colorPants = DataPlaceholderPerson.Instance.personPantsColors[Utils.RandomRangeI(0, (DataPlaceholderPerson.Instance.personPantsColors.Length -1))]; 
		leftUpperLeg.color = colorPants; 
		rightUpperLeg.color = colorPants; 
		leftLowerLeg.color = colorPants; 
		rightLowerLeg.color = colorPants; 
	} 
 
	#endregion 
 
	#region Resetting 
 
	/// <summary>
	/// Only records the reason and raises the flag. ProcessActionList does the teardown at its next
	/// step boundary, and the reason appears in the passenger's thought. This method is also bound
	/// as the base class's cancellationAction.
	/// </summary>
	void CancelCurrentActivity(string breakActionListReason) 
	{ 
		this.breakActionListReason = breakActionListReason; 
		shouldBreakActionListCoroutine = true;  
	} 
 
	bool ShouldBreakActionListCoroutine() 
	{ 
		return shouldBreakActionListCoroutine; 
	} 
	 
	/// <summary>
	/// Releases the queue place, item occupancy and movement, and removes the passenger from the
	/// transit structure's queue. It then clears every cached object and saved reference ID, so the
	/// next dependency check searches from scratch. The secure-zone exit is cleared only after
	/// LeaveSecureZone. A failure reports a problem keyed to the flight or to the passenger.
	/// </summary>
	void ResetPassengerActivity(Enums.PassengerActivity passengerActivity, bool activitySuccessful) 
	{ 
		AttemptResetQueueingInteraction();
		AttemptResetInteractionItemOccupancy();
		ResetMovementVariables(); 
 
		if(currentTransitStructure != null) 
			currentTransitStructure.RemovePersonFromQueueingList(GetPersonReferenceID());		 
 
		PassengerModel.currentTransitStructureReferenceID = string.Empty; 
		currentTransitStructure = null; 
 
		PassengerModel.currentRoomReferenceID = string.Empty; 
		currentRoom = null; 
 
		PassengerModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.None; 
		PassengerModel.currentInteractionItemReferenceID = string.Empty; 
		currentInteractionItem = null; 
 
		PassengerModel.currentInteractionPointIndex = -1; 
		currentInteractionPoint = null; 
 
		if(passengerActivity == Enums.PassengerActivity.LeaveSecureZone) 
		{ 
			PassengerModel.currentSecureZoneExitReferenceID = string.Empty; 
			currentSecureZoneExit = null; 
		} 
         
		// The queueing object is cleared after the queue interaction has been reset above.
		currentQueueingObject = null;  
 
		// On success, each need-based activity sets its need to 100 whatever the loop reached. The
		// problem keys used on failure match those AttemptResolvePassengerProblem clears when the
		// activity starts again.
		switch (passengerActivity) 
		{ 
		case Enums.PassengerActivity.CheckIn: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotCheckIn, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.PassSecurity: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotPassSecurity, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.UseBathroom: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotRelievSelf, GetPersonReferenceID());	 
			else 
				PassengerModel.Bladder = 100; 
			break; 
		case Enums.PassengerActivity.Eat: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotEat,  GetPersonReferenceID()); 
			else 
				PassengerModel.Hunger = 100; 
			break; 
		case Enums.PassengerActivity.Rest: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotRest, GetPersonReferenceID()); 
			else 
				PassengerModel.Energy = 100; 
			break; 
		case Enums.PassengerActivity.HaveFun: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotHaveFun, GetPersonReferenceID()); 
			else 
				PassengerModel.Fun = 100; 
			break; 
		case Enums.PassengerActivity.GoToGate: 
			if(!activitySuccessful) 
			{ 
				ReportPersonProblem(Enums.PersonProblem.CanNotMove, GetPersonReferenceID());	 
				ResetPassengerGatePrecense(); 
			} 
			break; 
		case Enums.PassengerActivity.BoardAircraft: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotBoard, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.DeboardAircraft: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotMove, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.LeaveSecureZone: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotLeaveSecurity, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.ClaimBaggage: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotClaimBaggage, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.PassCustoms: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotPassCustoms, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.LeaveAirport: 
			if(!activitySuccessful) 
				ReportPersonProblem(Enums.PersonProblem.CanNotLeaveAirport, PassengerModel.CurrentFlight.referenceID); 
			break; 
		} 
	} 
 
	void ResetPassengerGatePrecense() 
	{ 
		PassengerModel.isAtGateArea = false; 
	} 
	#endregion 
 
	#region Queueing 
	/// <summary>
	/// Sends the passenger back to the start of a static queue. Queue steps already in the lists
	/// are removed from both the description list and the slots. MoveToQueueEntryPoint, EnterQueue
	/// and MoveThroughStaticQueue are then put at the front of both, using new slots with fresh
	/// enumerators. hasBeenResetForQueue makes ProcessActionList jump back to slot 0 on its next
	/// pass.
	/// </summary>
	void RestartStaticQueueing() 
	{ 
		AttemptResetQueueingInteraction(); 
 
		// remove actions if they have already been inserted 
		PassengerModel.currentActionDescriptionList.Remove(Enums.PassengerAction.MoveThroughStaticQueue); 
		// List.Remove drops only the first match of each kind.
		PassengerModel.currentActionDescriptionList.Remove(Enums.PassengerAction.EnterQueue); 
		PassengerModel.currentActionDescriptionList.Remove(Enums.PassengerAction.MoveToQueueEntryPoint); 
		 
		// Matching slots are collected first and removed afterwards, so actionList is not changed
		// while it is walked.
		List<PassengerActionOrder> tempList = new List<PassengerActionOrder>(); 
		for (int i = 0; i < actionList.Count; i++) {				 
			if(actionList[i].passengerAction == Enums.PassengerAction.MoveThroughStaticQueue || 
				actionList[i].passengerAction == Enums.PassengerAction.EnterQueue || 
				actionList[i].passengerAction == Enums.PassengerAction.MoveToQueueEntryPoint) 
			{ 
				tempList.Add(actionList[i]); 
			}	 
		} 
		for (int i = 0; i < tempList.Count; i++) { 
			actionList.Remove(tempList[i]); 
		} 
		// add queueing actions before current action 
		PassengerModel.currentActionDescriptionList.Insert(0, Enums.PassengerAction.MoveThroughStaticQueue); 
		// Each step is inserted at index 0 in reverse order, so the final front order is
		// MoveToQueueEntryPoint, EnterQueue, MoveThroughStaticQueue in both lists.
		PassengerActionOrder moveThroughtStaticQueue = new PassengerActionOrder(); 
		moveThroughtStaticQueue.passengerAction = Enums.PassengerAction.MoveThroughStaticQueue; 
		moveThroughtStaticQueue.coroutineAction = MoveThroughStaticQueue(); 
		actionList.Insert(0, moveThroughtStaticQueue); 
 
		PassengerModel.currentActionDescriptionList.Insert(0, Enums.PassengerAction.EnterQueue); 
		PassengerActionOrder enterQueue = new PassengerActionOrder(); 
		enterQueue.passengerAction = Enums.PassengerAction.EnterQueue; 
		enterQueue.coroutineAction = EnterQueue(); 
		actionList.Insert(0, enterQueue); 
 
		PassengerModel.currentActionDescriptionList.Insert(0, Enums.PassengerAction.MoveToQueueEntryPoint); 
		PassengerActionOrder moveToQueue = new PassengerActionOrder(); 
		moveToQueue.passengerAction = Enums.PassengerAction.MoveToQueueEntryPoint; 
		moveToQueue.coroutineAction = MoveToQueueEntryPoint(); 
		actionList.Insert(0, moveToQueue); 
 
		// -1 means no queue point is held.
		PassengerModel.currentQueuePointIndex = -1; 
		PassengerModel.isMovingThroughStaticQueue = false;// added so they dont have to wait until next queue point is reached 
 
		hasBeenResetForQueue = true; 
	} 
	#endregion 
 
	#region Baggage 
	/// <summary>
	/// First pass: every owned bag that its owner is not handling is reset, removed from the
	/// airport's asset list and returned to the object pool. Second pass: every ID the passenger is
	/// not carrying is dropped from the owned list.
	/// </summary>
	void RemoveUnclaimedPassengerBaggage() 
	{ 
		for (int i = 0; i < PassengerModel.ownedAssetsReferenceList.Count; i++) 
		{ 
			tempBag = AirportController.Instance.GetAssetByReferenceID(PassengerModel.ownedAssetsReferenceList[i]) as BagController; 
			if(tempBag != null && !tempBag.BagModel.isBeingHandledByOwner) 
			{ 
				tempBag.ResetTransportableAssetActivity(false);	 
				AirportController.Instance.RemoveFromAssetList(tempBag); 
				ObjectPoolController.Instance.RestoreObjectToPool(tempBag.gameObject); 
			} 
		} 
		 
		//make sure all bags are removed 
		List<string> ownedAssetsCopy = new List<string>(PassengerModel.ownedAssetsReferenceList); 
		for (int i = 0; i < ownedAssetsCopy.Count; i++) 
		{ 
			if(!personModel.carriedAssetsReferenceList.Contains(ownedAssetsCopy[i])) 
			{ 
				PassengerModel.ownedAssetsReferenceList.Remove(ownedAssetsCopy[i]); 
			}			 
		} 
	} 
	#endregion 
 
	#region Incidents 
	/// <summary>
	/// Clears any earlier problem report for the activity that is about to start. The keys are the
	/// same ones ResetPassengerActivity reports on failure.
	/// </summary>
	void AttemptResolvePassengerProblem(Enums.PassengerActivity passengerActivity) 
	{ 
		switch (passengerActivity) 
		{ 
		case Enums.PassengerActivity.CheckIn: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotCheckIn, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.PassSecurity: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotPassSecurity, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.UseBathroom: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotRelievSelf, GetPersonReferenceID()); 
			break; 
		case Enums.PassengerActivity.Eat: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotEat,  GetPersonReferenceID()); 
			break; 
		case Enums.PassengerActivity.Rest: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotRest, GetPersonReferenceID()); 
			break; 
		case Enums.PassengerActivity.HaveFun: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotHaveFun, GetPersonReferenceID()); 
			break; 
		case Enums.PassengerActivity.GoToGate: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotMove, GetPersonReferenceID()); 
			break; 
		case Enums.PassengerActivity.BoardAircraft: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotBoard, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.DeboardAircraft: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotMove, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.LeaveSecureZone: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotLeaveSecurity, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.ClaimBaggage: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotClaimBaggage, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.PassCustoms: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotPassCustoms, PassengerModel.CurrentFlight.referenceID); 
			break; 
		case Enums.PassengerActivity.LeaveAirport: 
			ResolvePersonProblem(Enums.PersonProblem.CanNotLeaveAirport, PassengerModel.CurrentFlight.referenceID); 
			break; 
		} 
	} 
 
	/// <summary>
	/// AnalyzeRecentlyFailedActivities later ages this record through GetTimeOfActivityOccurance
	/// and removes it once its cooldown has passed.
	/// </summary>
	void AddActivityAsRecentlyFailed(Enums.PassengerActivity failedActivity) 
	{ 
		PassengerModel.recentlyFailedActivities.Add(new PassengerActivityRecord(failedActivity)); 
	} 
 
	/// <summary>
	/// Linear scan of the cooldown list. It reads tempPassengerModel, which the dispatcher sets at
	/// the start of each tick.
	/// </summary>
	bool ActivityNotRecentlyFailed(Enums.PassengerActivity passengerActivity) 
	{ 
		for(int i = 0; i < tempPassengerModel.recentlyFailedActivities.Count; i++) 
		{ 
			if(tempPassengerModel.recentlyFailedActivities[i].passengerActivity == passengerActivity) 
				return false; 
		} 
		return true; 
	} 
 
	/// <summary>
	/// Expires failure records whose cooldown has passed: 5 minutes for CheckIn, PassSecurity and
	/// ClaimBaggage, 0 for BoardAircraft (so it expires on the next analysis), 30 for every other
	/// activity. Example: Eat failed 20 minutes ago, and 20 &lt; 30, so Eat stays blocked; CheckIn
	/// failed 6 minutes ago, and 6 ≥ 5, so its record is removed.
	/// </summary>
	void AnalyzeRecentlyFailedActivities() 
	{ 
		tempPassengerActivityRecordList.Clear(); 
		for(int i = 0; i < tempPassengerModel.recentlyFailedActivities.Count; i++) 
		{ 
			if(tempPassengerModel.recentlyFailedActivities[i].passengerActivity == Enums.PassengerActivity.CheckIn  || 
				tempPassengerModel.recentlyFailedActivities[i].passengerActivity == Enums.PassengerActivity.PassSecurity  || 
				tempPassengerModel.recentlyFailedActivities[i].passengerActivity == Enums.PassengerActivity.ClaimBaggage ) 
			{ 
						activtyFailureCooldownTimeMinutes = 5; 
			} 
			else if(tempPassengerModel.recentlyFailedActivities[i].passengerActivity == Enums.PassengerActivity.BoardAircraft) 
			{ 
				activtyFailureCooldownTimeMinutes = 0; 
			} 
			else 
			{ 
				activtyFailureCooldownTimeMinutes = 30; 
			} 
		 
			tempPassengerActivityRecordTimeSpan = TimeController.Instance.GetCurrentContinuousTime() - tempPassengerModel.recentlyFailedActivities[i].GetTimeOfActivityOccurance(); 
			if(tempPassengerActivityRecordTimeSpan.TotalMinutes >= activtyFailureCooldownTimeMinutes) 
			{ 
				tempPassengerActivityRecordList.Add(tempPassengerModel.recentlyFailedActivities[i]); 
			} 
		} 
 
		// Removal happens only after the scan, so the model's list is not changed while it is
		// walked.
		for (int i = 0; i < tempPassengerActivityRecordList.Count; i++) 
		{ 
			tempPassengerModel.recentlyFailedActivities.Remove(tempPassengerActivityRecordList[i]); 
		} 
	} 
	#endregion 
 
	/// <summary>
	/// Writes the queue steps into the shared tempQueueActions buffer. Static queues get
	/// MoveToQueueEntryPoint, EnterQueue and MoveThroughStaticQueue; dynamic queues get only
	/// MoveThroughDynamicQueue. Every item type except a security station adds
	/// WaitForDeskInteractionPoint and InteractWithDesk, and only types other than check-in and
	/// boarding desks add LeaveQueue. Example: CafeCounter gives four steps, SecurityStation three.
	/// </summary>
	List<Enums.PassengerAction> GenerateQueueActionList(Enums.QueueType queueType, Enums.ItemType itemType) 
	{ 
		tempQueueActions.Clear(); 
		if(queueType == Enums.QueueType.Static) 
		{ 
			tempQueueActions.Add(Enums.PassengerAction.MoveToQueueEntryPoint); 
			tempQueueActions.Add(Enums.PassengerAction.EnterQueue); 
			tempQueueActions.Add(Enums.PassengerAction.MoveThroughStaticQueue); 
		} 
		else 
		{ 
			tempQueueActions.Add(Enums.PassengerAction.MoveThroughDynamicQueue); 
		} 
 
		if(itemType != Enums.ItemType.SecurityStation) 
		{ 
			tempQueueActions.Add(Enums.PassengerAction.WaitForDeskInteractionPoint); 
			tempQueueActions.Add(Enums.PassengerAction.InteractWithDesk); 
			if(itemType != Enums.ItemType.CheckInDesk && itemType != Enums.ItemType.BoardingDesk) 
				tempQueueActions.Add(Enums.PassengerAction.LeaveQueue); 
		} 
 
		return tempQueueActions; 
	} 
 
	void UpdateReferenceVariables() 
	{ 
		 
	} 
 
	#region Generation 
	/// <summary>
	/// Draws a bag count from a 13-entry table holding one 0, four 1s, six 2s and two 3s. One bag
	/// is carry-on, two adds a checked bag, and three adds a second checked bag. Arriving
	/// passengers who own a checked bag get a baggage claim when the flight has requested cargo
	/// unloading.
	/// </summary>
	void GenerateBaggage() 
	{ 
		List<Enums.DeliveryContainerType> bagsToGenerate = new List<Enums.DeliveryContainerType>(); 
		int[] potentials = {0, 1,1,1,1, 2,2,2,2,2,2, 3,3}; 
		int randomNbrOfBags = potentials[Utils.RandomRangeI(0, potentials.Length -1)]; 
 
		if(randomNbrOfBags == 1) 
		{ 
			bagsToGenerate.Add(Enums.DeliveryContainerType.CarryOnBaggage); 
		} 
		else if(randomNbrOfBags == 2) 
		{ 
			bagsToGenerate.Add(Enums.DeliveryContainerType.CarryOnBaggage); 
			bagsToGenerate.Add(Enums.DeliveryContainerType.CheckedInBaggage); 
		} 
		else if(randomNbrOfBags == 3) 
		{ 
			bagsToGenerate.Add(Enums.DeliveryContainerType.CarryOnBaggage); 
			bagsToGenerate.Add(Enums.DeliveryContainerType.CheckedInBaggage); 
			bagsToGenerate.Add(Enums.DeliveryContainerType.CheckedInBaggage); 
		} 
 
		if(PassengerModel.travelDirection == Enums.TravelDirection.Arrival && randomNbrOfBags > 1 && PassengerModel.CurrentFlight.cargoUnloadingRequested) 
		{ 
			PassengerModel.hasBaggageToClaim = true; 
		} 
 
		GenerateBag(bagsToGenerate); 
	} 
 
	/// <summary>
	/// Creates each requested bag from the object pool. A failed pool fetch, or a missing
	/// BagController or model, returns at once, so the remaining bags are not made. Each bag's
	/// model type is drawn from the values of the carry-on or check-in enum, then the bag is
	/// registered with the airport, added to the owned list and claimed.
	/// </summary>
	void GenerateBag(List<Enums.DeliveryContainerType> bagsToGenerate) 
	{ 
		List<Enums.BagModelType> bagTypesToPick = new List<Enums.BagModelType>(); 
 
		for (int i = 0; i < bagsToGenerate.Count; i++) 
		{ 
			GameObject nextGO = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bag, true); 
			if(nextGO == null) 
				return; 
			BagController bag = nextGO.GetComponent<BagController>(); 
			if(bag == null) 
				return; 
			bag.Initialize(); 
			if( bag.BagModel ==null) 
				return; 
			 
			bag.BagModel.destinationObjectReferenceID = PassengerModel.flightReferenceID; 
			bag.BagModel.travelDirection = PassengerModel.travelDirection; 
			bag.BagModel.containerType = bagsToGenerate[i]; 
			 
			if(bag.BagModel.containerType == Enums.DeliveryContainerType.CarryOnBaggage) 
				bagTypesToPick = Enum.GetValues(typeof(Enums.CarryOnBagModel)).Cast<Enums.BagModelType>().ToList(); 
			else if(bag.BagModel.containerType == Enums.DeliveryContainerType.CheckedInBaggage) 
				bagTypesToPick = Enum.GetValues(typeof(Enums.CheckInBagModel)).Cast<Enums.BagModelType>().ToList(); 
 
			int handOccupied = 0; 
			// Bags already owned shape the choice. A back-carried bag removes Backpack, and once
			// two hand-carried bags are counted, Briefcase and both roll bags are removed.
			for (int j = 0; j < PassengerModel.ownedAssetsReferenceList.Count; j++) 
			{ 
				tempBag = AirportController.Instance.GetAssetByReferenceID(PassengerModel.ownedAssetsReferenceList[j]) as BagController; 
				if(tempBag.BagModel.carryType == Enums.AssetCarryType.Back) 
				{ 
					 
					bagTypesToPick.Remove(Enums.BagModelType.Backpack); 
				} 
				else if(tempBag.BagModel.carryType == Enums.AssetCarryType.LeftHand || 
					tempBag.BagModel.carryType == Enums.AssetCarryType.RightHand || 
					tempBag.BagModel.carryType == Enums.AssetCarryType.AnyHand) 
				{ 
					handOccupied++; 
					if(handOccupied >= 2) 
					{ 
						bagTypesToPick.Remove(Enums.BagModelType.Briefcase); 
						bagTypesToPick.Remove(Enums.BagModelType.SmallRollBag); 
						bagTypesToPick.Remove(Enums.BagModelType.BigRollBag); 
					} 
				} 
			} 
 
			bag.SetBagValues(bagTypesToPick[Utils.RandomRangeI(0, bagTypesToPick.Count -1)]); 
			AirportController.Instance.AddAssetToList(bag);  
			PassengerModel.ownedAssetsReferenceList.Add(bag.GetAssetReferenceID()); 
			bag.ClaimAsset(GetPersonReferenceID()); 
			// Carry-on bags are carried in the usual way. Departing checked bags are carried
			// through the overload with both extra flags false until DropBags hands them over.
			if(bag.BagModel.containerType == Enums.DeliveryContainerType.CarryOnBaggage) 
			{ 
				StartCarryAsset(bag); 
			} 
			else if(bag.BagModel.travelDirection == Enums.TravelDirection.Departure) 
			{ 
				StartCarryAsset(bag, false, false); 
			} 
			else if(bag.BagModel.travelDirection == Enums.TravelDirection.Arrival) 
			{ 
				if(!PassengerModel.CurrentFlight.cargoUnloadingRequested) 
				{ 
					StartCarryAsset(bag); 
				} 
				else 
				{ 
					// For arrivals with cargo unloading, the checked bag is marked checked in,
					// placed at the aircraft's cargo door and added to the flight as arrival
					// baggage, which WaitForBaggageToAppear later collects.
					bag.BagModel.hasBeenCheckedIn = true; 
					bag.transform.position = PassengerModel.CurrentFlight.Aircraft.GetDoorPoint(Enums.VehicleDoorType.CargoDoors).position; 
					PassengerModel.CurrentFlight.AddBagToFlight(bag.GetAssetReferenceID(), Enums.TravelDirection.Arrival); 
				} 
			} 
		} 
	} 
	#endregion 
 
	void PerformSaveIntegrityValidationActions() 
	{ 
 
	} 
 
	/// <summary>
	/// Copies saved passenger state onto the model after the base person fields.
	/// recentlyFailedActivities and currentActionDescriptionList are assigned by reference, so the
	/// model shares those lists with the serializable object. currentActivity and the description
	/// list are what ActivityDispatcher resumes once loading completes.
	/// </summary>
	public void SetPassengerModelFromSerializer(PassengerModelSerializable pms) 
	{ 
		SetPersonModelFromSerializer(pms);	 
		PassengerModel.currentActivity = pms.currentActivity; 
		PassengerModel.recentlyFailedActivities = pms.recentlyFailedActivities; 
		PassengerModel.currentActionDescriptionList = pms.currentActionDescriptionList; 
		PassengerModel.currentPassengerTicket = pms.currentPassengerTicket; 
		PassengerModel.passengerTickets = pms.passengerTickets; 
		PassengerModel.flightReferenceID = pms.flightReferenceID; 
        PassengerModel.passportNbr = pms.passportNbr; 
		PassengerModel.travelDirection = pms.travelDirection; 
		PassengerModel.isAllowedToCheckIn = pms.isAllowedToCheckIn; 
		PassengerModel.isCheckingIn = pms.isCheckingIn; 
		PassengerModel.isCheckedIn = pms.isCheckedIn; 
		PassengerModel.isPassingSecurity = pms.isPassingSecurity; 
		PassengerModel.canGoToGateArea = pms.canGoToGateArea; 
		PassengerModel.shouldGoToGateArea = pms.shouldGoToGateArea; 
		PassengerModel.isAllowedToBoard = pms.isAllowedToBoard; 
		PassengerModel.hasBoarded = pms.hasBoarded; 
		PassengerModel.isOnAircraft = pms.isOnAircraft; 
		PassengerModel.hasBaggageToClaim = pms.hasBaggageToClaim; 
		PassengerModel.hasPassedCustoms = pms.hasPassedCustoms; 
		PassengerModel.isAtEntrance = pms.isAtEntrance; 
		PassengerModel.isAtGateArea = pms.isAtGateArea; 
		PassengerModel.isBoarding = pms.isBoarding; 
		PassengerModel.isUnhappyWithEmployees = pms.isUnhappyWithEmployees; 
		PassengerModel.isUnhappyWithWaitTime = pms.isUnhappyWithWaitTime; 
		PerformSaveIntegrityValidationActions(); 

	} 
} 
