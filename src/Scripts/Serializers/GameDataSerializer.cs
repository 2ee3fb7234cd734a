/*
 * Saves the game's non-spatial state (businesses, flights, job tasks, airport data and the data of
 * many other controllers) as one JSON file, GameData.json, and loads it back. Each public Start
 * method stores the debug flag and save path in static fields and then runs the matching private
 * pass at once. Saving walks the controller collections and sorts each entry by its runtime type
 * into a typed list on a GameDataArrayWrapper. It calls the models' pre-save hooks and writes the
 * whole wrapper with JsonUtility. Loading reads the same file, hands each section back to its
 * controller, re-adds businesses, job tasks and flights, and runs the models' post-load hooks.
 */
using static Enums;
using System.Collections.Generic;
using UnityEngine;

namespace Serializers
{
    public static class GameDataSerializer
    {

        /// <summary>
        /// Shared by both passes and overwritten by every Start call; it only decides whether a
        /// Debug.Log line is written at the end of a pass.
        /// </summary>
        private static bool debugPrints;
        /// <summary>
        /// Folder name placed between the user save search path and the file name, so saving and
        /// loading must be given the same value to hit the same file.
        /// </summary>
        private static string savePath;

        //// to trigger GameData Serialize
        public static void StartGameDataSerializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            // Serialization runs synchronously, so the file is fully written by the time this call
            // returns.
            SerializeGameData();
        }

