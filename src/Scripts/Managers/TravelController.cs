using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Enums;

/// <summary>
/// Owns the continent, country, city and airport lists built from the loaded data. Lookups here
/// find nothing until GenerateTravelData has run.
/// </summary>
public class TravelController : MonoBehaviour {

    //  ------------- TRACK VARIABLES AND REFERENCES -------------

    public static TravelController Instance;

    // Temp list of Cities.
    private List<City> tempCityList;

    // Load the Airport Data object.
    private List<AirportDataObject> loadedAirportDataObjects = new List<AirportDataObject>();

    // Relevant Airport Data Objects
    private List<AirportDataObject> relevantAirportDataObjects = new List<AirportDataObject>();

    // Load Continent Data Objects.
    private List<ContinentDataObject> continentDataObjects = new List<ContinentDataObject>();

    // Load Country Data Objects.
    private List<CountryDataObject> countryDataObjects = new List<CountryDataObject>();

    // Continent list.
    private List<Continent> allContinents = new List<Continent>();

    // Country List.
    private List<Country> allCountries = new List<Country>();

    // City List.
    private List<City> allCities = new List<City>();

    // Airport List.
    private List<Airport> allAirports = new List<Airport>();

    // Called at Awake.
    public void Awake () {

        // Set Instance reference.
        Instance = this;
        tempCityList = new List<City>();

    }

    // Generate Travel Data
    public void GenerateTravelData () {

        // Load Data Objects.
        loadedAirportDataObjects = GameDataController.Instance.GetLoadedAirportDataObjects();
        continentDataObjects = GameDataController.Instance.GetLoadedContinentDataObjects();
        countryDataObjects = GameDataController.Instance.GetLoadedCountryDataObjects();

        // Load Relevant Airport Data Objects.
        LoadRelevantDataObjects();

        // Load all object.
        LoadallContinents();
        // The order matters: countries resolve their continent by code, cities their country, and
        // airports their city, each against lists filled by earlier steps. Cities and airports
        // come only from the filtered list. A code or name with no match yields a null reference
        // rather than an error.
        LoadallCountries();
        LoadallCities();
        LoadallAirports();

	}

    // Load Relevant Airport Data Objects.
    private void LoadRelevantDataObjects () {
        // Keeps only entries whose type is exactly "large_airport", that have a non-empty IATA
        // code, and whose name lacks "Air Base" (case-sensitive). The raw list is emptied
        // afterwards.
        for (int i = 0; i < loadedAirportDataObjects.Count; i++) {
            // Add to the airport data ojbect raleant list if these conditions are met.
            if (loadedAirportDataObjects[i].type.Equals("large_airport") 
                && !loadedAirportDataObjects[i].iata_code.Equals(string.Empty) 
                && !loadedAirportDataObjects[i].name.Contains("Air Base")) {

                    relevantAirportDataObjects.Add(loadedAirportDataObjects[i]);
            }

        }
        // Clear out loaded data objects
        loadedAirportDataObjects.Clear();
    }

    // Load every continent.
    private void LoadallContinents () {
        for (int i = 0; i < continentDataObjects.Count; i++) {
            // Add Continent.
            allContinents.Add(new Continent(continentDataObjects[i].continent, continentDataObjects[i].continentName));
        }
    }

    // Load Every Country.
    private void LoadallCountries () {
        for (int i = 0; i < countryDataObjects.Count; i++) {
            allCountries.Add(new Country(GetContinentByCode(countryDataObjects[i].continent), 
                countryDataObjects[i].countryCode, countryDataObjects[i].countryName));
        }
    }

    // Load all relevants cities.
    private void LoadallCities () {
        for (int i = 0; i < relevantAirportDataObjects.Count; i++) {
            // One City is made per relevant airport, so a municipality with several airports gets
            // several City entries.
            allCities.Add(new City(GetCountryByCode(relevantAirportDataObjects[i].iso_country), relevantAirportDataObjects[i].municipality,
                relevantAirportDataObjects[i].latitude_deg, relevantAirportDataObjects[i].longitude_deg));
        }
    }

