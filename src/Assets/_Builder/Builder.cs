/*
 * Base class for grid pieces that choose their shape and angle from which of their four sides
 * connect. Awake allocates four-slot arrays indexed up, right, down, left, and Start fills
 * vectorArray with points around the piece. DefaultBuilder asks a subclass callback to refresh
 * connectors, then maps the pattern to a piece type and angle that it passes to a second callback.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

//this abstract builder class contains broad setup methods for connection pieces
public abstract class Builder : MonoBehaviour
{
    [HideInInspector]
    public Enums.BuilderPieceType pieceType;

    [HideInInspector] public Vector2[] vectorArray;
    [HideInInspector] public bool[] connectors; //0 is up, 1 is right, 2 is down, 3 is left
    /// <summary>
    /// Distance from the piece's centre to each connector point. vectorArray is only computed in
    /// Start, so after a move or an offset change SetConnectorPosition must be called again.
    /// </summary>
    public float offset;

    public bool enableBuilder;

    protected virtual void Awake()
    {
        // Subclasses that hide Awake must call base.Awake, or both arrays stay null.
        vectorArray = new Vector2[4];
        connectors = new bool[4];
    }

    protected virtual void Start()
    {
        SetConnectorPosition();
    }

    public void SetConnectorPosition()
    {
        // Uses world position. Example: a piece at (2,3) with offset 0.5 gets up (2,3.5), right
        // (2.5,3), down (2,2.5) and left (1.5,3).
        vectorArray[0] = new Vector2(transform.position.x, transform.position.y + offset);
        vectorArray[1] = new Vector2(transform.position.x + offset, transform.position.y);
        vectorArray[2] = new Vector2(transform.position.x, transform.position.y - offset);
        vectorArray[3] = new Vector2(transform.position.x - offset, transform.position.y);
    }

    protected void DefaultBuilder(Action GetConnectors, Action<Enums.BuilderPieceType, int> SetBuilderPiece)
    {
        // The callback runs first so the four reads below see fresh values; it is called even when
        // enableBuilder is false.
        GetConnectors();
        var front = connectors[0];
        var right = connectors[1];
        var back = connectors[2];
        var left = connectors[3];

        if (enableBuilder)
        {
            // All 16 patterns are covered: one cross, four T, four turn, two straight and four end
            // cases, and the all-false case falls to DoubleEnd with the current z angle cast to
            // int.
            if (front && right && back && left) SetBuilderPiece(Enums.BuilderPieceType.XTurn, 0);
            //Normal T turn

            else if (!front && right && back && left) SetBuilderPiece(Enums.BuilderPieceType.TTurn, 0);
            else if (front && right && !back && left) SetBuilderPiece(Enums.BuilderPieceType.TTurn, 180);
            else if (front && right && back && !left) SetBuilderPiece(Enums.BuilderPieceType.TTurn, 90);
            else if (front && !right && back && left) SetBuilderPiece(Enums.BuilderPieceType.TTurn, 270);

            //I turn
            else if (front && right && !back && !left) SetBuilderPiece(Enums.BuilderPieceType.Turn, 90);
            else if (front && !right && !back && left) SetBuilderPiece(Enums.BuilderPieceType.Turn, 180);
            else if (!front && right && back && !left) SetBuilderPiece(Enums.BuilderPieceType.Turn, 0);
            else if (!front && !right && back && left) SetBuilderPiece(Enums.BuilderPieceType.Turn, 270);

            //Straight
            else if (front && !right && back && !left) SetBuilderPiece(Enums.BuilderPieceType.Straight, 0);
            else if (!front && right && !back && left) SetBuilderPiece(Enums.BuilderPieceType.Straight, 90);

            //end

            else if (front && !right && !back && !left) SetBuilderPiece(Enums.BuilderPieceType.End, 180);
            else if (!front && right && !back && !left) SetBuilderPiece(Enums.BuilderPieceType.End, 90);
            else if (!front && !right && back && !left) SetBuilderPiece(Enums.BuilderPieceType.End, 0);
            else if (!front && !right && !back && left) SetBuilderPiece(Enums.BuilderPieceType.End, 270);
            else
                SetBuilderPiece(Enums.BuilderPieceType.DoubleEnd, (int) transform.eulerAngles.z);
        }
    }
}
