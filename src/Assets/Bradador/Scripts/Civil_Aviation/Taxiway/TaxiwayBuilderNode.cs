/*
 * Builds the visual tile for one taxiway grid node. Once its placeable object reports it placed,
 * the node registers with TaxiwayController, finds the eight surrounding nodes, sets its ground
 * sprite and adds one marking piece chosen from which neighbours exist. SetConnectorPosition lays
 * out the eight neighbour positions around connector, GetConnectors turns them into node
 * references through TaxiwayController, and UpdatePiece copies those into the named direction
 * fields before clearing and rebuilding the children under the Sprite renderer. worldPosition is
 * the shared key: each node compares a neighbour's worldPosition with its own computed positions,
 * so it has to be set before the node registers and before neighbours update.
 */
using UnityEngine;

// CENTER POINT OF A 3 X 3 MATRIX
// THIS ROTATES THE ARROWS, SURFACES, LIGHTS
// ALL CHILDREN

public class TaxiwayBuilderNode : MonoBehaviour, IBuilderObject, IObserverOnPlaced
{
    /// <summary>
    /// Filled by SetConnectorPosition column by column: the left column from bottom to top, then
    /// below and above in the middle, then the right column. Each index matches the connectors
    /// array and the named connection fields.
    /// </summary>
    private Vector2[] vectorArray;  // to hold all 8 positions in relation to this object

    /// <summary>
    /// Parallel to vectorArray: slot i holds the node found at vectorArray[i], or null when no node
    /// matches that position exactly.
    /// </summary>
    private TaxiwayBuilderNode[] connectors;
    /// <summary>
    /// Its position is the node centre used for neighbour lookups and for worldPosition;
    /// UpdatePiece does nothing while it is unassigned.
    /// </summary>
    public Transform connector;
    /// <summary>
    /// Grid step between neighbouring nodes, copied from TrafficController.globalRoadNodeOffset in
    /// Awake; every neighbour position lies a multiple of it away from the centre.
    /// </summary>
    private float offset;
    /// <summary>
    /// Gates both the lookup of the Sprite child in Awake and all sprite and marking work in
    /// UpdatePiece.
    /// </summary>
    public bool enableBuilder;
    /// <summary>
    /// Rounded position of connector; neighbours match this node only when their computed position
    /// equals this value.
    /// </summary>
    public Vector2 worldPosition;
    /// <summary>
    /// Read by neighbouring nodes: on non-concrete tiles, a neighbour whose type is
    /// StructureType.Runway triggers the runway side markings.
    /// </summary>
    public Enums.StructureType structureType;
    public Enums.FoundationType foundationType;
    /// <summary>
    /// Named views of connectors[0..7], reassigned on each UpdatePiece; Front is the cell above (y
    /// + offset) and Back the cell below.
    /// </summary>
    TaxiwayBuilderNode connectionBottomLeft;
    TaxiwayBuilderNode connectionLeft;
    TaxiwayBuilderNode connectionTopLeft;
    TaxiwayBuilderNode connectionBack;
    TaxiwayBuilderNode connectionFront;
    TaxiwayBuilderNode connectionBottomRight;
    TaxiwayBuilderNode connectionRight;
    TaxiwayBuilderNode connectionTopRight;

    /// <summary>
    /// Nodes two steps away along each axis, looked up in GetConnectors directly at unrounded
    /// positions taken from transform.position.
    /// </summary>
    TaxiwayBuilderNode connectionFront2;
    TaxiwayBuilderNode connectionRight2;
    TaxiwayBuilderNode connectionBack2;
    TaxiwayBuilderNode connectionLeft2;

    // for tiles
    private SpriteRenderer foundation;
    /// <summary>
    /// Holds the last marking piece instantiated. The runway checks also use it as scratch, where
    /// null means no piece was chosen.
    /// </summary>
    private GameObject obj;

    // subscribe
    public PlaceableObject plo;

