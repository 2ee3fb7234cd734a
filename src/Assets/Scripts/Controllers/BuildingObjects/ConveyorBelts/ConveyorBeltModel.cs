/*
 * A placeable conveyor belt segment whose state is stored on the ConveyorBeltNode found on its
 * attacher. Variations and SetPlacementValues switch between overground, underground and tilt-tray
 * builds, with tilt trays offered only after an upgrade. Placement rules, grid penalties and
 * demolition depend on the node type. Tilt trays expose right-click sorting options that write to
 * the node, and the serializer restores node fields on load.
 */
using System.Collections.Generic;
using Nodes;
using UnityEngine;

public class ConveyorBeltModel : InteractionItemModel, IVariation
{
	protected SpriteRenderer arrowSpriteRenderer;
	protected SpriteRenderer interactionIconSpriteRenderer;
	protected Transform interactionPoint;
	protected ConveyorBeltBuilder cbb;
	/// <summary>
	/// Calls GetComponent on every read; the attacher must sit on the same GameObject.
	/// </summary>
	public ConveyorBeltNode ConveyorBeltNode { get { return transform.GetComponent<ConveyorBeltNodeAttacher>().conveyorBeltNode; } }
    /// <summary>
    /// Rolls Utils.ChanceOccured(0.33f) on each read, returning 0.001 on success and 0 otherwise,
    /// so two reads can differ.
    /// </summary>
    public override float ConditionReductionRate { get { if (Utils.ChanceOccured(0.33f)) return 0.001f; return 0; } }

    public void SetVariation(int index)
    {
        // Index 0 only rebuilds the belt as overground and leaves the node type as it was. Indexes
        // 1 and 2 set both the build and the node type. Other indexes do nothing.
        switch(index)
        {
            case 0:
                cbb.SetConveyorBeltByType(Enums.ConveyorBeltNodeType.OvergroundBelt);
                break;
            case 1:
                cbb.SetConveyorBeltByType(Enums.ConveyorBeltNodeType.UndergroundBelt);
                ConveyorBeltNode.conveyorBeltNodeType = Enums.ConveyorBeltNodeType.UndergroundBelt;
                break;
            case 2:
                cbb.SetConveyorBeltByType(Enums.ConveyorBeltNodeType.TiltTray);
                ConveyorBeltNode.conveyorBeltNodeType = Enums.ConveyorBeltNodeType.TiltTray;
                break;
        }
    }

