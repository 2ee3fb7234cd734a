/*
 * Holds serializable travel data: a Ticket points to a Route, a Route joins two Airports, and each
 * Airport, City and Country links upward by reference to the next larger place, ending at a
 * Continent. Ticket sequence numbers and route numbers are drawn at random on construction, so
 * building the same ticket or route twice gives different numbers. An Airport built without a city
 * asks the TravelController singleton for the nearest one, so that instance must exist before such
 * an airport is created. The three DataObject classes are flat records that name their continent
 * and country by string code instead of by reference.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// A struct, so assigning or passing a Ticket copies its fields, while the route itself stays
/// shared because Route is a class.
/// </summary>
[Serializable]
public struct Ticket
{
    // Ticket
    public Route route;
    public string flightNbr;
    public DateTime travelDate;
    public string seat;
    public int sequence;

    // Constructors
    public Ticket(Route route, string flightNbr, DateTime travelDate, string seat)
    {
        this.route = route;
        this.flightNbr = flightNbr;
        this.travelDate = travelDate;
        this.seat = seat;
        // Each constructed ticket gets a fresh random sequence from Utils.RandomRangeI with bounds
        // 1000 and 9999; nothing here checks it against other tickets.
        this.sequence = Utils.RandomRangeI(1000, 9999);
    }
}

[Serializable]
public class Route
{
    public Airport fromAirport;
    public Airport toAirport;
    public int routeNbr;

    // Constructors
    public Route(Airport fromAirport, Airport toAirport)
    {
        this.fromAirport = fromAirport;
        this.toAirport = toAirport;
        // Drawn with bounds 100 and 999 on each construction, so two routes between the same
        // airports are numbered independently and nothing here keeps the numbers unique.
        this.routeNbr = Utils.RandomRangeI(100, 999);
    }
}

[Serializable]
public class Airport
{
    public City city;
    public string airportIATACode;
    public string airportName;
    public string airportType;

    public double latitude;
    public double longitude;

    // Constructors
    public Airport(City city, string airportIATACode, string airportName, string airportType, 
        double longitude, double latitude)
    {
        // The constructor takes longitude before latitude, the reverse of City's order; a null
        // city is resolved from the coordinates through TravelController.Instance, which is given
        // latitude first.
        if (city != null)
        {
            this.city = city;
        }
        else
        {
            this.city = TravelController.Instance.GetNearestCityByWorldCoordinates(latitude, longitude);
        }

        this.airportIATACode = airportIATACode;
        this.airportType = airportType;
        this.airportName = airportName;

        this.longitude = longitude;
        this.latitude = latitude;
    }
}

[Serializable]
public class City
{
    public Country country;
    public string cityName;

    public double latitude;
    public double longitude;

    // Constructors
    public City(Country country, string cityName, double latitude, double longitude)
    {
        this.country = country;
        this.cityName = cityName;
        this.latitude = latitude;
        this.longitude = longitude;
    }
}

[Serializable]
public class Country
{
    public Continent continent;
    public string countryCode;
    public string countryName;

    // Constructors
    public Country(Continent continent, string countryCode, string countryName)
    {
        this.continent = continent;
        this.countryCode = countryCode;
        this.countryName = countryName;
    }
}

[Serializable]
public class Continent
{
    public string continentCode;
    public string continentName;

    public Continent(string continentCode, string continentName)
    {
        this.continentCode = continentCode;
        this.continentName = continentName;
    }
}

/// <summary>
/// A flat airport record with one field per constructor argument; continent, iso_country and
/// iso_region are plain strings, not links to the Continent or Country objects above.
/// </summary>
[Serializable]
public class AirportDataObject
{
    public int id;
    public string ident;
    public string type;
    public string name;
    public double latitude_deg;
    public double longitude_deg;
    public int elevation_ft;
    public string continent;
    public string iso_country;
    public string iso_region;
    public string municipality;
    public string scheduled_service;
    public string gps_code;
    public string iata_code;
    public string local_code;
    public string home_link;
    public string wikipedia_link;
    public string keywords;

    // Constructors
    public AirportDataObject(int id, string ident, string type, string name, double latitude_deg, 
        double longitude_deg, int elevation_ft, string continent, string iso_country, string iso_region, 
        string municipality, string scheduled_service, string gps_code, string iata_code, 
        string local_code, string home_link, string wikipedia_link, string keywords)
    {
        this.id = id;
        this.ident = ident;
        this.type = type;
        this.name = name;
        this.latitude_deg = latitude_deg;
        this.longitude_deg = longitude_deg;
        this.elevation_ft = elevation_ft;
        this.continent = continent;
        this.iso_country = iso_country;
        this.iso_region = iso_region;
        this.municipality = municipality;
        this.scheduled_service = scheduled_service;
        this.gps_code = gps_code;
        this.iata_code = iata_code;
        this.local_code = local_code;
        this.home_link = home_link;
        this.wikipedia_link = wikipedia_link;
        this.keywords = keywords;
    }
}

[Serializable]
public class ContinentDataObject
{
    public string continentName;

    public string continent;

    public ContinentDataObject(string continentName, string continent)
    {
        this.continentName = continentName;
        this.continent = continent;
    }
}

/// <summary>
/// Names its continent only by code string, while ContinentDataObject pairs such a code with a
/// display name.
/// </summary>
[Serializable]
public class CountryDataObject
{
    public string countryCode;
    public string countryName;

    public string continent;

    public CountryDataObject(string countryCode, string countryName, string continent)
    {
        this.countryCode = countryCode;
        this.countryName = countryName;
        this.continent = continent;
    }
}
