/*
 * Picks a road sprite, rotation and set of person boundaries from the connection status of the
 * eight cells around this road tile. UpdatePiece asks the RoadNodeAttacher to refresh connector
 * positions and statuses, then reads four side statuses and four corner statuses. An if-chain
 * turns these into one piece type and a rotation of 0, 90, 180 or 270. SetBuilderPiece then
 * chooses a sprite by road type, copies the piece type onto the road node and rotates only the
 * sprite child. It also enables or disables the attacher's eight boundaries through SetBoundaries.
 * Awake must have run first, so that both cached components are set.
 */
using UnityEngine;

/// <summary>
/// Unity adds a RoadNodeAttacher when this component is added, so GetComponent in Awake finds one.
/// </summary>
[RequireComponent(typeof(RoadNodeAttacher))]
public class RoadBuilder : MonoBehaviour, IBuilderObject
{
    #region Variables (private)
    /// <summary>
    /// Lives on the child named "Sprite". Only this child is rotated, never the road object itself.
    /// </summary>
    private SpriteRenderer      spriteRenderer;
    private RoadNodeAttacher    nodeAttacher;
    /// <summary>
    /// Holds the piece type that SetBuilderPiece applied last; the same value is copied onto the
    /// road node when one exists.
    /// </summary>
    private Enums.BuilderPieceType pieceType;
    /// <summary>
    /// Refilled from the node attacher on every SetBoundaries call, so it always holds the
    /// attacher's current array.
    /// </summary>
    private Boundary[]          boundaries;
    #endregion

    #region Methods (built)
    /// <summary>
    /// Caches both components. This needs a child called "Sprite" with a SpriteRenderer, or the
    /// Find call yields nothing to read from.
    /// </summary>
    private void Awake ()
    {
        spriteRenderer   = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        nodeAttacher     = GetComponent<RoadNodeAttacher>();
    }
    #endregion

