/*
 * Saves live vehicles and trailers to a VehicleData.json file and restores them from it. Saving
 * walks the traffic controller's vehicle dictionary and filters out null entries, entries without
 * a model, and vehicles not flagged for serialization. It stores each remaining vehicle's typed
 * model in the list for its controller type, then adds every non-null trailer. Loading clears the
 * vehicle list, reads the file, and rebuilds each vehicle type. Each vehicle runs Initialize, then
 * restore, then registration, then Launch. Trailers are restored and registered first, then all
 * are reattached, and only then are they launched.
 */
using UnityEngine;

namespace Serializers
{
    /// <summary>
    /// Has no instance state; every member it uses is static, and the entry points set the shared
    /// flag and path before each pass.
    /// </summary>
    public class VehicleSerializer
    {
        private static bool debugPrints;
        private static string savePath;
        public VehicleSerializer()
        {

        }

        public static void StartVehicleSerializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;

            SerializeVehicles();
        }
        public static void StartVehicleDeserializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;

            DeserializeVehicles();
        }

        private static void SerializeVehicles()
        {
            VehicleWrapper vehicleWrapper = new VehicleWrapper();
            foreach(System.Collections.Generic.KeyValuePair<string, VehicleController> kp in Singleton<TrafficController>.Instance.GetVehicleList())
            {
                // The null checks run before shouldSerialize is read, so a vehicle without a
                // VehicleModel is skipped rather than dereferenced.
                if (kp.Value == null || kp.Value.GetModel<VehicleModel>() == null) continue;

                if (!kp.Value.GetModel<VehicleModel>().shouldSerialize) continue;
                // This is called before the type check, so a vehicle of none of the five types
                // below still has it called but is not saved.
                kp.Value.SetVehicleForSerialization();

                // A controller fitting none of these five types is dropped from the save.
                if (kp.Value is BusController)
                {
                    vehicleWrapper.busses.Add(kp.Value.GetModel<BusModel>());
                } else if(kp.Value is DeliveryTruckController)
                {
                    vehicleWrapper.deliveryTrucks.Add(kp.Value.GetModel<DeliveryTruckModel>());
                } else if(kp.Value is PersonCarController)
                {
                    vehicleWrapper.personCars.Add(kp.Value.GetModel<PersonCarModel>());
                } else if(kp.Value is FuelTruckController)
                {
                    vehicleWrapper.fuelTrucks.Add(kp.Value.GetModel<FuelTruckModel>());
                }else if(kp.Value is ServiceTruckController)
                {
                    vehicleWrapper.serviceTrucks.Add(kp.Value.GetModel<ServiceTruckModel>());
                }
            }

            foreach(System.Collections.Generic.KeyValuePair<string, TrailerController> kp in Singleton<TrafficController>.Instance.GetTrailerList())
            {
                // Trailers are filtered only on null; there is no shouldSerialize check for them.
                if (kp.Value == null) continue;

                kp.Value.SetTrailerForSerialization();
                vehicleWrapper.trailers.Add(kp.Value.GetModel<TrailerModel>());
            }


            // The wrapper's six lists are written as one JSON object.
            string jsonData = JsonUtility.ToJson(vehicleWrapper);
            Utils.WriteFileAsJson(jsonData, Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/VehicleData.json"); //save json file

            if (debugPrints) Debug.Log(vehicleWrapper.TotalObjectsCount + " vehicles were serialized");
        }

        private static void DeserializeVehicles()
        {
            // Only the vehicle list is cleared here; the trailer list is not cleared before
            // restored trailers are added to it.
            Singleton<TrafficController>.Instance.ClearVehicleList();

            VehicleWrapper vehicleWrapper = VehicleWrapper.CreateFromJSON(Utils.ReadFileToJson(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/VehicleData.json")); //open json file

            BusController busController = null;
            DeliveryTruckController deliveryTruckController = null;
            PersonCarController personCarController = null;
            FuelTruckController fuelTruckController = null;
            ServiceTruckController serviceTruckController = null;
            TrailerController trailerController = null;
            GameObject vehicle = null;

            for(int i = 0;i < vehicleWrapper.busses.Count; i++)
            {
                // Buses, delivery trucks and person cars come from the object pool; fuel trucks
                // and service trucks are instantiated from prefabs below.
                vehicle = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bus, false);
                busController = vehicle.GetComponent<BusController>();
                // Initialize runs before the saved state is restored, and the vehicle is
                // registered with the traffic controller before Launch.
                busController.Initialize();
                busController.RestoreVehicleFromSerialization(vehicleWrapper.busses[i]);
                Singleton<TrafficController>.Instance.AddVehicleToList(busController);
                busController.Launch();
            }

            for(int i = 0; i < vehicleWrapper.deliveryTrucks.Count; i++)
            {
                vehicle = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.DeliveryTruck, false);
                deliveryTruckController = vehicle.GetComponent<DeliveryTruckController>();
                deliveryTruckController.Initialize();
                deliveryTruckController.RestoreVehicleFromSerialization(vehicleWrapper.deliveryTrucks[i]);
                Singleton<TrafficController>.Instance.AddVehicleToList(deliveryTruckController);
                deliveryTruckController.Launch();
            }

            for(int i = 0; i < vehicleWrapper.personCars.Count; i++)
            {
                vehicle = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.PersonCar, false);
                personCarController = vehicle.GetComponent<PersonCarController>();
                personCarController.Initialize();
                personCarController.RestoreVehicleFromSerialization(vehicleWrapper.personCars[i]);
                Singleton<TrafficController>.Instance.AddVehicleToList(personCarController);
                personCarController.Launch();
            }

            for(int i = 0; i < vehicleWrapper.fuelTrucks.Count; i++)
            {
                // Created from the traffic controller's fuelTruckPrefab and parented under the
                // "vehicle" folder.
                vehicle = GameObject.Instantiate(Singleton<TrafficController>.Instance.fuelTruckPrefab, FolderController.Instance.GetFolder("vehicle"));
                fuelTruckController = vehicle.GetComponent<FuelTruckController>();
                fuelTruckController.Initialize();
                fuelTruckController.RestoreVehicleFromSerialization(vehicleWrapper.fuelTrucks[i]);
                Singleton<TrafficController>.Instance.AddVehicleToList(fuelTruckController);
                fuelTruckController.Launch();
            }

            for(int i = 0;i < vehicleWrapper.serviceTrucks.Count; i++)
            {
                vehicle = GameObject.Instantiate(Singleton<TrafficController>.Instance.serviceTruckPrefab, FolderController.Instance.GetFolder("vehicle"));
                serviceTruckController = vehicle.GetComponent<ServiceTruckController>();
                serviceTruckController.Initialize();
                serviceTruckController.RestoreVehicleFromSerialization(vehicleWrapper.serviceTrucks[i]);
                Singleton<TrafficController>.Instance.AddVehicleToList(serviceTruckController);
                serviceTruckController.Launch();
            }
            // Collects this load's trailers so that reattaching and launching can run as separate
            // passes over all of them.
            System.Collections.Generic.List<TrailerController> newTrailers = new System.Collections.Generic.List<TrailerController>();
            for(int i = 0; i < vehicleWrapper.trailers.Count; i++)
            {
                // Every trailer is taken from the BaggageCart pool, whatever the saved model
                // holds.
                vehicle = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.BaggageCart, false);
                trailerController = vehicle.GetComponent<TrailerController>();
                trailerController.Initialize();
                trailerController.RestoreTrailerFromSerialization(vehicleWrapper.trailers[i]);
                Singleton<TrafficController>.Instance.AddTrailerToList(trailerController);
                newTrailers.Add(trailerController);
            }
            // Reattaching runs only after every vehicle and every trailer from the file has been
            // created.
            for(int i = 0;i < newTrailers.Count; i++)
            {
                newTrailers[i].ReattachTrailer();
            }
            //Launches after having all trailers spawned in, to avoid lasting 1 FixedUpdate cycle on a non "attached" state
            for(int i = 0;i < newTrailers.Count; i++)
            {
                newTrailers[i].Launch();
            }

            if (debugPrints)
                Debug.Log(vehicleWrapper.TotalObjectsCount + " vehicles were deseraliazed");
        }
    }
}