    // Use this for initialization
    void Awake() 
    {
        // Both arrays are allocated once here with eight slots and are overwritten in place on
        // every update.
        vectorArray = new Vector2[8];
        connectors = new TaxiwayBuilderNode[8];

        if(enableBuilder)
        {
            // foundation is resolved only for buildable nodes; on other nodes the child cleanup in
            // UpdatePiece ends in its catch block.
            foundation = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        }

        if(plo != null)
        {
            // Registers this node so NotifyOnPlaced runs when the object is placed.
            plo.SubscribeToPlaced(this);
        }

        offset = TrafficController.globalRoadNodeOffset;
    }

    void Start()
    {
        // Sets worldPosition early so neighbours can compare against it before this node is
        // placed.
        SetWorldPos();
    }

    public void NotifyOnPlaced()
    {
        // Clears stale neighbours, refreshes worldPosition and registers before rebuilding, so
        // lookups made by this node and by later-updated neighbours see its current position.
        ResetConnection();
        SetWorldPos();
        //contruct node;
        TaxiwayController.Instance.AddToTaxiwayBuilderList(this);
        UpdatePiece();
    }

    /// <summary>
    /// Same preparation as NotifyOnPlaced without rebuilding the tile; the markings only change on
    /// a later UpdatePiece call.
    /// </summary>
    public void ResetAndAddToList()
    {
        ResetConnection();
        SetWorldPos();
        TaxiwayController.Instance.AddToTaxiwayBuilderList(this);
    }

    public void SetBuilderPiece(Enums.BuilderPieceType _pieceType, int rotation) {}

    public void UpdatePiece()
    {
        // Without connector no neighbour positions can be computed, so the tile keeps its previous
        // markings.
        if(connector == null)
            return;

        // get 8 vectors of the current connector position and
        SetConnectorPosition();

        // loop through added voctors and assign them to their rispective connectors
        GetConnectors();

        // set connectors
        connectionBottomLeft = connectors[0]; 
        // Index order follows SetConnectorPosition. With offset 1 at (5,5), before rounding, slot
        // 0 is (4,4), slot 1 (4,5), slot 3 (5,4), slot 4 (5,6), slot 6 (6,5) and slot 7 (6,6).
        connectionLeft = connectors[1];
        connectionTopLeft = connectors[2];
        connectionBack = connectors[3];
        connectionFront = connectors[4];
        connectionBottomRight = connectors[5];
        connectionRight = connectors[6];
        connectionTopRight = connectors[7];


        // find tiles foundaiton for all connectors
        // this blanks out all taxiway sprite images
        try {
        // Destroy is deferred to the end of the frame, so childCount stays fixed and index i
        // reaches every old child; the catch covers a missing foundation renderer.
        for (int i = 0; i < foundation.transform.childCount; i++)
        {
            Destroy(foundation.transform.GetChild(i).gameObject);
        }
        }catch{

        }

        // create road systems on taxiway tiles
        if(enableBuilder)  // if the taxiway tile can be built on, then do the follow, build the cool things on the taxiway tiles
        {
            // The ground sprite is reset before any marking, so the surface matches foundationType
            // even when no marking pattern matches below.
            SetFoundation(foundationType);
            
            // Unity object references test false when null or destroyed. Each pattern returns
            // after placing one piece, so the first match wins. Every concrete case places
            // grassTaxiwayMarkingEdge unrotated, and a tile matching no pattern, such as one with
            // all eight neighbours present, gets no marking.
            if(foundationType == Enums.FoundationType.Concrete)  // create rose markings but only on concrete
            {
                #region Rose Markings
                // for Straight Pieces
                // TOP STRAIGGHT v
                if(connectionFront && !connectionRight && connectionBack && connectionLeft)
                {
                    // Straight cases: exactly one side neighbour is missing.
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0);
                    return;
                }

                // RIGHT STRAIGGHT --> 
                if(connectionFront && connectionRight && connectionBack && !connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0);
                    return;
                }

                // BOTTOM STRAIGGHT ^
                if(!connectionFront && connectionRight && connectionBack && connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0);
                    return;
                }

                // LEFT STRAIGGHT <--
                if(connectionFront && connectionRight && !connectionBack && connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                    return;
                }

