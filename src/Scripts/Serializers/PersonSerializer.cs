/*
 * Saves passengers and employees to PersonData.json and respawns them from the object pool when a
 * save is loaded. The Start methods store the debug flag and save path in shared static fields.
 * Saving reads AirportController's person list, skips entries without a model or with
 * shouldSerialize false, and converts each PassengerModel or EmployeeModel into its serializable
 * form. Loading takes pooled objects, initializes their controllers, applies the saved data,
 * registers each one with AirportController and launches those saved as being at the airport.
 */
using static Enums;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Serializers
{
    public class PersonSerializer
    {

        /// <summary>
        /// Shared by both passes and overwritten by each Start call; it only gates the closing
        /// Debug.Log.
        /// </summary>
        private static bool debugPrints;
        private static string savePath;



        public PersonSerializer()
        {

        }



        //// to trigger PersonController Serialize
        public static void StartPersonSerializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            // Values().ToList copies the person dictionary's values into a new list before the
            // pass walks it.
            SerializePersons(Singleton<AirportController>.Instance.GetPersonList().Values.ToList<PersonController>());
        }

        //// to trigger PersonController Deserialize
        public static void StartPersonDeserializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            DeserializePersons();
        }



        /// <summary>
        /// Serialize all Person models
        /// </summary>
        private static void SerializePersons(List<PersonController> personList)
        {
            PersonDataWrapper personDataObject = new PersonDataWrapper();

            for (int i = 0; i < personList.Count; i++)
            {
                // An entry is skipped when either the controller or its PersonModel is null.
                if (personList[i] == null || personList[i].GetModel<PersonModel>() == null)
                {
                    continue;
                }

                if (personList[i].GetModel<PersonModel>().shouldSerialize == false)
                {
                    continue;
                }

                PersonModel model = personList[i].GetModel<PersonModel>(); 
                // This writes to the live model, so the flag stays true in the running game after
                // a save even though the person was not loaded from one.
                if (model.spawnedFromSerializer == false)
                {
                    model.spawnedFromSerializer = true;
                }

                // Only passengers and employees are saved; any other PersonModel subtype is passed
                // over.
                if (model is PassengerModel)
                {
                    PassengerModelSerializable tempPassengerModelSerializable = new PassengerModelSerializable();
                    tempPassengerModelSerializable.SetPassengerModelForSerializer(model as PassengerModel);
                    personDataObject.passengers.Add(tempPassengerModelSerializable);
                }
                else if (model is EmployeeModel)
                {
                    EmployeeModelSerializable tempEmployeeModelSerializable = new EmployeeModelSerializable();
                    tempEmployeeModelSerializable.SetEmployeeModelForSerializer(model as EmployeeModel);
                    personDataObject.employees.Add(tempEmployeeModelSerializable);
                }
            }

            string json = JsonUtility.ToJson(personDataObject);
            Utils.WriteFileAsJson(json, Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/PersonData.json");
            if (debugPrints)
                Debug.Log(personDataObject.TotalObjectsCount + " Persons were serialized");
        }



        /// <summary>
        /// Deserialize all Person models
        /// </summary>
        private static void DeserializePersons()
        {
            PersonDataWrapper personDataObject = PersonDataWrapper.CreateFromJSON(Utils.ReadFileToJson(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/PersonData.json"));
              
            GameObject personObject = null;

            PassengerController tempPassenger;
            ContractorController tempContractController;
            EmployeeController tempEmployee;

            for (int i = 0; i < personDataObject.passengers.Count; i++)
            {
                personObject = ObjectPoolController.Instance.GetObject(ObjectPoolType.Passenger, false);
                tempPassenger = personObject.GetComponent<PassengerController>();
                // Initialize runs before the saved model is applied, and the person is registered
                // only after it holds the loaded data.
                tempPassenger.Initialize();
                tempPassenger.SetPassengerModelFromSerializer(personDataObject.passengers[i]);



                Singleton<AirportController>.Instance.AddPersonToList(tempPassenger);

                // Passengers not at the airport are registered but not launched.
                if (personDataObject.passengers[i].isAtAirport)
                {
                    tempPassenger.Launch();
                }
            }

            for (int i = 0; i < personDataObject.employees.Count; i++)
            {
                personObject = ObjectPoolController.Instance.GetObject(ObjectPoolType.Employee, false);
                tempEmployee = personObject.GetComponent<EmployeeController>();

                // Contractors come from the employee pool. Their EmployeeController is destroyed
                // and a ContractorController is added; Unity defers the destroy to the end of the
                // frame, so both components exist briefly.
                if (personDataObject.employees[i].employeeType == EmployeeType.Contractor)
                {
                    GameObject.Destroy(tempEmployee);

                    tempContractController = personObject.AddComponent<ContractorController>();

                    tempContractController.Initialize();
                    tempContractController.SetEmployeeModelFromSerializer(personDataObject.employees[i]);

                    Singleton<AirportController>.Instance.AddPersonToList(tempContractController);

                    if (personDataObject.employees[i].isAtAirport)
                    {
                        tempContractController.Launch();
                    }
                }
                else
                {
                    // A saved CEO is skipped when AirportController already has a CEO with a
                    // different reference ID; a CEO with the same ID is loaded as usual.
                    if (personDataObject.employees[i].employeeType == EmployeeType.CEO && Singleton<AirportController>.Instance.GetExecutiveByType(EmployeeType.CEO) != null && !Singleton<AirportController>.Instance.GetExecutiveByType(EmployeeType.CEO).GetPersonReferenceID().Equals(personDataObject.employees[i].referenceID))
                        continue;

                    tempEmployee.Initialize();
                    tempEmployee.SetEmployeeModelFromSerializer(personDataObject.employees[i]);

                    Singleton<AirportController>.Instance.AddPersonToList(tempEmployee);

                    if (personDataObject.employees[i].isAtAirport)
                    {
                        tempEmployee.Launch();
                    }
                }
            }


            if (debugPrints)
                Debug.Log(personDataObject.TotalObjectsCount + " Persons were deseraliazed");
        }


    }
}
