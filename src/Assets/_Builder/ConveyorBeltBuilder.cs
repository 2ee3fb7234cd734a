/*
 * Sets how one conveyor belt tile looks, using the connector status and neighbours that
 * ConveyorBeltNodeAttacher reports to pick belt and arrow sprites, angles and mirroring. Awake
 * caches the attacher and the child renderers and subscribes to the plo. Start restores a saved
 * belt type and then runs UpdatePiece. UpdatePiece refreshes connectors, chooses a piece, corrects
 * arrows on turns, and can make an underground belt into an escalator with a child cover. The
 * attacher's node is shared state whose type and beltRotation are read and written throughout.
 */
using JetBrains.Annotations;
using UnityEngine;
using static Enums;
using Nodes;
using static Utils;

//the same if statements were added because the enums
//are two different types and intellisense might not
//be able to see them ass same.
[RequireComponent(typeof(ConveyorBeltNodeAttacher))]
public class ConveyorBeltBuilder : Builder, IBuilderObject, IObserverOnPlaced
{
    /// <summary>
    /// Guaranteed by RequireComponent, so the GetComponent call in Awake finds it.
    /// </summary>
    private ConveyorBeltNodeAttacher conveyorBeltNodeAttacher;
    /// <summary>
    /// Public, but Awake overwrites it with the renderer on the child named "Sprite".
    /// </summary>
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer arrowSpriteRenderer;

    private void Awake()
    {
        // Allocates the base direction arrays before anything else here runs.
        base.Awake();
        conveyorBeltNodeAttacher = GetComponent<ConveyorBeltNodeAttacher>();
        // transform.Find returns null when no such child exists, so a prefab without "Sprite" or
        // "ArrowSprite" children throws here.
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        // GetComponentInChildren also checks the ArrowSprite object itself before its children.
        arrowSpriteRenderer = transform.Find("ArrowSprite").GetComponentInChildren<SpriteRenderer>();

        // Subscription happens only when a plo exists; otherwise a message is logged and setup
        // continues.
        if (conveyorBeltNodeAttacher.plo != null)
            conveyorBeltNodeAttacher.plo.SubscribeToPlaced(this);
        else
            Debug.Log("Plo not found for " + gameObject);
    }

    private void Start()
    {
        // Base Start fills vectorArray from the current position and offset.
        base.Start();

        // A tile rebuilt from saved data re-applies its stored type here so underground or tilt
        // tray styling exists before UpdatePiece picks sprites.
        if (conveyorBeltNodeAttacher.plo.spawnFromSerializable)
            SetConveyorBeltByType(conveyorBeltNodeAttacher.conveyorBeltNode.conveyorBeltNodeType);

        // Runs on every tile at start, so a freshly spawned tile sets its own piece from its
        // current neighbours.
        UpdatePiece();
    }

    //these methods are for the observer pattern.
    //this script listens to the Plo
    public void NotifyOnPlaced()
    {
    }

    /// <summary>
    /// Sets conveyor belt node type.
    /// Can have enum name "Overground, Underground, TiltTray, Escalator."
    /// </summary>
    /// <param name="type"></param>
    public void SetConveyorBeltByType(ConveyorBeltNodeType type)
    {
        // The type is stored before the switch, so Overground and Escalator are recorded even
        // though this method changes no visuals for them.
        conveyorBeltNodeAttacher.conveyorBeltNode.conveyorBeltNodeType = type;
        switch (type)
        {
            case ConveyorBeltNodeType.OvergroundBelt: // this is not in use so all overground conveyor belts are default
                break;
            // Escalator has no case here; it is only reached through SetConveyorBeltEscalator.
            case ConveyorBeltNodeType.UndergroundBelt:
                SetUndergroundConveyorBelt();
                break;
            case ConveyorBeltNodeType.TiltTray:
                SetConveyorBeltTiltTray();
                break;
        }
    }

