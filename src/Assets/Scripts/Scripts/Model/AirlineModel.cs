using System;
using System.Collections.Generic;
using System.Linq;

//Need a separate airline model class since its flightRouteTypes require a list type
[Serializable]
public class AirlineModel : BusinessModel
{
    public List<CommercialFlightModel> flightList;
    public string airlineFlightNbr; //Airline abbreviation basically - sample "KF" for KLM flights.
    public List<Enums.FlightRouteType> flightRouteTypes;
    public List<Enums.AircraftType> aircraftFleetModels;
    public bool correctStandExists;
    public int nbrOfFlights; //Number of flights the contract covers
    public TimeSpan checkInDuration = new TimeSpan(2,0,0); //Default check-in duration, the duration from which planes can be allocated to target airport

    public float paymentPerFlight;

    public AirlineModel(Enums.BusinessClass businessClass, Airline airline) : base(airline)
    {
        this.flightRouteTypes = new List<Enums.FlightRouteType>();
        this.businessType = Enums.BusinessType.Airline;
        this.businessClass = businessClass;
        this.airlineFlightNbr = airline.flightPrefix.ToUpper();
        contract.contractLength = new TimeSpan(Utils.RandomRangeI(2, 4), 0, 0, 0);
        contract.expiryDate = contract.offerDate.AddDays(contract.contractLength.Days);
        this.flightList = new List<CommercialFlightModel>();
        this.aircraftFleetModels = new List<Enums.AircraftType>();
        this.nbrOfFlights = (int)BusinessController.Instance.GetFlightsPerContract(businessClass);
        this.paymentPerFlight = (int)Utils.RoundToNearestGivenNumber(BusinessController.Instance.GetPaymentPerFlight(businessClass), 100);

        switch (businessClass)
        {
            case Enums.BusinessClass.Cheap:
                this.flightRouteTypes.Add(Enums.FlightRouteType.Domestic);
                break;

            case Enums.BusinessClass.Small:
                this.flightRouteTypes.Add(Enums.FlightRouteType.Domestic);
                this.flightRouteTypes.Add(Enums.FlightRouteType.International);
                break;

            case Enums.BusinessClass.Medium: //Medium has 3x times higher chances of having International flights as small
                this.flightRouteTypes.Add(Enums.FlightRouteType.Domestic);
                this.flightRouteTypes.Add(Enums.FlightRouteType.International);
                this.flightRouteTypes.Add(Enums.FlightRouteType.International);
                this.flightRouteTypes.Add(Enums.FlightRouteType.International);
                break;

            case Enums.BusinessClass.Large:
                break;

            case Enums.BusinessClass.Exclusive:
                break;
        }
        this.completionBonus = (this.paymentPerFlight * this.nbrOfFlights) / 2;
        this.GenerateAircraftFleet(airline);
        this.GenerateFlights();
    }

    private void GenerateAircraftFleet(Airline airline)
    {
        for (int i = 0; i < nbrOfFlights; i++)
        {
            var airlineClass = airline.GetAirlineClass(businessClass);
            for (int j = 0; j < airlineClass.fleet.Length; j++)
            {
                this.aircraftFleetModels.Add(airlineClass.fleet[j].aircraftType);
            }
        }
    }

    private void GenerateFlights()
    {
        CommercialFlightModel newFlight;
        Route departingRoute, arrivingRoute;

        for (int i = 0; i < nbrOfFlights; i++)
        {
            float aircraftRange = AirTrafficController.Instance.GetAircraftModel(aircraftFleetModels[i]).rangeKM;
            departingRoute = TravelController.Instance.GenerateRoute(aircraftRange, this.flightRouteTypes[Utils.RandomRangeI(0, this.flightRouteTypes.Count - 1)]);
            arrivingRoute = TravelController.Instance.GenerateDepartureRoute(aircraftRange, this.flightRouteTypes[Utils.RandomRangeI(0, this.flightRouteTypes.Count - 1)]);

            if (departingRoute != null) //If for some reason the Generator can't produce flights - should ideally not happen unless misconfig
            {
                newFlight = new CommercialFlightModel(this);
                newFlight.InitializeFlightDetails(aircraftFleetModels[i], departingRoute, arrivingRoute, 0);
                flightList.Add(newFlight);
                AirTrafficController.Instance.AddToFlightList(newFlight);
            }
       }
    }

    public override void CancelContract()
    {
        if (!HasActiveFlights())
        {
            //Cancels all remaining flights
            for(int i = 0; i < flightList.Count; i++)
            {
                flightList[i].CancelFlight();
            }

            base.CancelContract();
        }
    }

    #region  Commercial Business Logic
    //For checking if a contract can be canceled or not - if there are already active flights, the contract can't be canceled.

    public override bool CanCancelContract()
    {
        return !(this.HasActiveFlights());
    }

    public void CheckIfAllFlightsAreCompleted()
    {
        bool[] flightCompletionArray = new bool[this.flightList.Count];

        for (int i = 0; i < flightList.Count; i++)
        {
            if (this.flightList[i].isCompleted || this.flightList[i].isCanceled)
            {
                flightCompletionArray[i] = true;
            }
        }

        if (!flightCompletionArray.Contains(false))
        {
            this.CompleteContract();
        }
    }

    public bool HasActiveFlights()
    {
        foreach(var flight in this.flightList)
        {
            if(!flight.isCompleted && flight.isActivated)
            {
                return true;
            }
        }

        return false;
    }

    public int GetUnAllocatedFlights()
    {
        return (this.flightList.Where(flight => !flight.isAllocated).ToList().Count);
    }
    #endregion

    #region Serializer
    //Set all relevant serializable vars just before serializer is deployed - goes through all the underlying flight models
    public void SetAirlineModelForSerializer()
    {
        this.SetDateTimeForSerializer();
        
        for(int i = 0; i < this.flightList.Count; i++)
        {
            this.flightList[i].SetDateTimeForSerializer();
        }
    }
    //Set all relevant non-serialized vars from serialized vars (not possible to serialize some vars)
    public void SetAirlineModelFromSerializer()
    {

        this.SetDateTimeFromSerializer();

        for (int i = 0; i < this.flightList.Count; i++)
        {
            this.flightList[i].SetDateTimeFromSerializer();
            AirTrafficController.Instance.AddToFlightList(this.flightList[i]);
        }

        this.CheckIfAllFlightsAreCompleted();
    }
    #endregion
}
