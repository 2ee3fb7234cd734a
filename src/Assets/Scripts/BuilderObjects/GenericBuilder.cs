/*
 * Picks the sprite and rotation for a wall or fence piece by checking which neighbouring grid
 * cells hold the same structure type. On Start, UpdatePiece passes the inherited DefaultBuilder
 * two callbacks. GetConnectors fills the inherited connectors flags by asking the GridController
 * about each offset in vectorArray. SetBuilderPiece applies the piece type and rotation that
 * result. Awake runs first, so the sprite renderer is cached before any piece is set.
 */
using UnityEngine;

public class GenericBuilder : Builder, IBuilderObject
{

    #region Variables (private)
    private SpriteRenderer spriteRenderer;
    #endregion

    #region Variables (public)
    /// <summary>
    /// Decides which sprite family SetBuilderPiece uses and which neighbours GetConnectors counts
    /// as connected. For values other than TerminalWall and Fence, neighbours are still matched but
    /// the sprite is left unchanged.
    /// </summary>
    public Enums.StructureType structureType;
    #endregion

    #region Methods (private)
    private void Awake ()
    {
        base.Awake();

        // Needs a child named "Sprite" that carries a SpriteRenderer. Only that child's sprite is
        // swapped; the rotation goes on this object's own transform.
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
    }

	private void Start ()
    {
        base.Start();

        UpdatePiece();
    }

    /// <summary>
    /// Piece types with no case here, and structure types other than the two checked, keep the
    /// current sprite. The piece type is still stored either way, and the whole object is turned
    /// about z, so rotation 90 gives euler angles (0,0,90).
    /// </summary>
    public void SetBuilderPiece(Enums.BuilderPieceType _wallPieceType, int rotation)
    {
        switch (_wallPieceType)
        {
            case Enums.BuilderPieceType.Straight:

                if (structureType == Enums.StructureType.TerminalWall)
                {
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.straightWallSprite;
                }
                else if (structureType == Enums.StructureType.Fence)
                {
                    spriteRenderer.sprite = DataPlaceholderStructures.Instance.straightFenceSprite;
                }

            break;

            case Enums.BuilderPieceType.Turn:

                if (structureType == Enums.StructureType.TerminalWall)
                {
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.turnWallSprite;
                }
                else if (structureType == Enums.StructureType.Fence)
                {
                    spriteRenderer.sprite = DataPlaceholderStructures.Instance.turnFenceSprite;
                }

            break;

            case Enums.BuilderPieceType.TTurn:

                if (structureType == Enums.StructureType.TerminalWall)
                {
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.tTurnWallSprite;
                }
                else if (structureType == Enums.StructureType.Fence)
                {
                    spriteRenderer.sprite = DataPlaceholderStructures.Instance.tTurnFenceSprite;
                }

            break;

            case Enums.BuilderPieceType.XTurn:

                if (structureType == Enums.StructureType.TerminalWall)
                {
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.xTurnWallSprite;
                }
                else if (structureType == Enums.StructureType.Fence)
                {
                    spriteRenderer.sprite = DataPlaceholderStructures.Instance.xTurnFenceSprite;
                }

            break;

            case Enums.BuilderPieceType.End:

                if (structureType == Enums.StructureType.TerminalWall)
                {
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.endWallSprite;
                }
                else if (structureType == Enums.StructureType.Fence)
                {
                    spriteRenderer.sprite = DataPlaceholderStructures.Instance.straightFenceSprite;
                }

            break;

            case Enums.BuilderPieceType.DoubleEnd:

                if (structureType == Enums.StructureType.TerminalWall)
                {
                    spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.doubleEndWallSprite;
                }
                else if (structureType == Enums.StructureType.Fence)
                {
                    spriteRenderer.sprite = DataPlaceholderStructures.Instance.doubleEndFenceSprite;
                }

            break;
        }

        this.pieceType = _wallPieceType;
        transform.eulerAngles = new Vector3(0,0,rotation);
    }

    public void UpdatePiece()
    {
        // Unity reports a destroyed object as equal to null, so this skips the update for a
        // builder that has already been destroyed.
        if(this != null)
        DefaultBuilder(() => GetConnectors(), (x, y) => SetBuilderPiece(x, y));
    }

    public void GetConnectors()
    {
        // connectors[i] pairs with vectorArray[i], so connectors must have at least as many
        // entries. Each flag is cleared before the grid check, so a neighbour that is no longer
        // there reads false.
        for (int i = 0; i < vectorArray.Length; i++)
        {
            connectors[i] = false;
            if (Singleton<GridController>.Instance.CheckIfStructureTypeExistOnPos(vectorArray[i], structureType))
            {
                connectors[i] = true;
            }
        }
    }
    #endregion
}
