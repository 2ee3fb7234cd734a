/*
 * Holds the airport settings that are saved: unlocked world corners, service toggles, tutorial
 * progress, staff reference IDs, color presets, upgrades and notifications. The food and shop
 * upgrade checks read two non-serialized flags, which VerifyUpgrades rebuilds from the upgrade
 * list. After loading, SetAirportDataFromSerialization must run so those flags are restored and
 * services without their upgrade are turned off. Before saving, SetAirportDataForSerialization
 * stamps the current game version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AirportData
{
	public Vector2 worldSize;

	public bool leftUnlocked;

	public bool topLeftUnlocked;

	public bool topUnlocked;

	public bool topRightUnlocked;

	public bool rightUnlocked;

	public bool airportStatus;

	public bool closeAllSecurity;

	public bool closeAllRunways;

	public bool alwaysAcceptGA;

	public bool baggageHandlingSystemEnabled;

	public bool avgas100LLRefuelingServiceEnabled;

	public bool jetA1RefuelingServiceEnabled;

	public bool rampAgentServiceRoundEnabled;

	public bool cateringServiceEnabled;

	public bool cleaningServiceEnabled;

	public bool deIcingServiceEnabled;

	public int tarmacLightsOnTimeHour = 19;

	public int tarmacLightsOffTimeHour = 7;

	public int currentTerminalTutorialIndex;

	public int currentAircraftTutorialIndex;

	public int currentFranchiseTutorialIndex;

	public int currentConveyorBeltSystemTutorialIndex;

	public string CEOreferenceID = string.Empty;

	public string CFOreferenceID = string.Empty;

	public string COOreferenceID = string.Empty;

	public string CIOreferenceID = string.Empty;

	public string HRDirectorReferenceID = string.Empty;

	public string ProcurementDirectorReferenceID = string.Empty;

	public string StrategyDirectorReferenceID = string.Empty;

	public string currentGameVersion = string.Empty;

	public Enums.DelayActionType delayActionType;

	/// <summary>
	/// Ten preset slots, passed to ColorPresets when data is loaded.
	/// </summary>
	public Color[] colorPickerPresets = new Color[10];

	public List<Enums.UpgradeCategories> upgradeCategories = new List<Enums.UpgradeCategories>();

	public List<Notification> notifications = new List<Notification>();

	/// <summary>
	/// Not saved, so it is false after loading until VerifyUpgrades or AddToUpgradeList sets it.
	/// </summary>
	[NonSerialized]
	private bool hasFoodUpgrade;

	[NonSerialized]
	private bool hasShopUpgrade;

	/// <summary>
	/// Only sets flags to true and never clears one.
	/// </summary>
	public void VerifyUpgrades()
	{
		for (int i = 0; i < upgradeCategories.Count; i++)
		{
			switch (upgradeCategories[i])
			{
			case Enums.UpgradeCategories.FoodUpgrade:
				hasFoodUpgrade = true;
				break;
			case Enums.UpgradeCategories.ShopUpgrade:
				hasShopUpgrade = true;
				break;
			}
		}
	}

	/// <summary>
	/// Updates the cached flag and adds the upgrade to the list without duplicates.
	/// </summary>
	public void AddToUpgradeList(Enums.UpgradeCategories upgrade)
	{
		switch (upgrade)
		{
		case Enums.UpgradeCategories.FoodUpgrade:
			hasFoodUpgrade = true;
			break;
		case Enums.UpgradeCategories.ShopUpgrade:
			hasShopUpgrade = true;
			break;
		}
		if (!upgradeCategories.Contains(upgrade))
		{
			upgradeCategories.Add(upgrade);
		}
	}

	/// <summary>
	/// Food and shop upgrades are answered from the cached flags, and all others from the list, so
	/// the flags must be rebuilt after loading.
	/// </summary>
	public bool HasUpgrade(Enums.UpgradeCategories upgrade)
	{
		switch (upgrade)
		{
		case Enums.UpgradeCategories.FoodUpgrade:
			return hasFoodUpgrade;
		case Enums.UpgradeCategories.ShopUpgrade:
			return hasShopUpgrade;
		default:
			return upgradeCategories.Contains(upgrade);
		}
	}

	/// <summary>
	/// Back is always locked and Center always unlocked. Any other corner type not listed is
	/// locked.
	/// </summary>
	public bool HasUnlock(Enums.CornerType corner)
	{
		switch (corner)
		{
		case Enums.CornerType.Back:
			return false;
		case Enums.CornerType.Center:
			return true;
		case Enums.CornerType.Left:
			return leftUnlocked;
		case Enums.CornerType.TopLeft:
			return topLeftUnlocked;
		case Enums.CornerType.Front:
			return topUnlocked;
		case Enums.CornerType.TopRight:
			return topRightUnlocked;
		case Enums.CornerType.Right:
			return rightUnlocked;
		default:
			return false;
		}
	}

	/// <summary>
	/// VerifyUpgrades runs first so HasUpgrade reads current flags. A saved service that has no
	/// matching upgrade is switched off, for example Jet A-1 refueling that is enabled without its
	/// upgrade becomes false.
	/// </summary>
	public void SetAirportDataFromSerialization()
	{
		VerifyUpgrades();
		if (baggageHandlingSystemEnabled && !HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem))
		{
			baggageHandlingSystemEnabled = false;
		}
		if (jetA1RefuelingServiceEnabled && !HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade))
		{
			jetA1RefuelingServiceEnabled = false;
		}
		if (avgas100LLRefuelingServiceEnabled && !HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade))
		{
			avgas100LLRefuelingServiceEnabled = false;
		}
		ColorPresets.Instance.SetPresets(colorPickerPresets);
	}

	public void SetAirportDataForSerialization()
	{
		// Joins the version parts as the major type, a space, then major, minor and revision
		// numbers separated by dots.
		currentGameVersion = Singleton<GameVersionHandler>.Instance.majorVersionType + " " + Singleton<GameVersionHandler>.Instance.majorBuildNumber + "." + Singleton<GameVersionHandler>.Instance.minorBuildNumber + "." + Singleton<GameVersionHandler>.Instance.revisionBuildNumber;
	}
}