    // Load all relevant Airpots.
    private void LoadallAirports () {
        for (int i = 0; i < relevantAirportDataObjects.Count; i++) {
            // GetCityByName returns the first City with that municipality name. Airport takes
            // longitude before latitude, the reverse of City's argument order.
            allAirports.Add(new Airport(GetCityByName(relevantAirportDataObjects[i].municipality), relevantAirportDataObjects[i].iata_code,
                relevantAirportDataObjects[i].name, relevantAirportDataObjects[i].type, relevantAirportDataObjects[i].longitude_deg,
                relevantAirportDataObjects[i].latitude_deg));
        }
    }

    // Generate Route.
    public Route GenerateRoute (float aircraftRange, FlightRouteType flightRouteType) {
        // The player airport.
        Airport playerAirport = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport;
        // Destination airport 
        Airport destAirport = null;

        // Shuffle list.
        List<Airport> shuffled = new List<Airport>(allAirports);
        // Shuffling makes the first match a random pick and leaves allAirports in load order.
        // Domestic needs the same country and a distance of 5% to 90% of range; international
        // needs a different country and 33% to 90%. With a 5000 km range that is 250–4500 km and
        // 1650–4500 km. With no match, the fallback picks from every airport and does not exclude
        // the player's own.
        Utils.ShuffleList(shuffled);

        // Loop through all airports.
        for (int i = 0; i < shuffled.Count; i++) {
            // The air port we are comparing.
            destAirport = shuffled[i];
            // If they are the same, continue.
            if (destAirport.airportIATACode.Equals(playerAirport.airportIATACode)) {
                // The comparison is by IATA code, so the player's airport is skipped even when it
                // is a different object.
                continue;
            }
            // Calculate the distance between this airport and the player airport.
            double distance = GetDistanceBetweenCoordinates(destAirport.latitude, destAirport.longitude, playerAirport.latitude, playerAirport.longitude, 'K');

            // If flight route type is domestic
            if (flightRouteType == FlightRouteType.Domestic && destAirport.city.country.countryCode.Equals(playerAirport.city.country.countryCode)) {
                // If the range is within the bounds of 5% and 90%.
                if (aircraftRange * 0.90f >= distance && distance >= aircraftRange * 0.05f) {
                    // return the route to that destination.
                    return new Route(destAirport, playerAirport);
                }
            }
            else if (flightRouteType == FlightRouteType.International) {
                // If the destination city country code doesnt equal the player city.
                if (!destAirport.city.country.countryCode.Equals(playerAirport.city.country.countryCode)) {
                    // If the range is within the bounds of 33% and 90%.
                    if (aircraftRange * 0.90f >= distance && distance >= aircraftRange * 0.33f) {
                        // return the route to that destination.
                        return new Route(destAirport, playerAirport);
                    }
                }
            }
        }        
        // Return a random city at this point, because there musnt be a city in range.
        return new Route(shuffled[Utils.RandomRangeI(0, shuffled.Count - 1)], playerAirport);
    }

    /// <summary>
    /// Generates a route as GenerateRoute does, then swaps its two airports through
    /// GetDepartureRoute; routeNbr carries over.
    /// </summary>
    public Route GenerateDepartureRoute (float aircraftRange, FlightRouteType flightRouteType) {
        // Generate a route.
        Route route = GenerateRoute(aircraftRange, flightRouteType);

        // Arrivals are from player.
        return GetDepartureRoute(route);
    }

    // Get Airport by its IATA Code.
    public Airport GetAirportByIATACode (string airportIATACode) {
        // Like the three lookups below, this is a linear scan with exact, case-sensitive string
        // equality. The first match wins and null means none.
        for (int i = 0; i < allAirports.Count; i++) {
            if (allAirports[i].airportIATACode == airportIATACode) {
                return allAirports[i];
            }
        }
        // Return null if not found.
        return null;
    }