    private void SetUndergroundConveyorBelt()
    {
        //we dont want people on the underground conveyor belt
        conveyorBeltNodeAttacher.plo.affectsPassengerGrid = false;

        //very important that the goes to true because
        //the room might generate people that want to spawn on the maze wall
        //(when this conveyor belt is in a maze wall)
        //so if person gets true. Then we should be able to spawn on it

        conveyorBeltNodeAttacher.plo.boundary.SetAllPersonGridValue(true);

        // Clears any grid tag, together with the true value above, so cells under this belt count
        // as plain spawnable ground.
        conveyorBeltNodeAttacher.plo.boundary.SetAllPersonGridTag(GridController.untaggedString);

        // Hides the belt sprite, so only the arrow, tinted orange below, marks the underground
        // belt.
        spriteRenderer.gameObject.SetActive(false);

        arrowSpriteRenderer.color = Singleton<DataPlaceholder>.Instance.orangeColor;
    }

    private void SetConveyorBeltTiltTray()
    {
        // Tilt trays take the belt angle straight from beltRotation.z instead of the
        // connector-based angle that SetBuilderPiece applies.
        spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.conveyorBeltTiltTray;

        spriteRenderer.transform.eulerAngles =
            new Vector3(0, 0, conveyorBeltNodeAttacher.conveyorBeltNode.beltRotation.z); //set direction as default

        arrowSpriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;

        arrowSpriteRenderer.transform.eulerAngles =
            new Vector3(0, 0, conveyorBeltNodeAttacher.conveyorBeltNode.beltRotation.z);
    }

