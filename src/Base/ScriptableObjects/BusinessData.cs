/*
 * Serializable data for businesses. Business holds the common fields, and Franchise and Airline
 * extend it. AirlineClass groups an aircraft fleet under one BusinessClass. Product and
 * SpriteColorables pair an item or a sprite with its allowed Color32 colors. The types only hold
 * values set by their constructors; GetAirlineClass and GetProductName are their only behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class Business
{
	public string name;
	public string description;
	public string logoPath;
	public Enums.BusinessClass businessClass;
	public Enums.BusinessType businessType;
	public string contactName;

	public Business(string name, string description, string logoPath, Enums.BusinessClass businessClass, Enums.BusinessType businessType, string contactName)
	{
		this.name = name;
		this.description = description;
		this.logoPath = logoPath;
		this.businessClass = businessClass;
		this.businessType = businessType;
		this.contactName = contactName;
	}
}

[Serializable]
public class Franchise : Business
{
	public string franchiseType;
	public string[] products;

	/// <summary>
	/// The subclass fields come first in the argument list, then the base fields, and the CEOName
	/// argument is stored as contactName.
	/// </summary>
	public Franchise(string[] products, string franchiseType, string name, string description, string logoPath, Enums.BusinessClass businessClass, Enums.BusinessType businessType, string CEOName) : base(name, description, logoPath, businessClass, businessType, CEOName)
	{
		this.franchiseType = franchiseType;
		this.products = products;
	}
}

[Serializable]
public class Airline : Business
{
	public string flightPrefix;
	public AirlineClass[] airlineClasses;

	/// <summary>
	/// Uses the same argument order as Franchise; CEOName becomes contactName.
	/// </summary>
	public Airline(string flightPrefix, AirlineClass[] airlineClasses, string name, string description, string logoPath, Enums.BusinessClass businessClass, Enums.BusinessType businessType, string CEOName) : base(name, description, logoPath, businessClass, businessType, CEOName)
	{
		this.flightPrefix = flightPrefix;
		this.airlineClasses = airlineClasses;
	}

	/// <summary>
	/// A linear scan that returns the first class whose businessClass matches, or null when none
	/// does. airlineClasses must not be null, because reading Length on null throws.
	/// </summary>
	public AirlineClass GetAirlineClass(Enums.BusinessClass businessClass)
	{
		for (int i = 0; i < airlineClasses.Length; i++)
		{
			if (airlineClasses[i].businessClass == businessClass)
			{
				return airlineClasses[i];
			}
		}
		return null;
	}
}

[Serializable]
public class AirlineClass
{
	public Enums.BusinessClass businessClass;
	public AircraftModel[] fleet;

	public AirlineClass(Enums.BusinessClass businessClass, AircraftModel[] fleet)
	{
		this.businessClass = businessClass;
		this.fleet = fleet;
	}
}

[Serializable]
public class Product
{
	public string productType;
	public float pricePerUnit;
	public string imagePath;
	public Color32[] availableColors;

    public Product(string productType, float pricePerUnit, string imagePath, Color32[] availableColors)
    {
		this.productType = productType;
		this.pricePerUnit = pricePerUnit;
		this.imagePath = imagePath;
		this.availableColors = availableColors;
	}

	/// <summary>
	/// Builds the readable name from productType through Utils on every call; nothing is cached.
	/// </summary>
	public string GetProductName()
	{
		return Utils.ConvertEnumStringToReadableString(productType);
	}
}

/// <summary>
/// A struct with no [Serializable] attribute, unlike the classes above; copies of it share the same
/// color array.
/// </summary>
public struct SpriteColorables
{
	public Sprite sprite;
	public Color32[] avialableColors;

	public SpriteColorables(Sprite sprite, Color32[] avialableColors)
	{
		this.sprite = sprite;
		this.avialableColors = avialableColors;
	}
}