    // Get a city by its name.
    public City GetCityByName (string cityName) {
        for (int i = 0; i < allCities.Count; i++) {
            if (allCities[i].cityName == cityName) {
                return allCities[i];
            }
        }
        // Return null if not found.
        return null;
    }

    // Get a country by its country code.
    public Country GetCountryByCode (string countryCode) {
        for (int i = 0; i < allCountries.Count; i++) {
            if (allCountries[i].countryCode == countryCode) {
                return allCountries[i];
            }
        }
        // Return null if not found.
        return null;
    }

    // Get a Continent by its continent code.
    public Continent GetContinentByCode (string continentCode) {
        for (int i = 0; i < allContinents.Count; i++) {
            if (allContinents[i].continentCode == continentCode) {
                return allContinents[i];
            }
        }
        // Return null if not found.
        return null;
    }

    // Get The Nearest City by the world coordinates.
    public City GetNearestCityByWorldCoordinates (double latitude, double longitude) {
        // Calculate the distance between a point in the world and the cities of the world.
        tempCityList.Clear();
        // Copies every city and sorts by distance, so each call costs a full sort. First throws
        // InvalidOperationException when there are no cities.
        tempCityList.AddRange(allCities);

        // Order cities by distance lowest to highest.
        var sortedcityList = tempCityList.OrderBy(
            (city) => {
                var cityLatitude = city.latitude;
                var cityLongitude = city.longitude;
                return GetDistanceBetweenCoordinates(cityLatitude, cityLongitude, latitude, longitude, 'K');
            }).ToList();
        
        // Return the closest city.
        return sortedcityList.First();

    }

    // Get a city within the airport range.
    public City GetRandomCityWithinAirportRange (Airport airport) {
        // Clear temp City List.
        tempCityList.Clear();

        // Add airport city.
        tempCityList.Add(airport.city);

        // Find a city within 60000 KM of the airport.
        for (int i = 0; i < allCities.Count; i++) {
            // Calculate Distance.
            double distance = GetDistanceBetweenCoordinates(allCities[i].latitude, allCities[i].longitude, airport.city.latitude, airport.city.longitude, 'K');

            // The formula's largest distance is 180 × 60 × 1.1515 × 1.609344 ≈ 20,014 km, so 60000
            // admits every city whose distance is a number. The airport's own city was added
            // above, so the list is never empty.
            if (distance < 60000.0) {
                tempCityList.Add(allCities[i]);
            }
        }

        // Return a random city within this range.
        return tempCityList[Utils.RandomRangeI(0, tempCityList.Count - 1)];
    }

    // Get a random city by country code.
    public City GetRandomCityByCountryCode (string countryCode) {
        tempCityList.Clear();

        for (int i = 0; i < allCities.Count; i++) {
            // Both codes are upper-cased, so the match ignores case.
            if (allCities[i].country.countryCode.ToUpper().Equals(countryCode.ToUpper())) {
                tempCityList.Add(allCities[i]);
            }
        }

        if(tempCityList.Count > 0) {
            return tempCityList[Utils.RandomRangeI(0, tempCityList.Count - 1)];
        }

        // Return player airport default if no city is found.
        return GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.city;
    }

    // Get a random airport by continent code.
    public Airport GetRandomAirportByContinentCode (string continentCode) {
        List<Airport> airportsOnContinent = new List<Airport>();

        for (int i = 0; i < allAirports.Count; i++) {
            // Exact, case-sensitive match, unlike GetRandomCityByCountryCode.
            if (allAirports[i].city.country.continent.continentCode.Equals(continentCode)) {
                airportsOnContinent.Add(allAirports[i]);
            }
        }

        return airportsOnContinent[Utils.RandomRangeI(0, airportsOnContinent.Count - 1)];
    }

