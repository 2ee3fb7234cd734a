/*
 * Describes the shape of general saved game data. It holds one object each for session, airport,
 * camera, economy, procurement, email, construction simulation, climate and world time. It also
 * holds lists of businesses, flights, orders, deliveries and current employee and vehicle job
 * tasks. CreateFromJSON fills the whole structure from a JSON string through JsonUtility.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameDataArrayWrapper
{
    public PlayerSessionProfileData playerSessionProfileData;
    public AirportData airportData;
    public CameraData cameraData;
    public EconomyData economyData;
    public ProcurementData procurementData;
    public EmailData emailData;
    public ConstructionSimulationData constructionSimulationData;
    public ClimateData climateData;
    public WorldTimeData worldTimeData;

    public List<ContractorModel> contractorBusinesses;
    public List<AviationFuelSupplierModel> aviationFuelSupplierBusinesses;
    public List<AirlineModel> airlineBusinesses;
    public List<FranchiseModel> franchiseBusinesses;

    public List<CommercialFlightModel> commercialFlights;
    public List<GeneralFlightModel> generalFlights;
    public List<TestFlightModel> testFlights;

    public List<Order> orders;

    public List<Delivery> deliveries;

    public JobTaskData jobTaskData;
    public List<JobTaskModelEmployee> currentJobTasksEmployee;
    public List<JobTaskModelVehicle> currentJobTasksVehicle;

    /// <summary>
    /// Creates the business, flight, order and job task lists empty; the single data objects are
    /// not created here.
    /// </summary>
    public GameDataArrayWrapper()
    {
        contractorBusinesses = new List<ContractorModel>();
        aviationFuelSupplierBusinesses = new List<AviationFuelSupplierModel>();
        airlineBusinesses = new List<AirlineModel>();
        franchiseBusinesses = new List<FranchiseModel>();

        commercialFlights = new List<CommercialFlightModel>();
        generalFlights = new List<GeneralFlightModel>();
        testFlights = new List<TestFlightModel>();

        orders = new List<Order>();

        currentJobTasksEmployee = new List<JobTaskModelEmployee> ();
        currentJobTasksVehicle = new List<JobTaskModelVehicle>();

    }

    /// <summary>
    /// Only public fields whose names match JSON keys are filled.
    /// </summary>
    public static GameDataArrayWrapper CreateFromJSON(string jsonString)
    {
        return UnityEngine.JsonUtility.FromJson<GameDataArrayWrapper>(jsonString);
    }

}
