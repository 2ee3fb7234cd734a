/*
 * A service truck that chooses its next activity in AnalyzeState, which Launch hands to the base
 * class coroutine ActivityDispatcher. It also provides coroutine steps for a cargo bay job: drive
 * to the bay, wait while it is occupied, park, wait for the transfer, then exit; plus a step that
 * waits at the aircraft stand. The steps share the job task, job object and flight fields held by
 * the base class, and most of them refresh the task and object first. ResetServiceTruck is
 * registered as resetAction and settles the job task and trailer once an activity ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServiceTruckController : ServiceVehicleController
{
    ServiceTruckModel tempModel;
    bool tempResult;

    public override void Initialize()
    {
        if (model == null)
        {
            // The model must be a ServiceTruckModel before the GetModel<ServiceTruckModel> call
            // below, or that call logs an error and returns null.
            model = new ServiceTruckModel();
        }

        resetAction = ResetServiceTruck;

        // Truck values are set on the model before base.Initialize runs.
        GetModel<ServiceTruckModel>().Initialize();
        base.Initialize();
    }

    public override void Launch()
    {
        base.Launch();

        StartCoroutine(ActivityDispatcher(AnalyzeState));
    }

    public override void Reset()
    {
        StopCoroutine("ActivityDispatcher");

        GetModel<ServiceTruckModel>().ResetServiceTruckModel();
        base.Reset();
    }

    /// <summary>
    /// Checks run in priority order: dismissed, then away from the airport, then a job task, then
    /// the depot, then roaming. A preferred activity that failed recently falls back to Roam or
    /// Idle. For example, a truck at the airport with no job demand that is at the depot goes Idle.
    /// </summary>
    public void AnalyzeState()
    {
        tempModel = GetModel<ServiceTruckModel>();

        if (tempModel.isDismissed)
        {
            if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.LeaveAirport))
            {
                tempModel.currentActivity = Enums.ServiceVehicleActivity.LeaveAirport;
            }
            else
            {
                tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
            }
        }
        else if (!tempModel.isAtAirport)
        {
            if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.GoToAirport))
            {
                tempModel.currentActivity = Enums.ServiceVehicleActivity.GoToAirport;
            }
            else
            {
                tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
            }
        }
        else if (JobTaskDemandExists() && ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.PerformJobTask))
        {
            tempModel.currentActivity = Enums.ServiceVehicleActivity.PerformJobTask;
        }
        else if (!IsAtVehicleDepot() && ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.GoToVehicleDepot))
        {
            tempModel.currentActivity = Enums.ServiceVehicleActivity.GoToVehicleDepot;
        }
        else if (IsAtVehicleDepot())
        {
            tempModel.currentActivity = Enums.ServiceVehicleActivity.Idle;
        }
        else if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.Roam))
        {
            tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
        }
        else
        {
            tempModel.currentActivity = Enums.ServiceVehicleActivity.Idle;
        }
    }

    public IEnumerator MoveToCargoBay()
    {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        // Drives by path to the bay's entry or exit point for the task's direction; this step ends
        // when GoToPosition completes.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, currentJobTaskObject.GetComponent<IVehicleAccessible>().GetObjectEntryExitPoint(currentJobTask.flightJobTaskDirection).position));
    }

    public IEnumerator WaitForCargoBayOccupancy()
    {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        yield return null;
    }

    public IEnumerator ParkAtCargoBay()
    {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        // Polls every frame while the bay reports that it is occupied, then claims the bay before
        // driving the entry path.
        while ((currentJobTaskObject as CargoBayController).IsOccupiedByVehicle(this, false))
        {
            yield return null;
        }

        (currentJobTaskObject as CargoBayController).Occupy(this);
        yield return StartCoroutine(MoveThroughDirectPath(currentJobTaskObject.GetComponent<IVehicleAccessible>().GetEntryPath(GetModel<ServiceVehicleModel>().vehicleType, currentJobTask.flightJobTaskDirection), Enums.PathDirection.Forward));
        // Nodes are released once the entry path is finished, then the truck parks and registers
        // with the bay.
        ReleaseAllNodes();
        Park();
        currentJobTaskObject.GetComponent<IVehicleAccessible>().ParkVehicle(this);
    }

    public IEnumerator WaitForCargoBayTransitCompletion()
    {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();
        currentJobTaskObject.GetComponent<IVehicleAccessible>().ParkVehicle(this);

        if (currentJobTask.flightJobTaskDirection == Enums.TravelDirection.Departure)
        {
            // Departure polls once a second until the bay finishes loading, then until the hauled
            // count reaches the departure baggage count. For example, 12 bags with 10 hauled keeps
            // it waiting.
            while (true)
            {
                if ((CurrentFlight as CommercialFlightModel).cargoLoadingFromCargoBayCompleted)
                {
                    while (GetNbrOfHauledAssets() < (CurrentFlight as CommercialFlightModel).DepartureBaggageReferenceList.Count)
                    {
                        yield return Utils.oneSecondWait;
                    }

                    break;
                }


                yield return Utils.oneSecondWait;
            }
        }
        else if (currentJobTask.flightJobTaskDirection == Enums.TravelDirection.Arrival)
        {
            while (!(CurrentFlight as CommercialFlightModel).cargoUnloadingToCargoBayCompleted)
            {
                yield return Utils.oneSecondWait;
            }
        }

        // A fixed five-second pause follows whichever wait ended.
        yield return Utils.fiveSecondWait;
    }

    public IEnumerator ExitCargoBay()
    {
        // The truck is unparked and released by the bay before the one-frame yield; the exit path
        // reuses the job fields set by earlier steps.
        Unpark();
        currentJobTaskObject.GetComponent<IVehicleAccessible>().UnparkVehicle(this);
        yield return null;
        yield return StartCoroutine(MoveThroughDirectPath(currentJobTaskObject.GetComponent<IVehicleAccessible>().GetExitPath(GetModel<ServiceVehicleModel>().vehicleType, currentJobTask.flightJobTaskDirection), Enums.PathDirection.Forward));

        AttemptAdvancedJobTaskProgression();
    }

    public IEnumerator WaitForStandTransitCompletion()
    {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        // Arrival waits for unloading from the aircraft and then for the trailers to hold the
        // whole arrival list. Departure stops when loading finishes or the trailers are empty.
        // Both also stop when the flight completes or CurrentFlight becomes null.
        switch (currentJobTask.flightJobTaskDirection)
        {
            case Enums.TravelDirection.Arrival:
                //Wait until all objects have been unloaded from the aircraft
                while (CurrentFlight != null)
                {
                    if ((CurrentFlight as CommercialFlightModel).cargoUnloadingFromAircraftCompleted)
                    {
                        while (GetNbrOfHauledAssets() < (CurrentFlight as CommercialFlightModel).ArrivalBaggageReferenceList.Count)
                        {
                            yield return Utils.oneSecondWait;
                        }

                        break;
                    }
                    else if ((CurrentFlight as CommercialFlightModel).isCompleted)
                    {
                        break;
                    }

                    yield return Utils.oneSecondWait;
                }

                break;

            case Enums.TravelDirection.Departure:
                //Wait until all objects have been loaded to the aircraft
                while (CurrentFlight != null)
                {
                    if ((CurrentFlight as CommercialFlightModel).cargoLoadingToAircraftCompleted)
                    {
                        break;
                    }
                    else if ((CurrentFlight as CommercialFlightModel).isCompleted)
                    {
                        break;
                    }
                    else if (GetNbrOfHauledAssets() <= 0)
                    {
                        break;
                    }

                    yield return Utils.oneSecondWait;
                }
 
                break;

            default:
                break;
        }

        yield return Utils.fiveSecondWait;
    }

    /// <summary>
    /// Acts only after a job task. On success the task is completed and cleared. On failure it is
    /// reset, and the trailer chain emptied, only when there is no flight or its turnaround is
    /// complete; otherwise the task stays assigned. A task that cannot be found is cleared.
    /// </summary>
    private void ResetServiceTruck(bool activitySuccessful)
    {
        bool resetJobTask = false;

        if (ServiceVehicleModel.currentActivity == Enums.ServiceVehicleActivity.PerformJobTask)
        {
            SetCurrentJobTask();

            if (currentJobTask != null)
            {
                //Clear trailer of all assets
                if (!activitySuccessful)
                {
                    if (CurrentFlight == null || CurrentFlight.TurnaroundComplete)
                    {
                        SetCurrentAttachedTrailer();

                        if (currentAttachedTrailer != null)
                        {
                            currentAttachedTrailer.ClearTrailer();
                        }

                        resetJobTask = true;
                    }

                    if (resetJobTask)
                    {
                        Singleton<JobTaskController>.Instance.ResetJobTask(currentJobTask);
                    }
                }
                else
                {
                    Singleton<JobTaskController>.Instance.CompleteJobTask(currentJobTask, true);
                    resetJobTask = true;
                }
            }
            else
            {
                resetJobTask = true;
            }

            if (resetJobTask)
            {
                ServiceVehicleModel.currentJobTaskReferenceID = string.Empty;
                currentJobTask = null;
                currentJobTaskObject = null;
            }
        }
    }
}
