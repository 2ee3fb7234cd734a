/*
 * Handles a fuel tank that has to be attached to a nearby fuel depot of the same fuel type. While
 * the tank is being positioned, a coroutine looks for the nearest eligible depot each frame and
 * records its reference ID. Placing the tank registers it with that depot, and removing it
 * detaches it. Two particle lines between tank and depot show fuel flow. They run only when the
 * tank is built and the depot is activated, and their colour, speed and rate switch between idle
 * and flowing values by transit direction. The serializable class carries the fuel model and depot
 * ID so a loaded tank can re-link and redraw its fuel signs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save data for a tank; the depot link is kept as a reference ID, not an object, and is looked up
/// again through GetParentFuelDepot after loading.
/// </summary>
[Serializable]
public class AttachableFuelTankSerializable : PlaceableStructureSerializable {
    public FuelTankModel fuelTank;
    public string parentFuelDepotReferenceID;

    public void SetObjectForSerializer(AttachableFuelTankController attachableFuelTank) {
        base.SetObjectForSerializer(attachableFuelTank);
        fuelTank = attachableFuelTank.fuelTank;
        parentFuelDepotReferenceID = attachableFuelTank.parentFuelDepotReferenceID;
    }
}

public class AttachableFuelTankController : PlaceableStructure, IObserverOnPlaced,IVariation {
    /// <summary>
    /// Link to the owning depot, resolved by a BuildingController lookup on every
    /// GetParentFuelDepot call; set while the tank is being positioned or from save data.
    /// </summary>
    public string parentFuelDepotReferenceID;
    SpriteRenderer fuelTypeSign1Sprite, fuelTypeSign2Sprite;
    Transform outFLowLinePoint, inFlowLinePoint;
    ParticleSystem outFlowLine, inFlowLine;
    Color outFlowColor, inFlowColor;
    public Color idleColor;
    /// <summary>
    /// Idle values are read from the out-flow particle settings in Awake, while flow values are
    /// constants set there.
    /// </summary>
    float flowSpeed, idleSpeed, flowLifetime, idleLifetime, flowEmissionRate, idleEmissionRate;

    [Space]
    [Header("--- Attachable Fuel Tank Controller ---")]
    public FuelTankModel fuelTank = new FuelTankModel();

    private void Awake() {
        base.Awake();
        fuelTypeSign1Sprite = spriteTransform.Find("Signs").Find("FuelTypeSign1").GetComponent<SpriteRenderer>();
        fuelTypeSign2Sprite = spriteTransform.Find("Signs").Find("FuelTypeSign2").GetComponent<SpriteRenderer>();
        outFLowLinePoint = transform.Find("LocationPoints").Find("OutFlowLinePoint").transform;
        inFlowLinePoint = transform.Find("LocationPoints").Find("InFlowLinePoint").transform;
        outFlowLine = transform.Find("Particles").Find("OutFlowLine").GetComponent<ParticleSystem>();
        inFlowLine = transform.Find("Particles").Find("InFlowLine").GetComponent<ParticleSystem>();

        // Both lines start hidden and are shown only through ToggleFuelLines.
        outFlowLine.EnableEmission(false);
        inFlowLine.EnableEmission(false);

        var outFlowLineMainModule = outFlowLine.main;
        var inFlowLineMainModule = inFlowLine.main;

        // Each line keeps its own flowing colour from its particle settings, while the idle colour
        // comes from the shared inspector field.
        outFlowColor = outFlowLineMainModule.startColor.color;
        inFlowColor = inFlowLineMainModule.startColor.color;

        // Idle speed, lifetime and rate come from the out-flow line only and are later applied to
        // both lines.
        idleSpeed = outFlowLineMainModule.startSpeed.constant;
        idleLifetime = outFlowLineMainModule.startLifetime.constant;
        idleEmissionRate = outFlowLine.emission.rateOverTime.constantMax;

        flowSpeed = 10;
        flowLifetime = 2;
        flowEmissionRate = 10;

        // Registers this object so NotifyOnPlaced runs after placement.
        SubscribeToPlaced(this);
    }

    public void Start() {
        base.Start();
        // Starts the per-frame depot search, which runs until the tank is placed.
        StartCoroutine(WaitForAttachableFuelTankPlacement());
    }

    public void NotifyOnPlaced() {
        // Lines run only for a built tank whose parent depot exists and is activated, so a placed
        // but unbuilt tank keeps them off.
        if (GetParentFuelDepot() != null && isBuilt) {
            ToggleFuelLines(GetParentFuelDepot().isActivated);
        } else {
            ToggleFuelLines(false);
        }
    }

    public override void ChangeToPlaced(bool setFolder) {
        // Attaches to the depot after the base placement step, and only when the stored ID
        // resolves to an existing depot.
        base.ChangeToPlaced(setFolder);
        if (GetParentFuelDepot() != null) {
            GetParentFuelDepot().AttachFuelTank(this);
        }
    }

    public override void ChangeToBuilt(bool activateOnBuild) {
        base.ChangeToBuilt(activateOnBuild);
        // Expects the parent depot to be set here, because its activation state decides whether
        // the lines show.
        ToggleFuelLines(GetParentFuelDepot().isActivated);
    }

    public override void ToggleActivation(bool status) {
        // Without a parent depot the tank is forced inactive, whatever status is requested.
        if (GetParentFuelDepot() != null) {
            base.ToggleActivation(status);
            ToggleFuelLines(status);
        } else {
            base.ToggleActivation(false);
            ToggleFuelLines(false);
        }
    }

    /// <summary>
    /// Returns the nearest Fuel Depot
    /// with the same fuel type available for attaching this fuel tank.
    /// </summary>
    public FuelDepotController GetNearestFuelDepot(Vector3 refPosition) {
        // Basic and advanced depots are searched together, and depots with another fuel type are
        // skipped.
        List<PlaceableStructure> allFuelDepots = new List<PlaceableStructure>();
        allFuelDepots.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.BasicFuelDepot));
        allFuelDepots.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.AdvancedFuelDepot));

        FuelDepotController result = null;
        // Starts at 100 so any depot closer than that can win, and because of <= a later depot
        // wins a tie. Example: matching depots at 15 and 30 units give the one at 15, which passes
        // the 20-unit cap below. A single depot at 25 is found but then rejected.
        float closestDistance = 100, dist;

        for (int i = 0; i < allFuelDepots.Count; i++) {
            FuelDepotController fuelDepot = allFuelDepots[i] as FuelDepotController;
            if (fuelDepot.GetDepotFuelType() != GetTankFuelType()) {
                continue;
            }
            if (fuelDepot != null) {
                Vector3 depotPos = fuelDepot.transform.position;
                dist = Vector3.Distance(depotPos, refPosition);
                if (dist <= closestDistance) {
                    closestDistance = dist;
                    result = fuelDepot;
                }
            }
        }
        // Also returns null when no matching depot exists, because the distance then stays at 100.
        if (closestDistance > 20) {
            return null;
        }
        // If the nearest depot cannot take another tank, the result is null and there is no
        // fallback to the next closest depot.
        if (result != null && !result.CanAttatchTank()) {
            return null;
        }

        return result;
    }

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText) {
        // Unity's overloaded equality reports a destroyed component as null, so a destroyed tank
        // is never in a legal position.
        if (this == null) {
            return false;
        }

        // Depot range is checked from the tank's current position, not from positionArray, and
        // this check runs before the base placement rules.
        if (GetNearestFuelDepot(transform.position) == null) {
            helperText = "TOO FAR FROM FUEL DEPOT";
            return false;
        }

        return base.IsLegalPosition(positionArray, ref helperText);
    }

    IEnumerator WaitForAttachableFuelTankPlacement() {
        // Waits one frame before the first search.
        yield return null;
        FuelDepotController fuelDepot = GetNearestFuelDepot(transform.position);
        // Runs every frame until isPlaced; when no depot is in range, the last found ID is kept,
        // not cleared.
        while (!isPlaced) {
            fuelDepot = GetNearestFuelDepot(transform.position);
            if (fuelDepot != null) {
                Vector3[] allPosition = Utils.GetAllPositionsBetween(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position);
                string helperText = string.Empty;
                // The return value and helper text are not read here; the call only re-runs the
                // legality check.
                IsLegalPosition(allPosition, ref helperText);
                //NOTE: Assign here the Attachable tank parent depot to make it able to be placed as a whole unit
                parentFuelDepotReferenceID = fuelDepot.GetReferenceID();
            }
            yield return null;

        }
    }

    /// <summary>
    /// Remove the Attachable Tank object from the world
    /// </summary>
    public override void Remove() {
        // Detaches from the depot first, while the tank object still exists.
        if (GetParentFuelDepot() != null) {
            GetParentFuelDepot().DetachFuelTank(this);
        }
        base.Remove();
    }

    public Enums.FuelType GetTankFuelType() {
        return fuelTank.fuelType;
    }

    public FuelDepotController GetParentFuelDepot() {
        return Singleton<BuildingController>.Instance.GetObjectByReferenceID<FuelDepotController>(parentFuelDepotReferenceID);
    }

    /// <summary>
    /// Showing the lines requires a parent depot, because both lines are aimed at it.
    /// </summary>
    public void ToggleFuelLines(bool status) {
        if (status) {
            outFlowLine.transform.position = outFLowLinePoint.position;
            // The out-flow line starts at the tank's out-flow point and is turned toward the
            // depot; 90 degrees are added to the angle from Utils.GetAngleFromPositions.
            outFlowLine.transform.eulerAngles = new Vector3(0, 0, Utils.GetAngleFromPositions(outFlowLine.transform.position, GetParentFuelDepot().transform.position).z + 90);
            // The in-flow line runs the other way, from the depot toward the tank's in-flow point.
            inFlowLine.transform.position = GetParentFuelDepot().transform.position;
            inFlowLine.transform.eulerAngles = new Vector3(0, 0, Utils.GetAngleFromPositions(inFlowLine.transform.position, inFlowLinePoint.position).z + 90);
            // Lines always restart in the idle look; SetFuelLineAnimation then switches one of
            // them to flowing.
            ResetFuelLineAnimation();
            outFlowLine.EnableEmission(true);
            inFlowLine.EnableEmission(true);
        } else {
            outFlowLine.EnableEmission(false);
            inFlowLine.EnableEmission(false);
        }

    }

    /// <summary>
    /// Loading makes the in-flow line flow and leaves the out-flow line idle, and Unloading does
    /// the opposite. Any other direction leaves the settings unchanged.
    /// </summary>
    public void SetFuelLineAnimation(Enums.TransitDirection transitDirection) {
        var outFlowLineMainModule = outFlowLine.main;
        var inFlowLineMainModule = inFlowLine.main;

        //NOTE: When the transit direction is on "Loading/Toward FuelDepot/inFlowLine"
        if (transitDirection == Enums.TransitDirection.Loading) {
            outFlowLineMainModule.startColor = idleColor;
            inFlowLineMainModule.startColor = inFlowColor;

            outFlowLineMainModule.startSpeed = idleSpeed;
            inFlowLineMainModule.startSpeed = flowSpeed;

            outFlowLineMainModule.startLifetime = idleLifetime;
            inFlowLineMainModule.startLifetime = flowLifetime;

            outFlowLine.SetEmissionRate(idleEmissionRate);
            inFlowLine.SetEmissionRate(flowEmissionRate);
        }

        //NOTE: When the transit directions is on "Unloading/From FuelDepot/outFlowLine"
        else if (transitDirection == Enums.TransitDirection.Unloading) {
            outFlowLineMainModule.startColor = outFlowColor;
            inFlowLineMainModule.startColor = idleColor;

            outFlowLineMainModule.startSpeed = flowSpeed;
            inFlowLineMainModule.startSpeed = idleSpeed;

            outFlowLineMainModule.startLifetime = flowLifetime;
            inFlowLineMainModule.startLifetime = idleLifetime;

            outFlowLine.SetEmissionRate(flowSpeed);
            inFlowLine.SetEmissionRate(idleEmissionRate);
        }
    }

    /// <summary>
    /// Puts both lines back on the idle colour, speed, lifetime and rate cached in Awake.
    /// </summary>
    public void ResetFuelLineAnimation() {
        var outFlowLineMainModule = outFlowLine.main;
        var inFlowLineMainModule = inFlowLine.main;

        outFlowLineMainModule.startColor = idleColor;
        inFlowLineMainModule.startColor = idleColor;

        outFlowLineMainModule.startSpeed = idleSpeed;
        inFlowLineMainModule.startSpeed = idleSpeed;

        outFlowLineMainModule.startLifetime = idleLifetime;
        inFlowLineMainModule.startLifetime = idleLifetime;

        outFlowLine.SetEmissionRate(idleEmissionRate);
        inFlowLine.SetEmissionRate(idleEmissionRate);
    }

    /// <summary>
    /// Stores the type and shows the matching icon on both signs; a type without a case keeps the
    /// previous sprites.
    /// </summary>
    public void SetTankFuelType(Enums.FuelType fuelType) {
        fuelTank.fuelType = fuelType;
        switch (fuelType) {
            case Enums.FuelType.Avgas100LL:
                fuelTypeSign1Sprite.sprite = Singleton<DataPlaceholder>.Instance.AVGAS100LLIcon;
                fuelTypeSign2Sprite.sprite = Singleton<DataPlaceholder>.Instance.AVGAS100LLIcon;
                break;
            case Enums.FuelType.JetA1:
                fuelTypeSign1Sprite.sprite = Singleton<DataPlaceholder>.Instance.JetA1Icon;
                fuelTypeSign2Sprite.sprite = Singleton<DataPlaceholder>.Instance.JetA1Icon;
                break;
        }
    }

    /// <summary>
    /// Index 0 is Avgas 100LL and 1 is Jet-A1, matching the Variations list; any other index does
    /// nothing.
    /// </summary>
    public void SetVariation(int index) {
        switch (index) {
            case 0:
                SetTankFuelType(Enums.FuelType.Avgas100LL);
                break;
            case 1:
                SetTankFuelType(Enums.FuelType.JetA1);
                break;
        }
    }

    /// <summary>
    /// Offers only the fuel types whose service upgrade the airport owns, so with neither upgrade
    /// the array is empty.
    /// </summary>
    public Variation[] Variations {
        get {
            List<Variation> variationList = new List<Variation>();
            if (Singleton<AirportController>.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade)) {
                variationList.Add(new Variation(0, DataPlaceholderUI.Instance.avgasIcon, "Avgas 100ll"));
            }
            if (Singleton<AirportController>.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade)) {
                variationList.Add(new Variation(1, DataPlaceholderUI.Instance.jetA1Icon, "Jet-A1"));
            }


            return variationList.ToArray();
        }
    }

    /// <summary>
    /// Restores the base state first; SetTankFuelType then redraws the sign sprites for the loaded
    /// type.
    /// </summary>
    public void SetObjectFromSerializer(AttachableFuelTankSerializable attachableFuelTank) {
        base.SetObjectFromSerializer(attachableFuelTank);

        fuelTank = attachableFuelTank.fuelTank;
        parentFuelDepotReferenceID = attachableFuelTank.parentFuelDepotReferenceID;
        SetTankFuelType(attachableFuelTank.fuelTank.fuelType);
    }
}