    public Variation[] Variations
    {
        get
        {
            // Tilt Tray, variation 2, appears only with the AdvancedConveyorBeltSystemPaths
            // upgrade.
            if (Singleton<AirportController>.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.AdvancedConveyorBeltSystemPaths))
            {
                return new Variation[]
                {
                    new Variation(0 , Singleton<DataPlaceholder>.Instance.conveyorBeltTypeIconSprites[0] , "Overground Belt"),
                    new Variation(1 , Singleton<DataPlaceholder>.Instance.conveyorBeltTypeIconSprites[1] , "Underground Belt"),
                    new Variation(2 , Singleton<DataPlaceholder>.Instance.conveyorBeltTypeIconSprites[2] , "Tilt Tray")
                };
            }
            return new Variation[]
                {
                    new Variation(0 , Singleton<DataPlaceholder>.Instance.conveyorBeltTypeIconSprites[0] , "Overground Belt"),
                    new Variation(1 , Singleton<DataPlaceholder>.Instance.conveyorBeltTypeIconSprites[1] , "Underground Belt")
                };
        }
    }

    void Awake()
	{
		base.Awake();
		cbb = GetComponent<ConveyorBeltBuilder>();
		arrowSpriteRenderer = transform.Find("ArrowSprite").Find("Sprite").GetComponent<SpriteRenderer>();
	}

	public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
	{
		// For underground belts and tilt trays the base verdict is replaced, which drops any base
		// rejection. Other types keep it.
		bool legal = base.IsLegalPosition(positionArray, ref helperText);

        if (ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt)
        {
            legal = true;
            // An underground belt is illegal only when it overlaps another underground belt.
            for (int i = 0; i < collidingObjects.Count; i++)
            {
                if (collidingObjects[i] is ConveyorBeltModel)
                {
                    if ((collidingObjects[i] as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt)
                    {
                        legal = false;
                        break;
                    }
                }
            }
        }
        else if(ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.TiltTray)
        {
            legal = true;
            // A tilt tray is illegal only inside a domestic or international baggage claim room,
            // and only that case sets helperText.
            for (int i = 0; i < collidingObjects.Count; i++)
            {
                if (collidingObjects[i] is PlaceableRoom)
                {
                    if ((collidingObjects[i] as PlaceableRoom).roomType == Enums.RoomType.DomesticBaggageClaimArea || (collidingObjects[i] as PlaceableRoom).roomType == Enums.RoomType.InternationalBaggageClaimArea)
                    {
                        helperText = "Tilt trays cannot be built inside baggage claim areas";
                        legal = false;
                        break;
                    }
                }
            }
        }
		return legal;
	}

	public override void ChangeToPlaced(bool setFolder)
	{
		base.ChangeToPlaced(setFolder);
        // Underground belts are hidden and set their position's grid penalty to 0; every other
        // type sets 100000. Remove resets the penalty to 0.
        if (ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt)
        {
            ToggleSprite(false);
            Singleton<GridController>.Instance.SetPenalty(transform.position, 0);
        }
        else
		{
			Singleton<GridController>.Instance.SetPenalty(transform.position, 100000);
		}
		ConveyorBeltNode.LoadParentConveyorBelt(this);
	}

	public override void Remove()
	{
		Singleton<GridController>.Instance.SetPenalty(transform.position, 0);
		base.Remove();
	}

	public override bool CanDemolish()
	{
		// While the UI's conveyorbeltsToggled flag is false, an underground belt can be demolished
		// only when demolitionActive is false. Every other case uses the base rule.
		if (ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt && !UIController.Instance.conveyorbeltsToggled)
            return !DemolitionController.Instance.demolitionActive;
        return base.CanDemolish();
	}

	public void SetPlacementValues(int rotation, Enums.ConveyorBeltNodeType conveyorBeltNodeType)
	{
		// Normalizes the angle, then stores it on the node before passing it to the builder. Also
		// resets sorting to ToDestination. SetRotation does the same steps without the type or the
		// sorting.
		rotation = Utils.CorrectNegativeAngleValue(rotation);
		ConveyorBeltNode.beltRotation = new Vector3(0, 0, rotation);
		cbb.SetRotation(ConveyorBeltNode.beltRotation);
		cbb.SetConveyorBeltByType(conveyorBeltNodeType);
		ConveyorBeltNode.conveyorBeltSortingSetting = Enums.ConveyorBeltSortingSetting.ToDestination;
	}

	public void SetRotation(int rotation)
	{
		rotation = Utils.CorrectNegativeAngleValue(rotation);
		ConveyorBeltNode.beltRotation = new Vector3(0, 0, rotation);
		cbb.SetRotation(ConveyorBeltNode.beltRotation);
	}

	public override void ToggleActivation(bool status)
	{
		base.ToggleActivation(status);
		ConveyorBeltNode.isOperational = isActivated;
	}
	
	#region Rotation Arrow
	public void ToggleArrowSprite(bool value)
	{
		// Only changes the active state when it differs from the current one.
		if(value)
		{
			if(!IsArrowActivated())
				arrowSpriteRenderer.gameObject.SetActive(true);
		}
		else
		{
			if(IsArrowActivated())
				arrowSpriteRenderer.gameObject.SetActive(false);
		}
	}
	
	public bool IsArrowActivated()
	{
		return arrowSpriteRenderer.gameObject.activeInHierarchy;
	}
	#endregion

	#region Options
	public override bool HasOptions()
	{
        // Only tilt trays have a right-click menu.
        return ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.TiltTray;
	}
	
	public override List<RightClickOption> GetObjectOptions()
	{
		List<RightClickOption> optionsList = new List<RightClickOption>();
		// The first entry shows the current setting and has no action. It is followed by one entry
		// for each other setting. For example, at ForwardAndLeft the list is "ForwardAndLeft", To
		// Destination, Forward & Right, Left & Right, None.
		optionsList.Add(new RightClickOption(ConveyorBeltNode.conveyorBeltSortingSetting.ToString(), null));
        if (ConveyorBeltNode.conveyorBeltSortingSetting != Enums.ConveyorBeltSortingSetting.ToDestination)
            optionsList.Add(new RightClickOption("To Destination", SetSortingSettingToDestination));
        if (ConveyorBeltNode.conveyorBeltSortingSetting != Enums.ConveyorBeltSortingSetting.ForwardAndLeft)
            optionsList.Add(new RightClickOption("Forward & Left", SetSortingSettingToForwardAndLeft));
        if (ConveyorBeltNode.conveyorBeltSortingSetting != Enums.ConveyorBeltSortingSetting.ForwardAndRight)
            optionsList.Add(new RightClickOption("Forward & Right", SetSortingSettingToForwardAndRight));
        if (ConveyorBeltNode.conveyorBeltSortingSetting != Enums.ConveyorBeltSortingSetting.LeftAndRight)
            optionsList.Add(new RightClickOption("Left & Right", SetSortingSettingToLeftAndRight));
        if (ConveyorBeltNode.conveyorBeltSortingSetting != Enums.ConveyorBeltSortingSetting.None)
            optionsList.Add(new RightClickOption("None", SetSortingSettingToNone));
		return optionsList;
	}
	
	private void SetSortingSettingToDestination()
	{
		ConveyorBeltNode.conveyorBeltSortingSetting = Enums.ConveyorBeltSortingSetting.ToDestination;
	}
	
	private void SetSortingSettingToForwardAndLeft()
	{
		ConveyorBeltNode.conveyorBeltSortingSetting = Enums.ConveyorBeltSortingSetting.ForwardAndLeft;
	}
	
	private void SetSortingSettingToForwardAndRight()
	{
		ConveyorBeltNode.conveyorBeltSortingSetting = Enums.ConveyorBeltSortingSetting.ForwardAndRight;
	}
	
	private void SetSortingSettingToLeftAndRight()
	{
		ConveyorBeltNode.conveyorBeltSortingSetting = Enums.ConveyorBeltSortingSetting.LeftAndRight;
	}
	
	private void SetSortingSettingToNone()
	{
		ConveyorBeltNode.conveyorBeltSortingSetting = Enums.ConveyorBeltSortingSetting.None;
	}
	#endregion
	
	public void SetObjectFromSerializer(ConveyorBeltModelSerializable conveyorBeltModelSerializeable)
	{
		base.SetObjectFromSerializer(conveyorBeltModelSerializeable);
		// Loading always marks the node operational, whatever was saved.
		ConveyorBeltNode.isOperational = true;
		ConveyorBeltNode.beltRotation = conveyorBeltModelSerializeable.beltRotation;
        ConveyorBeltNode.conveyorBeltNodeType = conveyorBeltModelSerializeable.conveyorBeltNodeType;
        // A saved Escalator type is loaded as UndergroundBelt.
        if (conveyorBeltModelSerializeable.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Escalator)
            ConveyorBeltNode.conveyorBeltNodeType = Enums.ConveyorBeltNodeType.UndergroundBelt;
		ConveyorBeltNode.conveyorBeltSortingSetting = conveyorBeltModelSerializeable.conveyorBeltSortingSetting;
		ConveyorBeltNode.hasDivertedCargo = conveyorBeltModelSerializeable.hasDivertedCargo;
	}
}
