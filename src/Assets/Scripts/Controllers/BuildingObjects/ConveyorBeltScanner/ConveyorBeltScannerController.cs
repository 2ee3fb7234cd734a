/*
 * Base controller for belt scanners. Awake looks up the input and scan-point attachers, plus both
 * output attachers unless the item is a cargo destroyer. On placement, NotifyOnPlaced turns each
 * attacher's input rotation by the object's z rotation, and ChangeToPlaced refreshes belt builders
 * and belt nodes. InteractWithAsset decides whether an asset passes, marking it scanned, or is
 * flagged with a short detection-light flash. Activation state is copied to every attached node.
 */
using System.Collections;
using System.Collections.Generic;
using Nodes;
using UnityEngine;

public class ConveyorBeltScannerController : PlaceableItem, IObserverOnPlaced, IVariation
{
	public Enums.DeliveryContentType scannerType;
    /// <summary>
    /// Every attacher created in Awake, used for rotation on placement and for operational state.
    /// </summary>
    List<ConveyorBeltNodeAttacher> attachedConveyorBeltNodeAttachers;
    public ConveyorBeltNodeAttacher inputConveyorBeltNode;
	public ConveyorBeltNodeAttacher scanPointConveyorBeltNode;
	public ConveyorBeltNodeAttacher outputClearedConveyorBeltNode;
	public ConveyorBeltNodeAttacher outputDivertedConveyorBeltNode;
    protected SpriteRenderer detectionLight;
	SpriteRenderer scanningTypeSign;
	protected Vector3 originalDetectionLigthPosition;
	/// <summary>
	/// Scanners never lose condition through use.
	/// </summary>
	public override float ConditionReductionRate { get { return 0; } }

	public void SetVariation(int index)
	{
		if (itemType == Enums.ItemType.SpecificConveyorBeltScanner)
		{
			// Variation index i selects the enum value at position i + 9 in Enum.GetValues order.
			// For example, variation 2 (sign sprite index 2) takes position 11. The mapping only
			// runs for the SpecificConveyorBeltScanner item type.
			scannerType = (Enums.DeliveryContentType)System.Enum.GetValues(typeof(Enums.DeliveryContentType)).GetValue(index + 9);
		}
	}

	public Variation[] Variations
	{
		get
		{
			// A new array is built on every read, with five entries whose indexes match
			// conveyorBeltScanningTypeSprites.
			return new Variation[] 
			{
				new Variation(0 , Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[0] , "Organics"),
				new Variation(1 , Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[1] , "Guns"),
				new Variation(2 , Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[2] , "Explosives"),
				new Variation(3 , Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[3] , "Drugs"),
                new Variation(4 , Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[4] , "Money")
			};
		}
	}

	protected void Awake()
	{
		base.Awake();
		detectionLight = transform.Find("Lights").Find("DetectionLight").GetComponent<SpriteRenderer>();
		detectionLight.gameObject.SetActive(false);
		// Cached so the destroyer's shake can offset from it and restore it.
		originalDetectionLigthPosition = detectionLight.transform.localPosition;
		if (itemType == Enums.ItemType.SpecificConveyorBeltScanner)
		{
			scanningTypeSign = transform.Find("Sprite").Find("Sign").GetComponent<SpriteRenderer>();
		}

        attachedConveyorBeltNodeAttachers = new List<ConveyorBeltNodeAttacher>();
        inputConveyorBeltNode = spriteTransform.Find("InputConveyorBelt").GetComponent<ConveyorBeltNodeAttacher>();
        attachedConveyorBeltNodeAttachers.Add(inputConveyorBeltNode);

        scanPointConveyorBeltNode = spriteTransform.Find("ScanPoint").GetComponent<ConveyorBeltNodeAttacher>();
        attachedConveyorBeltNodeAttachers.Add(scanPointConveyorBeltNode);

        // Cargo destroyers have no output belts, so their list holds only the input and scan-point
        // attachers.
        if (itemType != Enums.ItemType.ConveyorBeltCargoDestroyer)
        {
            outputClearedConveyorBeltNode = spriteTransform.Find("OutputClearedConveyorBelt").GetComponent<ConveyorBeltNodeAttacher>();
            attachedConveyorBeltNodeAttachers.Add(outputClearedConveyorBeltNode);

            outputDivertedConveyorBeltNode = spriteTransform.Find("OutputDivertedConveyorBelt").GetComponent<ConveyorBeltNodeAttacher>();
            attachedConveyorBeltNodeAttachers.Add(outputDivertedConveyorBeltNode);
        }

		SubscribeToPlaced(this);
	}

