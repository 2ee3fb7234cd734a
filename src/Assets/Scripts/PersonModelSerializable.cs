/*
 * Builds a flat, savable snapshot of one person's state. SetPersonModelForSerializer reads a live
 * PersonModel, captures its GameObject's world position and rotation, and copies its properties
 * into the matching fields here. The two DateTime values are turned into strings with
 * Utils.GetStringFromDateTime. Links to other objects in the world, such as rooms, transit
 * structures and carried items, are held as reference ID strings rather than object references.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attribute lets Unity-style serializers include instances of this class when saving.
/// </summary>
[System.Serializable]
public class PersonModelSerializable {

	/// <summary>
	/// World-space values taken from the person's transform, not local ones.
	/// </summary>
	public Vector3 position;
	public Quaternion rotation;

	/// <summary>
	/// Identifier of the person itself; the other ReferenceID fields below name related objects by
	/// their IDs in the same way.
	/// </summary>
	public string referenceID;
	public string fullName;
	public Enums.PersonType personType;
	public Enums.PersonWealthClass wealthClass;
	public Enums.Gender gender;
	public string firstName;
	public string middleName;
	public string lastName;
	public string personIDNbr;
	public City origin;
	/// <summary>
	/// Birth date kept as text from Utils.GetStringFromDateTime, so reading it back needs a parse
	/// of that same format.
	/// </summary>
	public string birthDateString;
	public int age;
	public double weight;
	public double height;
	/// <summary>
	/// These five need values are read through PersonModel's capitalised properties (Energy,
	/// Hunger, Bladder, Fun, Surroundings), not through plain fields.
	/// </summary>
	public float energy;
	public float hunger;
	public float bladder;
	public float fun;
	public float surroundings;
	public string mood;
	public bool isOccupied;
	public bool feelsFine;
	public bool needIsCritical;
	public bool isInNeedOfBathroom;
	public bool isTired;
	public bool isHungry;
	public bool isBored;
	public bool isInNeedOfBetterSurroundings;
	public bool isWaitingInQueue;
	/// <summary>
	/// Assigned straight from the PersonModel, so it is the same LinkedList instance the live
	/// person uses, not a copy.
	/// </summary>
	public LinkedList<Thought> thoughts;
	public Thought currentThought;
	public PersonPermissions permissions;
	public bool hasDeboarded;
	public bool isAtAirport;
	public bool isAllowedToPassSecurity;
	public bool hasPassedSecurity;
	public bool isBoardingTransport;
	public bool shouldLeaveAirport;
	public bool isLeaving;
	public bool hasLeft;
	public bool isWandering;
	public bool isSittindDown;
	public bool shouldSerialize;
	public bool spawnedFromSerializer;
	public WorldTime timeArrivedAtAirport;
	public int maxActivityWaitingTimeMinutes;
	/// <summary>
	/// Same string conversion as birthDateString, applied to timeStartedWaitingForActivity.
	/// </summary>
	public string timeStartedWaitingForActivityString;

	public string currentTransitStructureReferenceID;
	public string currentInteractionItemReferenceID;
	/// <summary>
	/// Index into the current interaction item's points; it only has meaning together with
	/// currentInteractionItemReferenceID.
	/// </summary>
	public int currentInteractionPointIndex;
	public Enums.InteractionItemGroup currentInteractionItemGroupDependency;
	public string currentRoomReferenceID;
	public string currentSecureZoneExitReferenceID;
	public Enums.GenericZoneType currentGenericZoneType;
	public Enums.SpecificZoneType currentSpecificZoneType;
	public Enums.RoomType currentRoomType;
	public string passedSecurityCheckpointReferenceID;


	public Vector3 currentWaypoint;
	public Vector3 finalPosition;
	public Enums.MovementType currentMovementType;
	public int currentWaypointIndex;
	public int currentQueuePointIndex;
	public float currentAcceptedTargetDistance;
	public float currentWalkSpeed;
	public Vector3 finalRotation;
	public bool canMove;
	public bool isQueueing;
	public bool isMovingThroughStaticQueue;
	public bool pathDisrupted;
	public bool shouldRotate;
	public bool debugMode;
	public bool allowPlayerControl;
	/// <summary>
	/// Both asset lists hold reference IDs and are the PersonModel's own List instances, shared
	/// rather than duplicated.
	/// </summary>
	public List<string> ownedAssetsReferenceList;
	public List<string> carriedAssetsReferenceList;
	public string carriedAssetRightHandReferenceID;
	public string carriedAssetLeftHandReferenceID;
	public string carriedAssetBackReferenceID;
	public string carriedAssetFrontReferenceID;

	public PersonAppearance personApperance;

	/// <summary>
	/// Fills this snapshot from pm in a single pass; pm and its gameObject must exist, because the
	/// first step reads the transform. Calling it again overwrites the values it sets with pm's
	/// current state.
	/// </summary>
	public void SetPersonModelForSerializer(PersonModel pm){

		/*
		 * Position, rotation
		 */

		position = pm.gameObject.transform.position;
		rotation = pm.gameObject.transform.rotation;

		/*
		 * Properties
		 */
	
		referenceID = pm.referenceID;
		fullName = pm.fullName;
		personType = pm.personType;
		wealthClass = pm.wealthClass;
		gender = pm.gender;
		firstName = pm.firstName;
		middleName = pm.middleName;
		lastName = pm.lastName;
		personIDNbr = pm.personIDNbr;
		origin = pm.origin;
		// Converts the DateTime to a string so the snapshot stores text instead of a DateTime
		// value.
		birthDateString = Utils.GetStringFromDateTime(pm.birthDate);
		age = pm.age;
		weight = pm.weight;
		height = pm.height;
		// Getter results are captured at call time; later changes to the person do not reach these
		// float fields.
		energy = pm.Energy;
		hunger = pm.Hunger;
		bladder = pm.Bladder;
		fun = pm.Fun;
		surroundings = pm.Surroundings;
		mood = pm.mood;
		isOccupied = pm.isOccupied;
		feelsFine = pm.feelsFine;
		needIsCritical = pm.needIsCritical;
		isInNeedOfBathroom = pm.isInNeedOfBathroom;
		isHungry = pm.isHungry;
		isTired = pm.isTired;
		isBored = pm.isBored;
		isInNeedOfBetterSurroundings = pm.isInNeedOfBetterSurroundings;
		// Because this is the same list object, changes to the person's thoughts after this call
		// still show in the snapshot until it is written out.
		thoughts = pm.thoughts;
		currentThought = pm.currentThought;
		permissions = pm.permissions;
		hasDeboarded = pm.hasDeboarded;
		isAtAirport = pm.isAtAirport;
		isAllowedToPassSecurity = pm.isAllowedToPassSecurity;
		hasPassedSecurity = pm.hasPassedSecurity;
		isBoardingTransport = pm.isBoardingTransport;
		shouldLeaveAirport = pm.shouldLeaveAirport;
		isLeaving = pm.isLeaving;
		hasLeft = pm.hasLeft;
		shouldSerialize = pm.shouldSerialize;
		spawnedFromSerializer = pm.spawnedFromSerializer;
		timeArrivedAtAirport = pm.timeArrivedAtAirport;
		maxActivityWaitingTimeMinutes = pm.maxActivityWaitingTimeMinutes;
		// Stored through the same Utils conversion as the birth date, so both timestamps share one
		// text format.
		timeStartedWaitingForActivityString = Utils.GetStringFromDateTime(pm.timeStartedWaitingForActivity);
		currentTransitStructureReferenceID = pm.currentTransitStructureReferenceID;
		currentInteractionItemReferenceID = pm.currentInteractionItemReferenceID;
		currentInteractionItemGroupDependency = pm.currentInteractionItemGroupDependency;
		currentInteractionPointIndex = pm.currentInteractionPointIndex;
		currentRoomReferenceID = pm.currentRoomReferenceID;
		currentSecureZoneExitReferenceID = pm.currentSecureZoneExitReferenceID;
		currentGenericZoneType = pm.currentGenericZoneType;
		currentSpecificZoneType = pm.currentSpecificZoneType;
		currentRoomType = pm.currentRoomType;
		passedSecurityCheckpointReferenceID = pm.passedSecurityCheckpointReferenceID;
		finalPosition = pm.finalPosition;
		currentMovementType = pm.currentMovementType;
		currentQueuePointIndex = pm.currentQueuePointIndex;
		currentAcceptedTargetDistance = pm.currentAcceptedTargetDistance;
		currentWalkSpeed = pm.currentWalkSpeed;
		finalRotation = pm.finalRotation;
		canMove = pm.canMove;
		isQueueing = pm.isQueueing;
		isMovingThroughStaticQueue = pm.isMovingThroughStaticQueue;
		pathDisrupted = pm.pathDisrupted;
		shouldRotate = pm.shouldRotate;
		debugMode = pm.debugMode;
		allowPlayerControl = pm.allowPlayerControl;
		// The live lists are shared by reference here too; later edits to them also reach the
		// snapshot.
		ownedAssetsReferenceList = pm.ownedAssetsReferenceList;
		carriedAssetsReferenceList = pm.carriedAssetsReferenceList;
		carriedAssetRightHandReferenceID = pm.carriedAssetRightHandReferenceID;
		carriedAssetLeftHandReferenceID = pm.carriedAssetLeftHandReferenceID;
		carriedAssetBackReferenceID = pm.carriedAssetBackReferenceID;
		carriedAssetFrontReferenceID = pm.carriedAssetFrontReferenceID;

		personApperance = pm.personApperance;


	}

}
