/*
 * Holds the shared state of a simulated airport person as an abstract MonoBehaviour: identity,
 * needs, mental and location flags, movement and interaction targets, and owned or carried asset
 * IDs. Initialize either keeps state already restored by a serializer, or blanks the reference
 * fields and calls GeneratePersonData. GeneratePersonData rolls a random identity, body, needs and
 * walk speed, then calls GeneratePersonVisualData for appearance. Need values pass through
 * bounding properties, and Satisfaction mixes the stored value with an average of other needs that
 * depends on airport upgrades. ResetPersonModel blanks the fields, and ResetOwnedAssets returns
 * owned assets to the object pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public abstract class PersonModel : MonoBehaviour{

	[HeaderAttribute("Person Information Variables")]
	public string referenceID = string.Empty;
	public string fullName;
	/// <summary>
	/// GeneratePersonData reads personType to choose the birth-date range, so set it before that
	/// call.
	/// </summary>
	[Space(10F)]
	public Enums.PersonType personType;
	public Enums.PersonWealthClass wealthClass;
	public Enums.Gender gender;
	[HideInInspector]
	public string firstName;
	[HideInInspector]
	public string middleName;
	[HideInInspector]
	public string lastName;
	public string personIDNbr;
	[HideInInspector]
	public City origin;
	[HideInInspector]
	public DateTime birthDate;
	[HideInInspector]
	public int age;
	[HideInInspector]
	public double weight;
	[HideInInspector]
	public double height;

	/// <summary>
	/// The Inspector shows these needs as 0 to 100 sliders, but writes through the properties below
	/// go through Utils.Clamp with bounds 1 and 100.
	/// </summary>
	[Space(10F)]
	[HeaderAttribute("Person Needs Variables")]
	[Range(0F, 100F)]
	public float energy;
	[Range(0F, 100F)][SerializeField]
	private float hunger;
	[Range(0F, 100F)][SerializeField]
	private float bladder;
	[Range(0F, 100F)][SerializeField]
	private float fun;
	[Range (0F, 100F)][SerializeField]
	private float surroundings;
	[Range (0F, 100F)][SerializeField]
	private float satisfaction;

	[Space(10F)]
	public string mood;

	[Space(10F)]
	[HeaderAttribute ("Person Mental States")]
	public bool isOccupied;

	[Space(10F)]
	public bool feelsFine;
	public bool needIsCritical;
	public bool isInNeedOfBathroom;
	public bool isHungry;
	public bool isTired;
	public bool isBored;
	public bool isInNeedOfBetterSurroundings;

	[Space(10F)]
	public LinkedList<Thought> thoughts;
	public Thought currentThought;

	[Space(10F)]
	[HeaderAttribute("Person Location States")]
	public PersonPermissions permissions;

	[Space(10F)]
	public bool hasDeboarded;
	public bool isAtAirport;
	public bool isAllowedToPassSecurity;
	public bool hasPassedSecurity;
	public bool isBoardingTransport;
	public bool shouldLeaveAirport;
	public bool isLeaving;
	public bool hasLeft;

	/// <summary>
	/// When spawnedFromSerializer is true, Initialize keeps the existing collections, IDs and
	/// generated data. ResetPersonModel sets it back to false.
	/// </summary>
	[Space(10F)]
	public bool shouldSerialize;
	public bool spawnedFromSerializer;

	public WorldTime timeArrivedAtAirport;

	public int maxActivityWaitingTimeMinutes;
	public DateTime timeStartedWaitingForActivity;

	[Space(10f)]
	[HeaderAttribute("Person Interactable Object Variables")]
	public string currentTransitStructureReferenceID;
	public string currentInteractionItemReferenceID;
	public int currentInteractionPointIndex;
	public Enums.InteractionItemGroup currentInteractionItemGroupDependency;
	public string currentRoomReferenceID;
	public string currentSecureZoneExitReferenceID;
	public Enums.GenericZoneType currentGenericZoneType;
	public Enums.SpecificZoneType currentSpecificZoneType;
	public Enums.RoomType currentRoomType;
	public string passedSecurityCheckpointReferenceID;

	[Space(10f)]
	[HeaderAttribute("Person Action Controlling Variables")]
	public Vector3 finalPosition;
	[HideInInspector]
	public Enums.MovementType currentMovementType;
	[HideInInspector]
	public int currentQueuePointIndex;
	[HideInInspector]
	public float currentAcceptedTargetDistance;
	public float currentWalkSpeed;
	[HideInInspector]
	public Vector3 finalRotation;

	[Space(10f)]
	public bool canMove;
	public bool isQueueing;
	public bool isMovingThroughStaticQueue;
	public bool pathDisrupted;
	public bool shouldRotate;
	public bool isStandingStill;
	public bool shouldBreakDynamicQueue;

	[Space(10F)]
	public bool debugMode;
	public bool allowPlayerControl;

	[Space(10f)]
	[HeaderAttribute("Carried Objects")]
	public List<string> ownedAssetsReferenceList;
	public List<string> carriedAssetsReferenceList;
	public string carriedAssetRightHandReferenceID;
	public string carriedAssetLeftHandReferenceID;
	public string carriedAssetBackReferenceID;
	public string carriedAssetFrontReferenceID;

	public PersonAppearance personApperance;

	/// <summary>
	/// Each need property returns its field unchanged, and its setter stores the value passed
	/// through Utils.Clamp with bounds 1 and 100.
	/// </summary>
	public float Energy{
		get{
			return energy;
		}

		set{
			energy = Utils.Clamp(value, 1F, 100F);
		}
	}

	public float Hunger{
		get{
			return hunger;
		}

		set{
			hunger = Utils.Clamp(value, 1F, 100F);
		}
	}

	public float Bladder{
		get{
			return bladder;
		}

		set{
			bladder = Utils.Clamp(value, 1F, 100F);
		}
	}

	public float Fun{
		get{
			return fun;
		}

		set{
			fun = Utils.Clamp(value, 1F, 100F);
		}
	}

	public float Surroundings{
		get{
			return surroundings;
		}

		set{
			surroundings = Utils.Clamp(value, 1F, 100F);
		}
	}

	/// <summary>
	/// The getter adds the stored satisfaction, bounded to 1 to 50, to AverageNeedScore, bounded to
	/// 0 to 50 by Mathf.Clamp. The setter can store up to 100, but only up to 50 of it counts when
	/// the value is read.
	/// </summary>
	public float Satisfaction{
		get{
			return (Utils.Clamp(satisfaction, 1F, 50F) + Mathf.Clamp(AverageNeedScore, 0F, 50F) );
		}

		set{
			satisfaction = Utils.Clamp(value, 1F, 100F);
		}
	}

	/// <summary>
	/// Always sums Bladder and Energy, adds Hunger only with the food upgrade and Fun only with the
	/// shop upgrade; Surroundings never counts. It needs the AirportController singleton to exist.
	/// </summary>
	public  float TotalNeedScore{
		get{
			float totalNeedScore = Bladder + Energy;
			if(Singleton<AirportController>.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade)){
				totalNeedScore += Hunger;
			}
			if(Singleton<AirportController>.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade)){
				totalNeedScore += Fun;
			}

			return totalNeedScore;
		}
	}

	/// <summary>
	/// Always divides by 4, however many needs were summed. Example: Bladder 60 and Energy 40 with
	/// no upgrades give 100 / 4 = 25. Without upgrades the result is at most 50; with both upgrades
	/// it can reach 100, which Satisfaction caps at 50.
	/// </summary>
	public float AverageNeedScore{
		get{
			return TotalNeedScore / 4.0F;
		}
	}

	/// <summary>
	/// With spawnedFromSerializer false, this creates the lists, blanks the reference IDs, sets the
	/// interaction point index to -1 and generates a new person. Either way, isAtAirport is set
	/// last.
	/// </summary>
	protected void Initialize(bool isAtAirport){
		if(!spawnedFromSerializer){
			thoughts = new LinkedList<Thought>();

			currentTransitStructureReferenceID = String.Empty;
			currentInteractionItemReferenceID = String.Empty;
			currentInteractionPointIndex = -1;
			currentRoomReferenceID = String.Empty;
			currentSecureZoneExitReferenceID = String.Empty;

			ownedAssetsReferenceList = new List<string>();
			carriedAssetsReferenceList = new List<string>();
			carriedAssetBackReferenceID = String.Empty;
			carriedAssetFrontReferenceID = string.Empty;
			carriedAssetLeftHandReferenceID = string.Empty;
			carriedAssetRightHandReferenceID = string.Empty;

			GeneratePersonData();
		}

		this.isAtAirport = isAtAirport;


	}

	/// <summary>
	/// Sets strings to empty, numbers to zero, flags to false and enums to Any or None. It nulls
	/// the lists, thoughts, permissions and appearance, so ResetOwnedAssets must wait until
	/// Initialize has rebuilt them. Clearing spawnedFromSerializer makes the next Initialize
	/// generate a new person.
	/// </summary>
	protected void ResetPersonModel(){
		referenceID = String.Empty;
		fullName = String.Empty;
		personType = Enums.PersonType.Any;
		wealthClass = Enums.PersonWealthClass.Any;
		gender = Enums.Gender.Any;
		firstName = String.Empty;
		middleName = String.Empty;
		lastName = String.Empty;
		personIDNbr = String.Empty;
		origin = null;
		birthDate = new DateTime();
		age = 0;
		weight = 0.0D;
		height = 0.0D;
		energy = 0.0F;
		hunger = 0.0F;
		bladder = 0.0F;
		fun = 0.0F;
		surroundings = 0.0F;
		satisfaction = 0.0F;

		mood = String.Empty;

		isOccupied = false;

		feelsFine = false;
		needIsCritical = false;
		isInNeedOfBathroom = false;
		isHungry = false;
		isTired = false;
		isBored = false;
		isInNeedOfBetterSurroundings = false;

		thoughts = null;
		currentThought = null;

		permissions = null;

		hasDeboarded = false;
		isAtAirport = false;
		isAllowedToPassSecurity = false;
		hasPassedSecurity = false;
		isBoardingTransport = false;
		shouldLeaveAirport = false;
		isLeaving = false;
		hasLeft = false;

		shouldSerialize = false;
		spawnedFromSerializer = false;

		timeArrivedAtAirport = null;

		maxActivityWaitingTimeMinutes = 0;
		timeStartedWaitingForActivity = new DateTime();

		currentTransitStructureReferenceID = String.Empty;
		currentInteractionItemReferenceID = String.Empty;
		currentInteractionPointIndex = 0;
		currentInteractionItemGroupDependency = Enums.InteractionItemGroup.None;
		currentRoomReferenceID = String.Empty;
		currentSecureZoneExitReferenceID = String.Empty;
		currentGenericZoneType = Enums.GenericZoneType.OpenZone;
		currentSpecificZoneType = Enums.SpecificZoneType.None;
		currentRoomType = Enums.RoomType.None;
		passedSecurityCheckpointReferenceID = String.Empty;

		finalPosition = Vector3.zero;
		currentMovementType = Enums.MovementType.ExactTarget;
		currentQueuePointIndex = 0;
		currentAcceptedTargetDistance = 0.0F;
		currentWalkSpeed = 0.0F;
		finalRotation = Vector3.zero;

		canMove = false;
		isQueueing = false;
		isMovingThroughStaticQueue = false;
		pathDisrupted = false;
		shouldRotate = false;
		isStandingStill = false;

		debugMode = false;
		allowPlayerControl = false;

		ownedAssetsReferenceList = null;
		carriedAssetsReferenceList = null;
		carriedAssetRightHandReferenceID = String.Empty;
		carriedAssetLeftHandReferenceID = String.Empty;
		carriedAssetBackReferenceID = String.Empty;
		carriedAssetFrontReferenceID = String.Empty;

		personApperance = null;
	}

	/// <summary>
	/// Overwrites identity with a new GUID reference ID, a 50/50 gender and a name for that gender.
	/// The origin city comes from the name entry's country code. It then rolls birth date, body
	/// size, starting needs, empty permissions and walk speed, and finishes with appearance.
	/// </summary>
	public void GeneratePersonData(){
		referenceID = System.Guid.NewGuid().ToString();

		if(Utils.RandomRangeF(0, 1F) < 0.5F){
			gender = Enums.Gender.Female;
		}else{
			gender = Enums.Gender.Male;
		}

		personApperance = new PersonAppearance();
		personApperance.genderType = gender;

		thoughts = new LinkedList<Thought>();
		currentThought = new Thought("I'm alive.");

		PersonName personName = GameDataController.Instance.GetRandomPersonByGender(gender);

		firstName = personName.firstName;
		middleName = String.Empty;
		lastName = personName.lastName;
		fullName = firstName + " " + lastName;

		origin = TravelController.Instance.GetRandomCityByCountryCode(personName.countryCode);

        // two ages for employees and passengers. employee should on average be older
		DateTime minBirthDate = new DateTime(1930, 1, 1);
		if(personType == Enums.PersonType.Employee){
			minBirthDate = new DateTime(1950, 1, 1);
		}
		DateTime maxBirthDate = new DateTime(2000, 1, 1);
		// ageRange is the number of days between the bounds, and birthDate adds a random count of
		// those days to the minimum.
		int ageRange = (maxBirthDate - minBirthDate).Days;
		birthDate = minBirthDate.AddDays(Utils.RandomRangeI(0, ageRange));
		// Age is 2017 minus the birth year, with no month or day check. Birth years from 1930 to
		// 2000 give ages from 87 down to 17, and employees, born from 1950, are at most 67.
		age = 2017 - birthDate.Year;

		// Each age bracket sets ranges for weight and height. For example, age 30 falls in the 25
		// to 44 bracket and gets weight 50 to 90 and height 140 to 210.
		if(age >= 0 && age < 5){
			weight = Utils.RandomRangeI(1, 8);
			height = Utils.RandomRangeI(40, 70);
		}else if(age >= 5 && age < 10){
			weight = Utils.RandomRangeI(8, 20);
			height = Utils.RandomRangeI(70, 130);
		}else if(age >= 10 && age < 15){
			weight = Utils.RandomRangeI(40, 60);
			height = Utils.RandomRangeI(120, 175);
		}else if(age >= 15 && age < 25){
			weight = Utils.RandomRangeI(50, 80);
			height = Utils.RandomRangeI(140, 210);
		}else if(age >= 25 && age < 45){
			weight = Utils.RandomRangeI(50, 90);
			height = Utils.RandomRangeI(140, 210);
		}else if(age >= 45 && age < 75){
			weight = Utils.RandomRangeI(50, 100);
			height = Utils.RandomRangeI(140, 210);
		}else if(age >= 75){
			weight = Utils.RandomRangeI(30, 100);
			height = Utils.RandomRangeI(120, 180);
		}

		// Females are shifted down by up to 10 in weight and 20 in height, and males up by up to
		// 20 and 10. A female rolled at 70 and 180 could end at 65 and 170.
		if(gender == Enums.Gender.Female){
			weight -= Utils.RandomRangeI(0, 10);
			height -= Utils.RandomRangeI(0, 20);
		}else{
			weight += Utils.RandomRangeI(0, 20);
			height += Utils.RandomRangeI(0, 10);
		}

		// These go through the bounding setters. Satisfaction stores 75 to 100 here, but its
		// getter counts at most 50 of it.
		Energy = Utils.RandomRangeI(20, 100);
		Hunger = Utils.RandomRangeI(10, 100);
		Bladder = Utils.RandomRangeI(30, 100);
		Fun = Utils.RandomRangeI(50, 100);
		Satisfaction = Utils.RandomRangeI(75, 100);

		permissions = new PersonPermissions();
		currentRoomType = Enums.RoomType.None;

		currentWalkSpeed = Utils.RandomRangeF(2.2F, 3.4F);
		canMove = true;

		GeneratePersonVisualData();
	}

	/// <summary>
	/// Picks random indexes into the DataPlaceholderPerson arrays, passing Length-1 as the upper
	/// argument, and copies skin and hair colors from those arrays. Face and mouth photo indexes
	/// are fixed at 0, and the hair photo list depends on gender. Clothing color, nose, clothes and
	/// colorable-clothing fields keep their defaults. personApperance must already exist.
	/// </summary>
	public void GeneratePersonVisualData(){
		personApperance.headTopDownIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.headTypes.Length-1);
		personApperance.hairTopDownIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.hairStyles.Length-1);
		personApperance.footwearIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.personShoes.Length-1);
		personApperance.personSkinColor = Singleton<DataPlaceholderPerson>.Instance.personSkinColor[Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.personSkinColor.Length-1)];
		personApperance.personHairColor = Singleton<DataPlaceholderPerson>.Instance.hairColors[Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.hairColors.Length-1)];

		personApperance.photoFaceIndex = 0;
		personApperance.photoMouthIndex = 0;
		personApperance.photoEyeIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.personPhotoEyes.Length-1);

		if(gender == Enums.Gender.Male){
			personApperance.photoHairIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.personPhotoHairsMale.Length - 1);
		}else{
			personApperance.photoHairIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.personPhotoHairsFemale.Length -1);

		}

	}

	/// <summary>
	/// Looks up each owned ID and skips IDs with no asset. A transportable asset first gets its
	/// activity reset with false, then each found asset leaves the airport list and its GameObject
	/// goes back to the pool. The list is always cleared at the end, and it must not be null.
	/// </summary>
	public void ResetOwnedAssets(){
		for(int i = 0; i < ownedAssetsReferenceList.Count; i++){
			AssetController ac = Singleton<AirportController>.Instance.GetAssetByReferenceID(ownedAssetsReferenceList[i]);
			if(ac != null){
				if(ac is TransportableAssetController){
					(ac as TransportableAssetController).ResetTransportableAssetActivity(false);
				}

				Singleton<AirportController>.Instance.RemoveFromAssetList(ac);
				ObjectPoolController.Instance.RestoreObjectToPool(ac.gameObject);
			}

		}
		ownedAssetsReferenceList.Clear();
	}
}