    /// <summary>
    /// Spherical law of cosines: the central angle in degrees times 60 gives nautical miles, and
    /// times 1.1515 gives statute miles. 'K' converts to kilometres, 'N' back to nautical miles,
    /// and any other unit leaves miles. Example: 1° gives 69.09 mi, or about 111.19 km.
    /// </summary>
    private double GetDistanceBetweenCoordinates(double latitude1, double longitude1, double latitude2, double longitude2, char unit) {
        double dist;
        double theta = longitude1 - longitude2;
        double centralAngle = Math.Sin(ConvertDecimalDegreesToRadians(latitude1)) * Math.Sin(ConvertDecimalDegreesToRadians(latitude2))
            + Math.Cos(ConvertDecimalDegreesToRadians(latitude1))
            * Math.Cos(ConvertDecimalDegreesToRadians(latitude2))
            * Math.Cos(ConvertDecimalDegreesToRadians(theta));
        // For identical or near-identical points, rounding can push the cosine just above 1.
        // Math.Acos then returns NaN, which fails every distance comparison.
        centralAngle = Math.Acos(centralAngle);
        centralAngle = ConvertRadiansToDegrees(centralAngle);
        dist = centralAngle * 60 * 1.1515;
        switch (unit) {
            case 'K':
                dist *= 1.609344;
                break;
            case 'N':
                dist *= 0.8684;
                break;
        }
        return (dist);
    }

    // Get distance of route.
    public float GetRouteDistance (Route route) {
        return (float)GetDistanceBetweenCoordinates(route.fromAirport.latitude, route.fromAirport.longitude, route.toAirport.latitude, route.toAirport.longitude, 'K');
    }

    // Get Travel time of the route.
    public TimeSpan GetRouteTravelTime (AircraftType aircraftType, Route route) {
        // Distance of the route
        float distance = GetRouteDistance(route);
        // Speed
        float speed = AirTrafficController.Instance.GetAircraftModel(aircraftType).speedKMh;
        // Hours are km over km/h: 1200 km at 800 km/h gives 1.5 h, a TimeSpan of 1:30:00. A speed
        // of zero gives infinity, which TimeSpan.FromHours rejects with OverflowException.
        float timeOfTravel = distance / speed;

        return TimeSpan.FromHours((double)timeOfTravel);
    }

    // This function converts decimal degrees to radians
    private double ConvertDecimalDegreesToRadians(double deg) {
        return (deg * Math.PI / 180.0);
    }

    // This function converts radians to decimal degrees
    private double ConvertRadiansToDegrees(double rad) {
        return (rad / Math.PI * 180.0);
    }

    // Generate a Test route for debugging purpousses.
    private void GenerateTestRoute (AircraftType aircraftType) {
        // Get the range of the aircraft type.
        float range = AirTrafficController.Instance.GetAircraftModel(aircraftType).rangeKM;

        // Generate a domestic route.
        Route domesticRoute = GenerateRoute(range, FlightRouteType.Domestic);

        // Log Data.
        print(aircraftType + " will support a flight from " + domesticRoute.fromAirport.airportName + " (" +
            domesticRoute.fromAirport.airportIATACode + ") loacted in " + domesticRoute.fromAirport.city.cityName + ", " +
            domesticRoute.fromAirport.city.country.countryName + " to " + domesticRoute.toAirport.airportName + " (" +
            domesticRoute.toAirport.airportIATACode + ") loacted in " + domesticRoute.toAirport.city.cityName + ", " +
            domesticRoute.toAirport.city.country.countryName);
    }

    // Get the route for departure by converting to and from departure flights.
    public Route GetDepartureRoute (Route route) {
        // Return a route from the destination to the player.
        return new Route(route.toAirport, route.fromAirport)
            {
                routeNbr = route.routeNbr
            };
    }

}