    /// <summary>
    /// Adds a child cover sprite to this tile, turns it by where the given neighbour lies, and
    /// marks this node as an escalator. Every call adds another child.
    /// </summary>
    private void SetConveyorBeltEscalator(ConveyorBeltNode conveyorBeltNode)
    {
        GameObject escalatorCover = new GameObject();
        escalatorCover.name = "EscalatorCover";
        escalatorCover.transform.SetParent(transform);
        escalatorCover.transform.localPosition = new Vector3(0, 0, 0);

        var escalatorSpriteRenderer = escalatorCover.gameObject.AddComponent<SpriteRenderer>();
        escalatorSpriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.conveyorBeltEscalatorCover;
        escalatorSpriteRenderer.sortingLayerName = "AboveObjects";
        // Drawn on the "AboveObjects" sorting layer so the cover shows over placed objects.
        escalatorSpriteRenderer.sortingOrder = -1;


        // Each condition below tests the same comparison twice, so each one just asks on which
        // side of this node the neighbour lies.
        Vector2 otherWorldPosition = (Vector2) conveyorBeltNode.worldPosition;

        //up
        if (otherWorldPosition.x < conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.x &&
            conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.x > otherWorldPosition.x)
            escalatorCover.transform.localEulerAngles = new Vector3(0, 0, 0);
        //right
        if (otherWorldPosition.y < conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.y &&
            conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.y > otherWorldPosition.y)
            escalatorCover.transform.localEulerAngles = new Vector3(0, 0, 90);


        // Angles by neighbour position: to the left 0, below 90, to the right 180, above 270.
        // Later checks win when more than one matches. If both axes are equal, the cover stays at
        // 0. Example: this node at (5,5) and the other at (6,5) gives 180.
        if (otherWorldPosition.x > conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.x &&
            conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.x < otherWorldPosition.x)
            escalatorCover.transform.localEulerAngles = new Vector3(0, 0, 180);

        if (otherWorldPosition.y > conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.y &&
            conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.y < otherWorldPosition.y)
            escalatorCover.transform.localEulerAngles = new Vector3(0, 0, 270);

        // Once this node is Escalator, the underground test in UpdatePiece fails for it, so only
        // one cover is made per tile even across later updates.
        conveyorBeltNodeAttacher.conveyorBeltNode.conveyorBeltNodeType = ConveyorBeltNodeType.Escalator;
        // Clearing the local reference leaves the cover object in place as a child of this tile.
        escalatorCover = null;

        //everytime an escalator is made we need to see if its above
        //an underground convbelt and if the conveyor belt under it
        //was selected so it can be set to be above the escalator again
        spriteRenderer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes to both the node and the attacher. The arrow is not turned here; it follows at the
    /// next SetBuilderPiece or UpdatePiece.
    /// </summary>
    public void SetRotation(Vector3 beltRotation)
    {
        conveyorBeltNodeAttacher.conveyorBeltNode.beltRotation = beltRotation;
        conveyorBeltNodeAttacher.inputConveyorBeltRotation = beltRotation;
    }

    public ConveyorBeltNode GetConveyorBeltNode()
    {
        return conveyorBeltNodeAttacher.conveyorBeltNode;
    }

    /// <summary>
    /// Tilt tray belts skip all of this so their own styling stays. Three connections map to
    /// Straight at 0 or 90 rather than to a T piece, and no connections keeps Straight at the
    /// current z angle. All four connected match no branch, so no piece is set. The braced
    /// escalator block after the chain runs in every case that gets past the tilt tray check.
    /// </summary>
    public void UpdatePiece()
    {
        // The attacher must refresh first, because the four status reads below come from it and
        // not from the base connectors array.
        GetConnectors();
        var connectionFront = conveyorBeltNodeAttacher.GetConnectorStatus(Enums.DirectionNonCompass.Front);
        var connectionRight = conveyorBeltNodeAttacher.GetConnectorStatus(Enums.DirectionNonCompass.Right);
        var connectionBack = conveyorBeltNodeAttacher.GetConnectorStatus(Enums.DirectionNonCompass.Back);
        var connectionLeft = conveyorBeltNodeAttacher.GetConnectorStatus(Enums.DirectionNonCompass.Left);

        //dont change the type of the enum because its for all belt types.
        //however one conveyor belt could be overground. and neighorboring to a TiltTray type conveyor belt
        //because of that, the overground will change to a tray tit conveyor belt
        if (enableBuilder &&
            conveyorBeltNodeAttacher.conveyorBeltNode.conveyorBeltNodeType !=
            ConveyorBeltNodeType.TiltTray)
        {
            //I turn... normal
            if (!connectionFront && connectionRight && connectionBack && !connectionLeft)
            {
                // Turn cases correct the arrow before the sprite swap, because SetBuilderPiece's
                // Turn case sets no arrow angle and so keeps the corrected arrow. Right plus back
                // gives a Turn at 0.
                CorrectConveyorBeltArrowRotation(connectionFront, connectionRight, connectionBack, connectionLeft);
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 0);
            }
            else if (connectionFront && connectionRight && !connectionBack && !connectionLeft)
            {
                CorrectConveyorBeltArrowRotation(connectionFront, connectionRight, connectionBack, connectionLeft);
                // Front plus right gives a Turn at 90, front plus left 180, and back plus left
                // 270.
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 90);
            }
            else if (connectionFront && !connectionRight && !connectionBack && connectionLeft)
            {
                CorrectConveyorBeltArrowRotation(connectionFront, connectionRight, connectionBack, connectionLeft);
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 180);
            }
            else if (!connectionFront && !connectionRight && connectionBack && connectionLeft)
            {
                CorrectConveyorBeltArrowRotation(connectionFront, connectionRight, connectionBack, connectionLeft);
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 270);
            }

            //head right
            else if (connectionFront && connectionRight && !connectionBack && connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 90);
            //head down
            else if (!connectionFront && connectionRight && connectionBack && connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 90);
            //head up
            else if (connectionFront && connectionRight && connectionBack && !connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 0);
            //head left
            else if (connectionFront && !connectionRight && connectionBack && connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 0);

            else if (connectionFront && !connectionRight && connectionBack && !connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 0);
            else if (!connectionFront && connectionRight && !connectionBack && connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 90);

            //end piece
            else if (connectionFront && !connectionRight && !connectionBack && !connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.End, 180);
            else if (!connectionFront && connectionRight && !connectionBack && !connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.End, 90);
            else if (!connectionFront && !connectionRight && connectionBack && !connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.End, 0);
            else if (!connectionFront && !connectionRight && !connectionBack && connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.End, 270);

            else if (!connectionFront && !connectionRight && !connectionBack && !connectionLeft)
                SetBuilderPiece(Enums.BuilderPieceType.Straight, (int) transform.eulerAngles.z);

            {
                //if this conveyor belt is not placed we shouldnt run this check
                //we only need to run this check if this particular convbelt is placed
                bool escalatorConveyorBeltFound = false;

                //here we check if the convbelt is already an escalator
                //if it is then we dont do snything
                if (conveyorBeltNodeAttacher.plo.isPlaced)
                {
                    // First pass: any neighbour already an escalator stops the escalator step
                    // completely. Null entries are skipped.
                    for (int i = 0; i < conveyorBeltNodeAttacher.GetAllConveyorBeltNodesNeigbours().Length; i++)
                    {
                        ConveyorBeltNode otherConveyorBeltNode =
                            conveyorBeltNodeAttacher.GetAllConveyorBeltNodesNeigbours()[i];

                        if (otherConveyorBeltNode == null)
                            continue;

                        if (otherConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Escalator)
                        {
                            escalatorConveyorBeltFound = true;
                            break;
                        }
                    }

                    // Reached only when the first pass found no escalator neighbour, and only for
                    // a placed tile.
                    if (!escalatorConveyorBeltFound)
                    {
                        //if the above was not found
                        //and the code is still here
                        //then there was not a escalator convbelt neigboring

                        for (int i = 0; i < conveyorBeltNodeAttacher.GetAllConveyorBeltNodesNeigbours().Length; i++)
                        {
                            ConveyorBeltNode otherConveyorBeltNode =
                                conveyorBeltNodeAttacher.GetAllConveyorBeltNodesNeigbours()[i];

                            if (otherConveyorBeltNode == null)
                                continue;

                            //we check if the overground conveyor belt neighbor is:
                            //1. around and parallel or next to the underground convetor belt
                            if (otherConveyorBeltNode.worldPosition.x ==
                                conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.x ||
                                otherConveyorBeltNode.worldPosition.y ==
                                conveyorBeltNodeAttacher.conveyorBeltNode.worldPosition.y)
                            {
                                // A neighbour is used only if it shares an x or y with this node;
                                // one that differs on both axes is skipped. The conversion needs
                                // this node to be underground and the neighbour to be overground.
                                if (conveyorBeltNodeAttacher.conveyorBeltNode.conveyorBeltNodeType ==
                                    ConveyorBeltNodeType.UndergroundBelt &&
                                    otherConveyorBeltNode.conveyorBeltNodeType == ConveyorBeltNodeType.OvergroundBelt)

                                    //if underground convbelt and not overground, prioritize to make placed convbelt an escalator
                                    SetConveyorBeltEscalator(otherConveyorBeltNode);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sprites change only on a placed tile, so an unplaced tile keeps its current sprites.
    /// pieceType and the belt sprite angle are set either way.
    /// </summary>
    public void SetBuilderPiece(BuilderPieceType _pieceType, int rotation)
    {
        if (conveyorBeltNodeAttacher.plo.isPlaced)
        {
            switch (_pieceType)
            {
                // Straight, End, DoubleEnd and default reset the arrow to beltRotation.z, and so
                // undo any turn correction.
                case BuilderPieceType.Straight:
                    {
                        spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.straightConveyorBeltSprite;
                        arrowSpriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0,
                            conveyorBeltNodeAttacher.conveyorBeltNode.beltRotation.z); //set direction as default
                    }
                    break;
                // The arrow angle and scale are left as they are, so the values set by
                // CorrectConveyorBeltArrowRotation remain.
                case BuilderPieceType.Turn:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.turnConveyorBeltSprite;
                    arrowSpriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                    break;
                case BuilderPieceType.End:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.endConveyorBeltSprite;
                    arrowSpriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;

                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0,
                        conveyorBeltNodeAttacher.conveyorBeltNode.beltRotation.z); //set direction as default
                    break;
                case BuilderPieceType.DoubleEnd:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.doubleEndConveyorBeltSprite;
                    arrowSpriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0,
                        conveyorBeltNodeAttacher.conveyorBeltNode.beltRotation.z); //set direction as default
                    break;

                // XTurn and TTurn land here and look like straight belts.
                default:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.straightConveyorBeltSprite;
                    arrowSpriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0,
                        conveyorBeltNodeAttacher.conveyorBeltNode.beltRotation.z); //set direction as default
                    break;
            }
        }

        pieceType = _pieceType;
        // Only the belt sprite takes the piece angle; the arrow follows beltRotation or the turn
        // correction.
        this.spriteRenderer.transform.eulerAngles = new Vector3(0, 0, rotation);
    }

    public void GetConnectors()
    {
        // Only the attacher's connector data is refreshed here; the base connectors array is not
        // written.
        conveyorBeltNodeAttacher.GetConnectors();
    }

    /// <summary>
    /// Corrects the rotation and scale of the arrow on a turn piece from the rotations of its neighbours
    /// </summary>
    /// <param name="connectionFront"></param>
    /// <param name="connectionRight"></param>
    /// <param name="connectionBack"></param>
    /// <param name="connectionLeft"></param>
    private void CorrectConveyorBeltArrowRotation(bool connectionFront, bool connectionRight, bool connectionBack,
        bool connectionLeft)
    {
        // Nothing is corrected unless the plo is a ConveyorBeltModel and is placed.
        ConveyorBeltModel plo = conveyorBeltNodeAttacher.plo as ConveyorBeltModel;

        if (plo == null)
            return;

        //if plo has been placed
        if (plo.isPlaced)
        {
            //We get the connector that has a conveyor belt
            //neigbour connection, and in the below code
            //we use this other convbelt to get its
            //rotation, so we can see if this one is facing the same way
            //or is inverted
            ConveyorBeltNode conveyorBeltNodeNeigbourFront =
                conveyorBeltNodeAttacher.GetNeigbourConveyorBeltNode(
                    Enums.DirectionNonCompass.Front); //0 is up, 1 is right, 2 is down, 3 is left            
            // Missing neighbours come back as nodes that each case checks for null before reading
            // rotations.
            ConveyorBeltNode conveyorBeltNodeNeigbourRight =
                conveyorBeltNodeAttacher.GetNeigbourConveyorBeltNode(Enums.DirectionNonCompass.Right);
            ConveyorBeltNode conveyorBeltNodeNeigbourBack =
                conveyorBeltNodeAttacher.GetNeigbourConveyorBeltNode(Enums.DirectionNonCompass.Back);
            ConveyorBeltNode conveyorBeltNodeNeigbourLeft =
                conveyorBeltNodeAttacher.GetNeigbourConveyorBeltNode(Enums.DirectionNonCompass.Left);

            //head down
            if (!connectionFront && connectionRight && connectionBack && !connectionLeft)
            {
                // Right and back connected. This returns early, leaving the arrow untouched, if
                // either neighbour is missing. All comparisons use exact float equality, so only
                // exact angles match. Back at 90 with right at 0 gives this belt rotation 0 and an
                // unmirrored arrow at 270. Right at 180 with back at 270 gives rotation 270 and an
                // arrow at 0 flipped on y.
                if (conveyorBeltNodeNeigbourBack == null || conveyorBeltNodeNeigbourRight == null) return;
                //not inverted at all
                if (conveyorBeltNodeNeigbourBack.beltRotation.z == 90 && conveyorBeltNodeNeigbourRight.beltRotation.z == 0)
                {
                    plo.SetRotation(0);
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 270);
                    arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                }
                else if (conveyorBeltNodeNeigbourRight.beltRotation.z == 180 &&
                         conveyorBeltNodeNeigbourBack.beltRotation.z == 270)
                {
                    plo.SetRotation(270);
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 0);
                    arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, -0.3f, 1);
                }
                //at least one is inverted
                //equal, but inverted
                else if (conveyorBeltNodeNeigbourBack.beltRotation.z == conveyorBeltNodeNeigbourRight.beltRotation.z)
                {
                    //if both convBelt neigbours are equal, and inverted (example 0 equals 180. or 180 equals 0)
                    if (plo.ConveyorBeltNode.beltRotation.z == 180)
                        plo.SetRotation(270);
                    else if (plo.ConveyorBeltNode.beltRotation.z == 90)
                        plo.SetRotation(0);

                    //The if statements only check for the for corners that can only be inverted. since
                    //facing down and facing left conveyor belt neigbours needs to be facing up and facing right

                    if (plo.ConveyorBeltNode.beltRotation.z == 0)
                    {
                        // Reached when both neighbours share one rotation: this belt's 180 is
                        // first set to 270 and 90 to 0, then the arrow is chosen from the rotation
                        // read back from the node. A negative scale mirrors the sprite on that
                        // axis.
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, -0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 90);
                    }
                    else if (plo.ConveyorBeltNode.beltRotation.z == 180)
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);
                    else if (plo.ConveyorBeltNode.beltRotation.z == 90)
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, -0.3f, 1);
                    else if (plo.ConveyorBeltNode.beltRotation.z == 270)
                    {
                        // Rotation 270 gets a y-flipped arrow at angle 0, the same result as the
                        // fixed 270 pattern above.
                        arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, -0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 0);
                    }
                }
                else if (conveyorBeltNodeNeigbourBack.beltRotation.z ==
                         CorrectNegativeAngleValue((int) conveyorBeltNodeNeigbourRight.beltRotation.z - 180))
                {
                }
            }
            //head right
            else if (connectionFront && connectionRight && !connectionBack && !connectionLeft)
            {
                // Front and right connected. Right at 180 with front at 90 gives rotation 90 and
                // an unmirrored arrow at 0. Front at 270 with right at 0 gives rotation 0 and an
                // arrow at 270 flipped on x.
                if (conveyorBeltNodeNeigbourRight == null || conveyorBeltNodeNeigbourFront == null) return;
                if (conveyorBeltNodeNeigbourRight.beltRotation.z == 180 &&
                    conveyorBeltNodeNeigbourFront.beltRotation.z == 90)
                {
                    plo.SetRotation(90);
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 0);
                    arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                }
                else if (conveyorBeltNodeNeigbourFront.beltRotation.z == 270 &&
                         conveyorBeltNodeNeigbourRight.beltRotation.z == 0)
                {
                    plo.SetRotation(0);
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 270);
                    arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);
                }
                //equal, but inverted
                else if (conveyorBeltNodeNeigbourRight.beltRotation.z == conveyorBeltNodeNeigbourFront.beltRotation.z)
                {
                    // With equal neighbour rotations, 270 becomes 0 and 180 becomes 90 before the
                    // arrow is chosen.
                    if (plo.ConveyorBeltNode.beltRotation.z == 270)
                        plo.SetRotation(0);
                    else if (plo.ConveyorBeltNode.beltRotation.z == 180)
                        plo.SetRotation(90);

                    if (plo.ConveyorBeltNode.beltRotation.z == 0)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, -0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 90);
                    }
                    else if (plo.ConveyorBeltNode.beltRotation.z == 180)
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, -0.3f, 1);
                    else if (plo.ConveyorBeltNode.beltRotation.z == 90)
                    {
                        // Rotation 90 mirrors the arrow on both axes at angle 180, which matches
                        // the arrow the fixed 90 pattern gets at angle 0.
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, -0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 180);
                    }
                    else if (plo.ConveyorBeltNode.beltRotation.z == 270)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 270);
                    }
                }
                else if (conveyorBeltNodeNeigbourRight.beltRotation.z ==
                         CorrectNegativeAngleValue((int) conveyorBeltNodeNeigbourFront.beltRotation.z - 180))
                {
                }
            }
            //head left
            else if (connectionFront && !connectionRight && !connectionBack && connectionLeft)
            {
                // Front and left connected. Left at 0 with front at 90 gives rotation 90 and an
                // arrow at 180 flipped on y. Front at 270 with left at 180 gives rotation 180 and
                // an unmirrored arrow at 90.
                if (conveyorBeltNodeNeigbourLeft == null || conveyorBeltNodeNeigbourFront == null) return;
                if (conveyorBeltNodeNeigbourLeft.beltRotation.z == 0 && conveyorBeltNodeNeigbourFront.beltRotation.z == 90)
                {
                    plo.SetRotation(90);
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 180);
                    arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, -0.3f, 1);
                }
                else if (conveyorBeltNodeNeigbourFront.beltRotation.z == 270 &&
                         conveyorBeltNodeNeigbourLeft.beltRotation.z == 180)
                {
                    plo.SetRotation(180);

                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 90);
                    arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                }
                else if (conveyorBeltNodeNeigbourLeft.beltRotation.z == conveyorBeltNodeNeigbourFront.beltRotation.z)
                {
                    // With equal neighbour rotations, 0 becomes 90 and 270 becomes 180. Branches
                    // that set only the scale keep whatever arrow angle was there before.
                    if (plo.ConveyorBeltNode.beltRotation.z == 0)
                        plo.SetRotation(90);
                    else if (plo.ConveyorBeltNode.beltRotation.z == 270)
                        plo.SetRotation(180);

                    if (plo.ConveyorBeltNode.beltRotation.z == 0)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);
                    }

                    else if (plo.ConveyorBeltNode.beltRotation.z == 180)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 90);
                    }

                    else if (plo.ConveyorBeltNode.beltRotation.z == 90)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 0);
                    }
                    else if (plo.ConveyorBeltNode.beltRotation.z == 270)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, -0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 270);
                    }
                }
                else if (conveyorBeltNodeNeigbourLeft.beltRotation.z ==
                         CorrectNegativeAngleValue((int) conveyorBeltNodeNeigbourFront.beltRotation.z - 180))
                {
                }
            }
            //head up
            else if (!connectionFront && !connectionRight && connectionBack && connectionLeft)
            {
                // Back and left connected. Back at 90 with left at 180 gives rotation 180 and an
                // arrow at 90 flipped on x. Left at 0 with back at 270 gives rotation 270 and an
                // unmirrored arrow at 180.
                if (conveyorBeltNodeNeigbourBack == null || conveyorBeltNodeNeigbourLeft == null) return;
                if (conveyorBeltNodeNeigbourBack.beltRotation.z == 90 && conveyorBeltNodeNeigbourLeft.beltRotation.z == 180)
                {
                    plo.SetRotation(180);
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 90);
                    arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);
                }
                else if (conveyorBeltNodeNeigbourLeft.beltRotation.z == 0 &&
                         conveyorBeltNodeNeigbourBack.beltRotation.z == 270)
                {
                    plo.SetRotation(270);
                    arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 180);
                    arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                }
                else if (conveyorBeltNodeNeigbourLeft.beltRotation.z == conveyorBeltNodeNeigbourBack.beltRotation.z)
                {
                    // With equal neighbour rotations, 0 becomes 270 and 90 becomes 180 before the
                    // arrow is chosen.
                    if (plo.ConveyorBeltNode.beltRotation.z == 0)
                        plo.SetRotation(270);
                    else if (plo.ConveyorBeltNode.beltRotation.z == 90)
                        plo.SetRotation(180);

                    if (plo.ConveyorBeltNode.beltRotation.z == 0)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, -0.3f, 1);
                    }

                    else if (plo.ConveyorBeltNode.beltRotation.z == 180)
                    {
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 90);
                    }

                    else if (plo.ConveyorBeltNode.beltRotation.z == 90)
                        arrowSpriteRenderer.transform.localScale = new Vector3(-0.3f, 0.3f, 1);

                    else if (plo.ConveyorBeltNode.beltRotation.z == 270)
                    {
                        // Rotation 270 gets the same unmirrored arrow at 180 as the fixed 270
                        // pattern above.
                        arrowSpriteRenderer.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                        arrowSpriteRenderer.transform.eulerAngles = new Vector3(0, 0, 180);
                    }
                }
                else if (conveyorBeltNodeNeigbourLeft.beltRotation.z ==
                         CorrectNegativeAngleValue((int) conveyorBeltNodeNeigbourBack.beltRotation.z - 180))
                {
                }
            }
            else
                spriteRenderer.color = Singleton<DataPlaceholder>.Instance.whiteColor;
        }
    }
}