/// <summary>
/// Gives VehicleData.json its shape: one model list per vehicle type, plus trailers.
/// </summary>
[System.Serializable]
public class VehicleWrapper
{
    public System.Collections.Generic.List<BusModel> busses;
    public System.Collections.Generic.List<DeliveryTruckModel> deliveryTrucks;
    public System.Collections.Generic.List<PersonCarModel> personCars;
    public System.Collections.Generic.List<FuelTruckModel> fuelTrucks;
    public System.Collections.Generic.List<ServiceTruckModel> serviceTrucks;
    public System.Collections.Generic.List<TrailerModel> trailers;

    private int totalObjectsCount;
    public VehicleWrapper()
    {
        busses = new System.Collections.Generic.List<BusModel>();
        deliveryTrucks = new System.Collections.Generic.List<DeliveryTruckModel>();
        personCars = new System.Collections.Generic.List<PersonCarModel>();
        fuelTrucks = new System.Collections.Generic.List<FuelTruckModel>();
        serviceTrucks = new System.Collections.Generic.List<ServiceTruckModel>();
        trailers = new System.Collections.Generic.List<TrailerModel>();
    }

    public int TotalObjectsCount
    {
        // Sums all six lists; for example, 2 buses, 1 fuel truck and 3 trailers give 6.
        get { return busses.Count + deliveryTrucks.Count  + personCars.Count + fuelTrucks.Count + serviceTrucks.Count + trailers.Count; }
    }

    public static VehicleWrapper CreateFromJSON(string jsonString)
    {
        return UnityEngine.JsonUtility.FromJson<VehicleWrapper>(jsonString);
    }
}