	public void NotifyOnPlaced()
    {
        // Rounds the z rotation to whole degrees and normalizes it with
        // Utils.CorrectNegativeAngleValue. At 0 the attachers keep their authored input rotations.
        int rotationOffset = Utils.CorrectNegativeAngleValue(Mathf.RoundToInt(transform.eulerAngles.z));
        if(rotationOffset != 0)
        {
            for(int i = 0; i < attachedConveyorBeltNodeAttachers.Count; i++)
            {
                // Shifts each attacher's input rotation by the placement offset, using the Left
                // direction.
                attachedConveyorBeltNodeAttachers[i].inputConveyorBeltRotation = new Vector3(0, 0, Utils.AlterAngleValueByInputValue((int)attachedConveyorBeltNodeAttachers[i].inputConveyorBeltRotation.z, rotationOffset, Enums.DirectionNonCompass.Left));
            }
        }
    }

	public override void ChangeToPlaced(bool setFolder)
	{
		base.ChangeToPlaced(setFolder);
		// After the base placement, rebuilds the builders of all ConveyorBelt items and updates
		// every belt node, then sets the sign for specific scanners.
		Singleton<BuildingController>.Instance.UpdateBuilderByType<ConveyorBeltBuilder, PlaceableItem>(Singleton<BuildingController>.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.ConveyorBelt));
		Singleton<ConveyorBeltSystemController>.Instance.UpdateAllConveyorBeltNodes();
		if (itemType == Enums.ItemType.SpecificConveyorBeltScanner)
		{
			SetScanningTypeSign();	
		}
	}

	public override void ToggleActivation(bool status)
	{
        base.ToggleActivation(status);
        for(int i = 0; i < attachedConveyorBeltNodeAttachers.Count; i++)
        {
            // Reads isActivated after the base call, so the nodes follow whatever state the base
            // settled on.
            attachedConveyorBeltNodeAttachers[i].conveyorBeltNode.isOperational = isActivated;
        }
    }

    /// <summary>
    /// Returns true for a passed asset, after setting hasBeenScanned. Returns false for a flagged
    /// one, after flashing the light for 0.5 seconds. A Guns scanner checks only threatLevel: 2
    /// passes, 3 or more fails. Any other scanner type fails an asset whose contentType equals
    /// scannerType and passes the rest.
    /// </summary>
    public virtual bool InteractWithAsset(TransportableAssetController asset)
    {
        UseObject(0f, true, false);
        if (scannerType == Enums.DeliveryContentType.Guns)
        {
            if(asset.GetModel<TransportableAssetModel>().threatLevel < 3)
            {
				asset.GetModel<TransportableAssetModel>().hasBeenScanned = true;
				return true;
			}
			StartCoroutine(FlashDetectionLight(0.5f));
			return false;
        }
        else
        {
			if (scannerType == asset.GetModel<AssetModel>().contentType)
            {
                StartCoroutine(FlashDetectionLight(0.5f));
				return false;
			}
			asset.GetModel<TransportableAssetModel>().hasBeenScanned = true;
			return true;
        }
    }

    /// <summary>
    /// Shows the light in whatever color it currently has, without changing it.
    /// </summary>
    public IEnumerator FlashDetectionLight(float seconds)
    {
        detectionLight.gameObject.SetActive(true);
        yield return new WaitForSeconds(seconds);
        detectionLight.gameObject.SetActive(false);
    }

    public void FlashMaintenanceBeacon(bool status)
    {
        if(status)
        {
            detectionLight.color = Singleton<DataPlaceholder>.Instance.orangeColor;
            detectionLight.gameObject.SetActive(true);
        }
        else
        {
			// Turning the beacon off sets lightRedColor but hides the light, so that color appears
			// on the next detection flash.
			detectionLight.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
			detectionLight.gameObject.SetActive(false);
        }
    }

	void SetScanningTypeSign()
	{
		scanningTypeSign.sprite = DataPlaceholder.GetScanningSignByContent(scannerType);
	}
	
	public void SetObjectFromSerializer(ConveyorBeltScannerControllerSerializable bss)
	{
		// Restores scannerType before the base load runs.
		scannerType = bss.scannerType;
		base.SetObjectFromSerializer(bss);
	}
}