        //// to trigger GameData Deserialize
        public static void StartGameDataDeserializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            DeserializeGameData();
        }




        /// <summary>
        /// Seialize GameData
        /// </summary>
        private static void SerializeGameData()
        {
            // JsonUtility serializes a field by its declared type, so the wrapper keeps one list
            // per concrete type instead of a single base-type list.
            GameDataArrayWrapper gameDataObject = new GameDataArrayWrapper();

            var businessDictionary = Singleton<BusinessController>.Instance.GetDictionaryOfAllBusinesses();
            foreach (KeyValuePair<string, BusinessModel> item in businessDictionary)
            {
                // Null dictionary values are skipped, so they never reach the file.
                if (item.Value == null)
                    continue;

                // The type checks run in this order and the first match wins; a business that
                // matches none of the four types is not saved at all.
                if (item.Value is ContractorModel)
                {
                    item.Value.SetDateTimeForSerializer();
                    gameDataObject.contractorBusinesses.Add(item.Value as ContractorModel);
                }
                else if (item.Value is AviationFuelSupplierModel)
                {
                    item.Value.SetDateTimeForSerializer();
                    gameDataObject.aviationFuelSupplierBusinesses.Add(item.Value as AviationFuelSupplierModel);
                }
                else if (item.Value is AirlineModel)
                {
                    // Airlines use their own SetAirlineModelForSerializer hook instead of
                    // SetDateTimeForSerializer, and the load pass mirrors this with
                    // SetAirlineModelFromSerializer.
                    AirlineModel tempAirlineModel = item.Value as AirlineModel;
                    tempAirlineModel.SetAirlineModelForSerializer();
                    gameDataObject.airlineBusinesses.Add(tempAirlineModel);
                }
                else if (item.Value is FranchiseModel)
                {
                    item.Value.SetDateTimeForSerializer();
                    gameDataObject.franchiseBusinesses.Add(item.Value as FranchiseModel);
                }
            }

            foreach (KeyValuePair<string, FlightModel> kvp in Singleton<AirTrafficController>.Instance.GetFlightList())
            {
                if (kvp.Value == null)
                    continue;

                // Unlike the business loop, the hook runs on every non-null flight before its type
                // is checked.
                kvp.Value.SetDateTimeForSerializer();
                if (kvp.Value is CommercialFlightModel)
                {                    
                    gameDataObject.commercialFlights.Add(kvp.Value as CommercialFlightModel);
                }
                else if(kvp.Value is GeneralFlightModel)
                {
                    gameDataObject.generalFlights.Add(kvp.Value as GeneralFlightModel);
                }
                else
                {
                    // Every flight that is neither a CommercialFlightModel nor a
                    // GeneralFlightModel is routed to the test flight list.
                    gameDataObject.testFlights.Add(kvp.Value as TestFlightModel);
                }
            }

            foreach (JobTaskModel item in Singleton<JobTaskController>.Instance.GetJobTaskList())
            {
                if (item == null)
                    continue;

                // JsonUtility does not serialize DateTime or TimeSpan, so these values are copied
                // into string fields on the live task before the wrapper is written.
                item.jobTaskTimeLengthString = Utils.GetStringFromTimeSpan(item.jobTaskTimeLength);
                item.startTimeString = Utils.GetStringFromDateTime(item.startTime);
                item.completionTimeString = Utils.GetStringFromDateTime(item.completionTime);
                // Tasks of any other subtype are converted but not added to either list, so they
                // are not saved.
                if (item is JobTaskModelEmployee)
                {
                    gameDataObject.currentJobTasksEmployee.Add(item as JobTaskModelEmployee);
                }
                else if (item is JobTaskModelVehicle)
                {
                    gameDataObject.currentJobTasksVehicle.Add(item as JobTaskModelVehicle);
                }
            }

            // The airport data prepares itself through its own hook and is then stored by
            // reference, so the wrapper sees the prepared state.
            Singleton<AirportController>.Instance.AirportData.SetAirportDataForSerialization();
            gameDataObject.airportData = Singleton<AirportController>.Instance.AirportData;
            // Every remaining section is taken straight from its controller, some through getters
            // and some by reading a public field; nothing is written until ToJson, so the order of
            // these assignments does not matter.
            gameDataObject.playerSessionProfileData = GameDataController.Instance.GetUpdatedPlayerSessionProfileData();
            gameDataObject.cameraData = Singleton<CameraController>.Instance.GetCameraData();
            gameDataObject.economyData = EconomyController.Instance.GetEconomyData();
            gameDataObject.procurementData = ProcurementController.Instance.procurementData;
            gameDataObject.jobTaskData = Singleton<JobTaskController>.Instance.GetJobTaskData();
            gameDataObject.emailData = EmailController.Instance.emailData;
            gameDataObject.climateData = WeatherController.Instance.climateData;
            gameDataObject.worldTimeData = Singleton<TimeController>.Instance.GetWorldTimeData();
            gameDataObject.constructionSimulationData = ConstructionController.Instance.constructionSimulationData;
            gameDataObject.orders = Singleton<AirportDeliveryController>.Instance.GetAllOrders();
            gameDataObject.deliveries = Singleton<AirportDeliveryController>.Instance.GetAllDeliveries();





            string json = JsonUtility.ToJson(gameDataObject);
            // The path is a plain concatenation: for example, a search path ending in a separator
            // plus savePath "Slot1" gives "<search path>Slot1/GameData.json". No separator is
            // added between the two parts.
            Utils.WriteFileAsJson(json, Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/GameData.json");
            if (debugPrints)
                Debug.Log("Game data was serialized");
        }



        /// <summary>
        /// Deseriazlize GameData
        /// </summary>
        private static void DeserializeGameData()
        {
            // Reads the exact path the serializer writes, so both the file name and the path
            // building must stay in step with SerializeGameData.
            GameDataArrayWrapper gameDataObject = GameDataArrayWrapper.CreateFromJSON(Utils.ReadFileToJson(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/GameData.json"));

            GameDataController.Instance.SetPlayerSessionProfileData(gameDataObject.playerSessionProfileData);
            Singleton<CameraController>.Instance.SetCameraData(gameDataObject.cameraData);
            // The loaded airport data is assigned to the controller first, so the post-load hook
            // on the next line runs on the controller's instance.
            Singleton<AirportController>.Instance.AirportData = gameDataObject.airportData;
            Singleton<AirportController>.Instance.AirportData.SetAirportDataFromSerialization();



            EconomyController.Instance.SetEconomyData(gameDataObject.economyData);
            ProcurementController.Instance.procurementData = gameDataObject.procurementData;
            EmailController.Instance.emailData = gameDataObject.emailData;
            WeatherController.Instance.climateData = gameDataObject.climateData;
            // Called right after climateData is replaced so the weather reload works from the
            // loaded data.
            WeatherController.Instance.ReloadSerializedWeather();
            ConstructionController.Instance.constructionSimulationData = gameDataObject.constructionSimulationData;



            // Job task data is set before the saved tasks are added back, one subtype list at a
            // time.
            Singleton<JobTaskController>.Instance.SetJobTaskData(gameDataObject.jobTaskData);
            Singleton<JobTaskController>.Instance.AddSerializedJobTasksToList<JobTaskModelEmployee>(gameDataObject.currentJobTasksEmployee);
            Singleton<JobTaskController>.Instance.AddSerializedJobTasksToList<JobTaskModelVehicle>(gameDataObject.currentJobTasksVehicle);


            // The business list is cleared before re-adding, so loading replaces the existing
            // businesses instead of merging with them.
            Singleton<BusinessController>.Instance.ClearBusinessList();
            for (int i = 0; i < gameDataObject.contractorBusinesses.Count; i++)
            {
                Singleton<BusinessController>.Instance.AddToBusinessList(gameDataObject.contractorBusinesses[i]);
                // The model is registered first and its dates are restored afterwards; both steps
                // act on the same object, so the controller ends up holding the restored values.
                gameDataObject.contractorBusinesses[i].SetDateTimeFromSerializer();

                // If several contractors have an accepted contract, each one overwrites
                // currentContractorRefID, so the last in the list wins.
                if (gameDataObject.contractorBusinesses[i].contract.isAccepted)
                {
                    Singleton<BusinessController>.Instance.currentContractorRefID = gameDataObject.contractorBusinesses[i].referenceID;
                }
            }

            for (int i = 0; i < gameDataObject.aviationFuelSupplierBusinesses.Count; i++)
            {
                Singleton<BusinessController>.Instance.AddToBusinessList(gameDataObject.aviationFuelSupplierBusinesses[i]);
                gameDataObject.aviationFuelSupplierBusinesses[i].SetDateTimeFromSerializer();

                if (gameDataObject.aviationFuelSupplierBusinesses[i].contract.isAccepted)
                {
                    Singleton<BusinessController>.Instance.currentAviationFuelSupplierRefID = gameDataObject.aviationFuelSupplierBusinesses[i].referenceID;
                }
            }

            // Airlines set no current reference ID, unlike contractors and fuel suppliers.
            for (int i = 0; i < gameDataObject.airlineBusinesses.Count; i++)
            {
                Singleton<BusinessController>.Instance.AddToBusinessList(gameDataObject.airlineBusinesses[i]);
                gameDataObject.airlineBusinesses[i].SetAirlineModelFromSerializer();
            }


            for (int i = 0; i < gameDataObject.franchiseBusinesses.Count; i++)
            {
                Singleton<BusinessController>.Instance.AddToBusinessList(gameDataObject.franchiseBusinesses[i]);
                gameDataObject.franchiseBusinesses[i].SetDateTimeFromSerializer();
            }



            // Orders and deliveries are handed over as whole collections, unlike flights, which
            // are added one at a time.
            Singleton<AirportDeliveryController>.Instance.SetAllOrders(gameDataObject.orders);
            Singleton<AirportDeliveryController>.Instance.SetAllDeliveries(gameDataObject.deliveries);

            // The flight list is not cleared here, so these flights are appended to whatever the
            // AirTrafficController already holds.
            foreach (var flight in gameDataObject.commercialFlights)
            {
                flight.SetDateTimeFromSerializer();
                Singleton<AirTrafficController>.Instance.AddToFlightList(flight);
            }

            foreach (var flight in gameDataObject.generalFlights)
            {
                // General flights marked completed are dropped on load, while commercial and test
                // flights are restored whatever their state.
                if (flight.isCompleted == false)
                {
                    flight.SetDateTimeFromSerializer();
                    Singleton<AirTrafficController>.Instance.AddToFlightList(flight);
                }
            }

            foreach (var flight in gameDataObject.testFlights)
            {
                flight.SetDateTimeFromSerializer();
                Singleton<AirTrafficController>.Instance.AddToFlightList(flight);
            }


            if (debugPrints)
                Debug.Log("Game data was deseraliazed");
        }

    }
}