    #region Methods (private)
    /// <summary>
    /// Connector positions are set before GetConnectors runs, so the statuses read below come after
    /// positions are refreshed. Every status is read before the renderer check. Without a renderer,
    /// no piece is chosen and boundaries are left as they were.
    /// </summary>
    public void UpdatePiece()
    {
        nodeAttacher.SetConnectorPosition();
        nodeAttacher.GetConnectors( false );

        //get all neighbour statuses
        bool bottomLeftStatus   = nodeAttacher.GetConnectorStatus( Enums.CornerType.BottomLeft ); 
        // These four side statuses and the four corner statuses read around them are the only
        // inputs to the choice below. Corners use the CornerType overload and sides use the
        // DirectionNonCompass overload.
        bool leftStatus         = nodeAttacher.GetConnectorStatus( Enums.DirectionNonCompass.Left );
        bool topLeftStatus      = nodeAttacher.GetConnectorStatus( Enums.CornerType.TopLeft );
        bool backStatus         = nodeAttacher.GetConnectorStatus( Enums.DirectionNonCompass.Back );
        bool frontStatus        = nodeAttacher.GetConnectorStatus( Enums.DirectionNonCompass.Front );
        bool bottomRightStatus  = nodeAttacher.GetConnectorStatus( Enums.CornerType.BottomRight );
        bool rightStatus        = nodeAttacher.GetConnectorStatus( Enums.DirectionNonCompass.Right );
        bool topRightStatus     = nodeAttacher.GetConnectorStatus( Enums.CornerType.TopRight );

        //set sprite
        if (spriteRenderer == null) return;
        // The branches go from most to least connected: all eight, then all four sides, then three
        // sides, two adjacent sides, two opposite sides, one side, and none. Corner statuses only
        // matter when both sides next to that corner are set.
        if


        (
             topLeftStatus      &&      leftStatus      &&      bottomLeftStatus    &&      
             backStatus                                             &&      frontStatus         &&      
             topRightStatus     &&      rightStatus     &&      bottomRightStatus                               
        )//x
        {
            // All eight set gives Center. When only the four sides are all set, the next branch
            // decides by the corners. One missing corner gives Corner, two missing on the same
            // edge give TTurn, three missing give ThreeTurn or ThreeTurnFlipped, and all four
            // missing give XTurn. For example, only topLeft missing gives Corner at 90.
            SetBuilderPiece(Enums.BuilderPieceType.Center, 0);
        }

        else if  //usual ortho
        (
            frontStatus && rightStatus && backStatus && leftStatus
        )
        {

            //build Corners
            if     ( //x
                    !topLeftStatus && 
                    topRightStatus && bottomLeftStatus && bottomRightStatus                     
                )
                SetBuilderPiece(Enums.BuilderPieceType.Corner, 90);
            else if( //x
                     topLeftStatus && 
                    !topRightStatus && bottomLeftStatus && bottomRightStatus                    
                )
                SetBuilderPiece(Enums.BuilderPieceType.Corner, 0);
            else if( //x
                     topLeftStatus && 
                     topRightStatus &&  bottomLeftStatus && !bottomRightStatus                  
                )
                SetBuilderPiece(Enums.BuilderPieceType.Corner, 270);
            else if( //x
                    topLeftStatus && 
                    topRightStatus && !bottomLeftStatus && bottomRightStatus                        
                )
                SetBuilderPiece(Enums.BuilderPieceType.Corner, 180);

            //build TTurns
            else if( //x
                     topLeftStatus && 
                     topRightStatus && !bottomLeftStatus && !bottomRightStatus                       
                )
                SetBuilderPiece(Enums.BuilderPieceType.TTurn, 270);
            else if( //x
                    topLeftStatus && 
                   !topRightStatus && bottomLeftStatus && !bottomRightStatus                        
                )
                SetBuilderPiece(Enums.BuilderPieceType.TTurn, 0);
            else if( //x
                    !topLeftStatus && 
                    !topRightStatus && bottomLeftStatus && bottomRightStatus                        
                )
                SetBuilderPiece(Enums.BuilderPieceType.TTurn, 90);
            else if( //x
                    !topLeftStatus && 
                     topRightStatus && !bottomLeftStatus && bottomRightStatus                       
                )
                SetBuilderPiece(Enums.BuilderPieceType.TTurn, 180);

            //build three turns
            else if( //x
                    !topLeftStatus && 
                    !topRightStatus && !bottomLeftStatus && bottomRightStatus                       
                )
                SetBuilderPiece(Enums.BuilderPieceType.ThreeTurn, 0);
            else if( //x
                    !topLeftStatus && 
                    !topRightStatus &&  bottomLeftStatus && !bottomRightStatus                  
                )
                SetBuilderPiece(Enums.BuilderPieceType.ThreeTurn, 270);
            
            else if(    //x
                    !topLeftStatus && 
                     topRightStatus && !bottomLeftStatus && !bottomRightStatus                       
                )
                SetBuilderPiece(Enums.BuilderPieceType.ThreeTurnFlipped, 180);
            else if(//x
                     topLeftStatus && 
                    !topRightStatus && !bottomLeftStatus && !bottomRightStatus                       
                )
                SetBuilderPiece(Enums.BuilderPieceType.ThreeTurnFlipped, 270);

            //build x piece
            else if(//x
                    !topLeftStatus && 
                    !topRightStatus && !bottomLeftStatus && !bottomRightStatus                  
                )
                SetBuilderPiece(Enums.BuilderPieceType.XTurn, 0);

        }



        else if
        (
            !frontStatus &&  rightStatus && backStatus && leftStatus
        )
        {
            // Front is missing, so only the two bottom corners, which lie between back and each
            // side, are checked. For example, bottomLeft false and bottomRight true give
            // SingleToNormal at 270. Both false give SingleTTurn, and both true give a plain
            // Straight at 270.
            if(   !bottomLeftStatus && bottomRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormal, 270);
            else if(bottomLeftStatus && !bottomRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormalFlipped, 90);
            else if(!bottomLeftStatus && !bottomRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTTurn, 270);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 270);

        }
        else if
        (
            frontStatus && !rightStatus && backStatus && leftStatus
        )
        {
            // Right is missing, so only the two left-side corners are checked. The pattern is the
            // same as the branch above, turned to 180, with the flipped variant at 0.
            if(   !topLeftStatus && bottomLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormal, 180);
            else if(topLeftStatus && !bottomLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormalFlipped, 0);
            else if(!topLeftStatus && !bottomLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTTurn, 180);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 180);
        }
        else if
        (
            frontStatus && rightStatus && !backStatus && leftStatus
        )
        {
            // Back is missing, so only the two top corners are checked. SingleToNormal and
            // SingleTTurn use 90, and the flipped variant uses 270.
            if(   !topRightStatus && topLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormal, 90);
            else if(topRightStatus && !topLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormalFlipped, 270);
            else if(!topRightStatus && !topLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTTurn, 90);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 90);
        }
        else if
        (
            frontStatus && rightStatus && backStatus  && !leftStatus
        )
        {
            // Left is missing, so only the two right-side corners are checked. SingleToNormal and
            // SingleTTurn use 0, and the flipped variant uses 180.
            if(   !bottomRightStatus && topRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormal, 0);
            else if(bottomRightStatus && !topRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleToNormalFlipped, 180);
            else if(!bottomRightStatus && !topRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTTurn, 0);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Straight, 0);
        }
        //build turns
        else if
        (
            !frontStatus && !rightStatus && backStatus && leftStatus
        )
        {
            // Back and left form a turn, and only the corner between them, bottomLeft, is checked.
            // If it is false you get SingleTurn at 270; if it is true you get the wider Turn at
            // 270.
            if(!bottomLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTurn, 270);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 270);
        }
        else if
        (
            frontStatus && !rightStatus && !backStatus && leftStatus
        )
        {
            // Front and left form a turn that hinges on topLeft, at 180.
            if(!topLeftStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTurn, 180);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 180);
        }
        else if
        (
            frontStatus && rightStatus && !backStatus && !leftStatus
        )
        {
            // Front and right form a turn that hinges on topRight, at 90.
            if(!topRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTurn, 90);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 90);
        }
        else if
        (
            !frontStatus && rightStatus && backStatus && !leftStatus
        )
        {
            // Back and right form a turn that hinges on bottomRight, at 0.
            if(!bottomRightStatus)
                SetBuilderPiece(Enums.BuilderPieceType.SingleTurn, 0);
            else
                SetBuilderPiece(Enums.BuilderPieceType.Turn, 0);
        }
        //build single straights
        else if
        (
            frontStatus && !rightStatus && backStatus  && !leftStatus
        )
        {
            // Front and back without either side give a straight at 90. No corner can matter here,
            // because no two adjacent sides are set.
            SetBuilderPiece(Enums.BuilderPieceType.SingleStraight, 90);
        }
        else if
        (
           !frontStatus && rightStatus && !backStatus && leftStatus
        )
        {
            // Left and right without front or back give the same straight at 0.
            SetBuilderPiece(Enums.BuilderPieceType.SingleStraight, 0);
        }
        //build ends
        else if
        (
            frontStatus && !rightStatus && !backStatus && !leftStatus
        )
        {
            // Exactly one side set gives End, turned toward it. Front gives 90, right gives 0,
            // back gives 270 and left gives 180. Corners are ignored.
            SetBuilderPiece(Enums.BuilderPieceType.End, 90);
        }
        else if
        (
            !frontStatus && rightStatus && !backStatus && !leftStatus
        )
        {
            SetBuilderPiece(Enums.BuilderPieceType.End, 0);
        }
        else if
        (
            !frontStatus && !rightStatus && backStatus && !leftStatus
        )
        {
            SetBuilderPiece(Enums.BuilderPieceType.End, 270);
        }
        else if
        (
            !frontStatus && !rightStatus && !backStatus && leftStatus
        )
        {
            // Across the sixteen combinations of the four sides, the else that follows is reached
            // only when none of them is set. It gives DoubleEnd at 0, whatever the corners are.
            SetBuilderPiece(Enums.BuilderPieceType.End, 180);
        }



        else SetBuilderPiece(Enums.BuilderPieceType.DoubleEnd, 0);
    }

    /// <summary>
    /// The sprite is chosen from the road type, and the piece type is stored on this object and on
    /// the road node. The boundaries are then set from the piece type and rotation, and the sprite
    /// child is rotated last. Road types other than NormalRoad and ServiceRoad keep the current
    /// sprite but still get boundaries and rotation.
    /// </summary>
    public void SetBuilderPiece(Enums.BuilderPieceType _pieceType, int rotation)
    {
        // Every piece type that UpdatePiece can produce has a case in this switch. Any other value
        // leaves the sprite unchanged.
        if(nodeAttacher.roadType == Enums.RoadType.NormalRoad)
        {
        switch (_pieceType)
        {
            case Enums.BuilderPieceType.Straight:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.straightRoadSprite;
                break;
            case Enums.BuilderPieceType.Turn:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.turnRoadSprite;
                break;
            case Enums.BuilderPieceType.Center:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.centerRoadSprite;
                break;
            case Enums.BuilderPieceType.Corner:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.cornerRoadSprite;
                break;
            case Enums.BuilderPieceType.TTurn:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.tTurnSingleToNormalRoadSprite;
                break;
            case Enums.BuilderPieceType.SingleTTurn:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.tTurnSingleRoadSprite;
                break;
            case Enums.BuilderPieceType.XTurn:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.XTurnSingleRoadSprite;
                break;
            case Enums.BuilderPieceType.End:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.singleEndSmallRoadSprite;
                break;
            case Enums.BuilderPieceType.DoubleEnd:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.doubleEndSmallRoadSprite;
                break;
            case Enums.BuilderPieceType.ThreeTurn:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.threeTurnSingleRoadSprite;
                break;
            case Enums.BuilderPieceType.ThreeTurnFlipped:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.threeTurnSingleFlippedRoadSprite;
                break;
            case Enums.BuilderPieceType.SingleToNormal:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.singleToNormalRoadSprite;
                break;
            case Enums.BuilderPieceType.SingleToNormalFlipped:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.singleToNormalFlippedRoadSprite;
                break;

            case Enums.BuilderPieceType.SingleTurn:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.turnSingleRoadSprite;
                break;
            case Enums.BuilderPieceType.SingleStraight:
                spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.straightSingleRoadSprite;
                break;
        }
        }
        else if(nodeAttacher.roadType == Enums.RoadType.ServiceRoad)
        {
            // The service road switch covers the same fifteen piece types as the normal road
            // switch, each paired with its service sprite.
            switch (_pieceType)
            {
                case Enums.BuilderPieceType.Straight:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.straightServiceSprite;
                    break;
                case Enums.BuilderPieceType.Turn:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.turnServiceSprite;
                    break;
                case Enums.BuilderPieceType.Center:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.centerServiceSprite;
                    break;
                case Enums.BuilderPieceType.Corner:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.cornerServiceSprite;
                    break;
                case Enums.BuilderPieceType.End:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.singleEndSmallServiceSprite;
                    break;
                case Enums.BuilderPieceType.DoubleEnd:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.doubleEndSmallServiceSprite;
                    break;
                case Enums.BuilderPieceType.SingleTurn:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.turnSingleServiceSprite;
                    break;
                case Enums.BuilderPieceType.SingleStraight:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.straightSingleServiceSprite;
                    break;
                case Enums.BuilderPieceType.SingleTTurn:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.tTurnSingleServiceSprite;
                    break;
                case Enums.BuilderPieceType.XTurn:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.XTurnSingleServiceSprite;
                    break;
                case Enums.BuilderPieceType.ThreeTurn:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.threeTurnSingleServiceSprite;
                    break;
                case Enums.BuilderPieceType.ThreeTurnFlipped:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.threeTurnSingleFlippedServiceSprite;
                    break;
                case Enums.BuilderPieceType.SingleToNormal:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.singleToNormalServiceSprite;
                    break;
                case Enums.BuilderPieceType.SingleToNormalFlipped:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.singleToNormalFlippedServiceSprite;
                    break;
                case Enums.BuilderPieceType.TTurn:
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.tTurnSingleToNormalServiceSprite;
                    break;
            }
        }

        pieceType = _pieceType;

        // The road node is optional. Without one, only the local pieceType is updated.
        if(nodeAttacher.roadNode != null)
                nodeAttacher.roadNode.roadPieceType = pieceType;

        //setBoundaries
        SetBoundaries(new int[8] {1,1,1,1,1,1,1,1});

        // All eight boundaries were enabled just before this switch. Each piece type that
        // UpdatePiece produces has a case here that replaces that pattern with its own, so all-on
        // stays only for other values. Inside each case, any rotation other than 0, 90 or 180
        // falls to the last else and is handled as 270.
        switch (_pieceType)
        {
            case Enums.BuilderPieceType.Straight:

                // Each array enables boundary i when entry i is 1. Straight at rotation 0 enables
                // index 6 only, and at 90 it enables index 4 only.
                if(rotation == 0)
                    SetBoundaries(new int[8] {0,0,0,0,0,0,1,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,0,0,0,1,0,0,0});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,1,0,0,0,0,0});
                else
                    SetBoundaries(new int[8] {1,0,0,0,0,0,0,0});
                
            break;
            case Enums.BuilderPieceType.Turn:

                // Turn enables two even indices. At rotation 0 these are 0 and 6.
                if(rotation == 0)
                    SetBoundaries(new int[8] {1,0,0,0,0,0,1,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,0,0,0,1,0,1,0});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,1,0,1,0,0,0});
                else
                    SetBoundaries(new int[8] {1,0,1,0,0,0,0,0});
            
            break;
            case Enums.BuilderPieceType.Center:
                // Center is surrounded on all eight sides, so every boundary is disabled.
                SetBoundaries(new int[8] {0,0,0,0,0,0,0,0});
            break;
            case Enums.BuilderPieceType.Corner:

                // Corner enables a single odd index. At rotation 0 this is index 1.
                if(rotation == 0)
                {
                    SetBoundaries(new int[8] {0,1,0,0,0,0,0,0});
                }
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,0,0,0,0,0,0,1});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,0,0,0,1,0,0});
                else
                    SetBoundaries(new int[8] {0,0,0,1,0,0,0,0});
                
            break;
            case Enums.BuilderPieceType.TTurn:

                if(rotation == 0)
                    SetBoundaries(new int[8] {0,1,0,1,0,0,0,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,1,0,0,0,0,0,1});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,0,0,0,1,0,1});
                else
                    SetBoundaries(new int[8] {0,0,0,1,0,1,0,0});
               
            break;

            case Enums.BuilderPieceType.SingleTTurn:

                // SingleTTurn enables two odd indices plus one even index. At rotation 0 these are
                // 1, 3 and 6.
                if(rotation == 0)
                    SetBoundaries(new int[8] {0,1,0,1,0,0,1,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,1,0,0,1,0,0,1});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,1,0,0,1,0,1});
                else
                    SetBoundaries(new int[8] {1,0,0,1,0,1,0,0});

            break;

            case Enums.BuilderPieceType.XTurn:

              // XTurn enables all four odd indices and has the same pattern at every rotation.
              SetBoundaries(new int[8] {0,1,0,1,0,1,0,1});

            break;

            case Enums.BuilderPieceType.End:

                // End enables three of the four even indices. At rotation 0 it leaves out index 2.
                if(rotation == 0)
                    SetBoundaries(new int[8] {1,0,0,0,1,0,1,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,0,1,0,1,0,1,0});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {1,0,1,0,1,0,0,0});
                else
                    SetBoundaries(new int[8] {1,0,1,0,0,0,1,0});

            break;

            case Enums.BuilderPieceType.DoubleEnd:
                // DoubleEnd enables all four even indices, whatever the rotation.
                SetBoundaries(new int[8] {1,0,1,0,1,0,1,0});
            break;

            case Enums.BuilderPieceType.ThreeTurn:

                if(rotation == 0)
                    SetBoundaries(new int[8] {0,1,0,0,0,1,0,1});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,0,0,1,0,1,0,1});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,1,0,1,0,1,0,0});
                else
                    SetBoundaries(new int[8] {0,1,0,1,0,0,0,1});

            break;

            case Enums.BuilderPieceType.ThreeTurnFlipped:

                if(rotation == 0)
                    SetBoundaries(new int[8] {0,1,0,1,0,0,0,1});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,1,0,0,0,1,0,1});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,0,1,0,1,0,1});
                else
                    SetBoundaries(new int[8] {0,1,0,1,0,1,0,0});

            break;

            case Enums.BuilderPieceType.SingleToNormal:

                if(rotation == 0)
                    SetBoundaries(new int[8] {0,0,0,1,0,0,1,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,1,0,0,1,0,0,0});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,1,0,0,0,0,1});
                else
                    SetBoundaries(new int[8] {1,0,0,0,0,1,0,0});
                
            break;

            case Enums.BuilderPieceType.SingleToNormalFlipped:

                if(rotation == 0)
                    SetBoundaries(new int[8] {0,0,1,0,0,1,0,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {1,0,0,1,0,0,0,0});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,1,0,0,0,0,1,0});
                else
                    SetBoundaries(new int[8] {0,0,0,0,1,0,0,1});
                
            break;

            case Enums.BuilderPieceType.SingleTurn:

                if(rotation == 0)
                    SetBoundaries(new int[8] {1,0,0,1,0,0,1,0});
                else if(rotation == 90)
                    SetBoundaries(new int[8] {0,1,0,0,1,0,1,0});
                else if(rotation == 180)
                    SetBoundaries(new int[8] {0,0,1,0,1,0,0,1});
                else
                    SetBoundaries(new int[8] {1,0,1,0,0,1,0,0});

            break;

            case Enums.BuilderPieceType.SingleStraight:

                // SingleStraight looks the same when turned half a turn. So 0 and 180 share
                // indices 0 and 4, and every other rotation gets indices 2 and 6.
                if(rotation == 0 || rotation == 180)
                    SetBoundaries(new int[8] {1,0,0,0,1,0,0,0});
                else
                    SetBoundaries(new int[8] {0,0,1,0,0,0,1,0});

            break;
        }

        // Only the sprite child is rotated, so the boundaries keep their positions. That is why
        // each rotation picks its own index pattern instead of turning the boundaries with the
        // sprite.
        spriteRenderer.transform.eulerAngles = new Vector3(0,0,rotation);
    }

    /// <summary>
    /// Fetches the attacher's boundaries again on each call and switches them by index from
    /// activations. With eight boundaries, as every caller here assumes, {1,0,0,0,0,0,0,0} enables
    /// the first and disables the other seven.
    /// </summary>
    public void SetBoundaries(int[] activations)
    {
        boundaries = nodeAttacher.GetAllPersonBoundaries();

        // If the lengths differ, nothing is toggled and every boundary keeps its previous state.
        if (activations.Length != boundaries.Length) return;

        for (int i = 0; i < boundaries.Length; i++)
        {
            // Only the value 1 enables a boundary; any other value, not just 0, disables it.
            if (activations[i] == 1) boundaries[i].ToggleBoundary(true);
            else                     boundaries[i].ToggleBoundary(false);
        }

    }
    #endregion 

}