                // Inner corners in the busy areas
                if(connectionFront && connectionRight && connectionBack && connectionLeft)
                {
                    #region INNER

                    // Inner corners: all four sides are present and exactly one diagonal is
                    // missing.
                    if(!connectionTopRight && connectionBottomRight && connectionBottomLeft && connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                        return;
                    }
                    else if(connectionTopRight && !connectionBottomRight && connectionBottomLeft && connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                        return;
                    }
                    else if(connectionTopRight && connectionBottomRight && !connectionBottomLeft && connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                        return;
                    }
                    else if(connectionTopRight && connectionBottomRight && connectionBottomLeft && !connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                        return;
                    }

                    #endregion
                }

                #region OUTER
                // outer corners at the end of the taxiways
                // FACING TOP RIGHT
                if(!connectionFront && !connectionRight && connectionBack && connectionLeft)
                {
                    // Outer corners: two adjacent sides are missing.
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                    return;
                }

                // FACING BOTTOM RIGHT
                if(!connectionFront && connectionRight && connectionBack && !connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                    return;
                }

                // FACING TOP LEFT
                if(connectionFront && connectionRight && !connectionBack && !connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                    return;
                }

                // FACING BOTTOM LEFT
                if(connectionFront && !connectionRight && !connectionBack && connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.grassTaxiwayMarkingEdge, 0); 
                    return;
                }
                #endregion
            }
            #endregion
            else // if on asphalt, markings only shows in busy areas
            {
                #region STRAIGHT ORIENTATION MARKINGS

                // off airport runway side markings
                obj = null;

                // Runway sides are tested in the order front, right, back, left. A runway
                // neighbour with neither flanking side present leaves obj null and falls through
                // to the next side, then to the ordinary markings. Example: a runway in front with
                // the right present and the left missing gives runwayMarkingEdgeFlipped at 0°.
                if(connectionFront && connectionFront.structureType == Enums.StructureType.Runway)
                {
                    if(connectionRight && connectionLeft)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarking, transform.position, transform.rotation); // thick stripe
                    else if(connectionRight && !connectionLeft)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdgeFlipped, transform.position, transform.rotation); // right
                    else if(!connectionRight && connectionLeft)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdge, transform.position, transform.rotation);
                    
                    if(obj != null)
                    {
                        obj.transform.SetParent(foundation.transform);
                        // The world rotation is set after parenting, so the piece faces the runway
                        // neighbour whatever this node's own rotation is: 0 for front, 270 right,
                        // 180 back, 90 left.
                        obj.transform.eulerAngles = new Vector3(0,0,0);
                        return;
                    }
                }
                
                if(connectionRight && connectionRight.structureType == Enums.StructureType.Runway)
                {
                    // Here the flanks are front and back; front-only picks the plain edge, the
                    // reverse of the pairing in the front-runway case.
                    if(connectionFront && connectionBack)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarking, transform.position, transform.rotation); // thick stripe
                    else if(connectionFront && !connectionBack)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdge, transform.position, transform.rotation); // right
                    else if(!connectionFront && connectionBack)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdgeFlipped, transform.position, transform.rotation);
                    if(obj != null)
                    {
                        obj.transform.SetParent(foundation.transform);
                        obj.transform.eulerAngles = new Vector3(0,0,270);
                        return;
                    }
                }

                if(connectionBack && connectionBack.structureType == Enums.StructureType.Runway)
                {
                    if(connectionRight && connectionLeft)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarking, transform.position, transform.rotation); // thick stripe
                    else if(connectionRight && !connectionLeft)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdge, transform.position, transform.rotation); // right
                    else if(!connectionRight && connectionLeft)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdgeFlipped, transform.position, transform.rotation);
                    if(obj != null)
                    {
                        obj.transform.SetParent(foundation.transform);
                        obj.transform.eulerAngles = new Vector3(0,0,180);
                        return;
                    }
                }

                if(connectionLeft && connectionLeft.structureType == Enums.StructureType.Runway)
                {
                    if(connectionFront && connectionBack)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarking, transform.position, transform.rotation); // thick stripe
                    else if(connectionFront && !connectionBack)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdgeFlipped, transform.position, transform.rotation); // right
                    else if(!connectionFront && connectionBack)
                        obj = Instantiate(DataPlaceholderStructures.Instance.runwayMarkingEdge, transform.position, transform.rotation);
                    if(obj != null)
                    {
                        obj.transform.SetParent(foundation.transform);
                        obj.transform.eulerAngles = new Vector3(0,0,90);
                        return;
                    }
                }

                // BUSY STRAIGGHT MARKINGS
                // TOP STRAIGGHT v
                if(connectionFront && !connectionRight && connectionBack && connectionLeft)
                {
                    // Rotation follows the missing side: right missing gives 180, left 0, front
                    // 270 and back 90.
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingEdge, 180);
                    return;
                }

                // RIGHT STRAIGGHT --> 
                if(connectionFront && connectionRight && connectionBack && !connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingEdge, 0);
                    return;
                }

                // BOTTOM STRAIGGHT ^
                if(!connectionFront && connectionRight && connectionBack && connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingEdge, 270);
                    return;
                }

                // LEFT STRAIGGHT <--
                if(connectionFront && connectionRight && !connectionBack && connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingEdge, 90);
                    return;
                }

                // Inner corners in the busy areas
                // this is the inner connector corners
                if(connectionFront && connectionRight && connectionBack && connectionLeft)
                {
                    #region INNER

                    // The missing diagonal picks the inner-corner rotation: top-right 90,
                    // bottom-right 0, bottom-left 270, top-left 180.
                    if(!connectionTopRight && connectionBottomRight && connectionBottomLeft && connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingInnerCorner, 90);
                        return;
                    }
                    else if(connectionTopRight && !connectionBottomRight && connectionBottomLeft && connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingInnerCorner, 0);
                        return;
                    }
                    else if(connectionTopRight && connectionBottomRight && !connectionBottomLeft && connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingInnerCorner, 270);
                        return;
                    }
                    else if(connectionTopRight && connectionBottomRight && connectionBottomLeft && !connectionTopLeft)
                    {
                        InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingInnerCorner, 180);
                        return;
                    }
                    #endregion
                }

                #region OUTER
                // outer corners at the end of the taxiways
                // FACING TOP RIGHT
                if(!connectionFront && !connectionRight && connectionBack && connectionLeft)
                {
                    // Outer rotation by missing pair: front and right give 270, front and left 0,
                    // back and left 90, back and right 180.
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingOuterCorner, 270);
                    return;
                }

                // FACING BOTTOM RIGHT
                if(!connectionFront && connectionRight && connectionBack && !connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingOuterCorner, 0);
                    return;
                }

                // FACING TOP LEFT
                if(connectionFront && connectionRight && !connectionBack && !connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingOuterCorner, 90);
                    return;
                }

                // FACING BOTTOM LEFT
                if(connectionFront && !connectionRight && !connectionBack && connectionLeft)
                {
                    InstantiateTaxiwayPiece(DataPlaceholderStructures.Instance.taxiwayMarkingOuterCorner, 180);
                    return;
                }
                #endregion
                #endregion
            }
        }
    }

    public void GetConnectors()
    {
        // convert vector to nodes

        for (int i = 0; i < vectorArray.Length; i++)
        {
            Vector2 val = vectorArray[i];
            // Clearing first keeps a slot null unless this pass finds an exact match, so removed
            // neighbours do not linger.
            connectors[i] = null;

            TaxiwayBuilderNode node = TaxiwayController.Instance.GetBuilderNodeAtPostion(Utils.RoundVectorByValue(val, 0.5f));

            if(node == null)
                continue;

            // Only a returned node whose stored worldPosition equals val is kept, which ties the
            // match to the rounded position each node stores.
            if(node.worldPosition == val)
            {
                connectors[i] = node;
            }
        }

        // connectors for a taxiway speed limit roads
        Vector2 connectFront2 = new Vector2(transform.position.x, transform.position.y + offset * 2);
        Vector2 connectRight2 = new Vector2(transform.position.x + offset * 2, transform.position.y);
        Vector2 connectBack2 = new Vector2(transform.position.x, transform.position.y - offset * 2);
        Vector2 connectLeft2 = new Vector2(transform.position.x - offset * 2, transform.position.y);

        // Probes two steps out from transform.position, unrounded: with offset 1 at (5,5) these
        // are (5,7), (7,5), (5,3) and (3,5).
        connectionFront2 = TaxiwayController.Instance.GetBuilderNodeAtPostion(connectFront2);
        connectionRight2 = TaxiwayController.Instance.GetBuilderNodeAtPostion(connectRight2);
        connectionBack2 = TaxiwayController.Instance.GetBuilderNodeAtPostion(connectBack2);
        connectionLeft2 = TaxiwayController.Instance.GetBuilderNodeAtPostion(connectLeft2);
    }


    private void InstantiateTaxiwayPiece(GameObject type, int rotation)
    {
        // Spawns at the node's pose under foundation, then overwrites the world rotation with z =
        // rotation, so the angle is absolute rather than added to the parent's; foundation must be
        // set.
        obj = Instantiate(type, transform.position, transform.rotation);
        obj.transform.SetParent(foundation.transform);
        obj.transform.eulerAngles = new Vector3(0,0,rotation);
    }

    private void SetFoundation(Enums.FoundationType foundationType)
    {
        // Re-enabled on every call, so a tile hidden as grass shows again if its foundation
        // changes.
        foundation.enabled = true;

        if(foundationType == Enums.FoundationType.Concrete)
        {
            foundation.sprite = DataPlaceholder.Instance.smallConcreteSprite;
        }
        else if(foundationType == Enums.FoundationType.Asphalt)
        {
            // Asphalt picks a random sprite on each rebuild, so the texture can change whenever
            // UpdatePiece runs.
            foundation.sprite = DataPlaceholder.Instance.smallAsphaltSprites[Utils.RandomRangeI(0, DataPlaceholder.Instance.smallAsphaltSprites.Length-1)];
        }
        else
        {
            if(AirportController.Instance.enableSpriteOnGrass) {
                foundation.sprite = DataPlaceholder.Instance.smallGrassSprites[Utils.RandomRangeI(0, DataPlaceholder.Instance.smallGrassSprites.Length-1)];
            }else{
                // Disabling the renderer hides only the ground sprite; marking pieces parented
                // under it are separate objects and stay visible.
                foundation.enabled = false;
            }
        }
    }

    public void SetConnectorPosition()
    {
        int index = 0;
        // Walks the 3 x 3 block around connector with x in the outer loop and y in the inner one,
        // skipping the centre, which yields the slot order the connection fields rely on.
        for (float xVal = connector.position.x - offset; xVal <= connector.position.x + offset; xVal+= offset)
        {
            for (float yVal = connector.position.y - offset; yVal <= connector.position.y + offset; yVal+= offset)
            {
                
                if(xVal == connector.position.x && yVal == connector.position.y)
                    continue;
                
                // Keeps writes within the eight slots if the centre comparison does not match
                // after float stepping.
                if(index > 7)
                    break;

                // Rounded with the same call as SetWorldPos, so GetConnectors can compare
                // positions for equality.
                vectorArray[index] = Utils.RoundVectorByValue(new Vector2(xVal, yVal), 0.5f);

                index++;
            }
        }
    }

    public void SetWorldPos()
    {
        worldPosition = Utils.RoundVectorByValue(connector.position, 0.5f);
    }

    private void ResetConnection()
    {
        // Clears all twelve neighbour references; connectors and vectorArray keep their old values
        // until the next UpdatePiece overwrites them.
        connectionBottomLeft = null;
        connectionLeft = null;
        connectionTopLeft = null;
        connectionBack = null;
        connectionFront = null;
        connectionBottomRight = null;
        connectionRight = null;
        connectionTopRight = null;

        connectionFront2 = null;
        connectionRight2 = null;
        connectionBack2 = null;
        connectionLeft2 = null;
    }
}
