/*
 * Sets the centre-line sprite, its tint and the light objects of one taxiway node through the
 * shared Builder flow, with UpdatePiece handing GetConnectors and SetBuilderPiece to
 * DefaultBuilder. GetConnectors reads the node's four neighbours from TaxiwayController, after
 * resolving the foundation type from the objects on the grid cell. SetBuilderPiece then uses the
 * foundationType stored by the last GetConnectors: concrete gets white with lights off, any other
 * foundation the tint with lights on.
 */
using Nodes;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TaxiwayNodeModel))]
public class TaxiwayCenterBuilder : Builder, IBuilderObject
{
    private SpriteRenderer spriteRender;

    /// <summary>
    /// Set by SetFoundationType; it keeps the enum default until GetConnectors finds a node.
    /// </summary>
    private Enums.FoundationType foundationType;

    TaxiwayNodeModel plo;

    // all taxiway connectors
    // Front, Right, Back, Left
    bool connectionLeft;
    bool connectionBack;
    bool connectionFront;
    bool connectionRight;

    Transform lightTransform;
    Transform lightMarkingTransform;

    void Awake()
    {
        base.Awake();

        spriteRender = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        lightMarkingTransform = spriteRender.transform.Find("LightMarking");
        lightTransform = transform.Find("Lights");

        // plo subscription
        plo = GetComponent<TaxiwayNodeModel>();
    }

    public void SetBuilderPiece(Enums.BuilderPieceType pieceType, int rotation)
    {
        // set center line sprites
        switch (pieceType)
        {
            case Enums.BuilderPieceType.XTurn:
                spriteRender.sprite = DataPlaceholderStructures.Instance.taxiwayMarkingCenterXTurn;
                break;
            case Enums.BuilderPieceType.TTurn:
                spriteRender.sprite = DataPlaceholderStructures.Instance.taxiwayMarkingCenterTTurn;
                break;
            case Enums.BuilderPieceType.Turn:
                spriteRender.sprite = DataPlaceholderStructures.Instance.taxiwayMarkingCenterTurn;
                break;
            case Enums.BuilderPieceType.Straight:
                if(rotation == 90)
                {
                    // A straight piece on an object rotated 180° gets its marking turned half a
                    // turn: 90 becomes 270 and 0 becomes 180.
                    if(Mathf.RoundToInt(plo.transform.eulerAngles.z) == 180) // flip this straight taxiway piece
                    {
                        rotation = 270;
                    }
                }

                if(rotation == 0)
                {
                    if(Mathf.RoundToInt(plo.transform.eulerAngles.z) == 180) // flip this straight taxiway piece
                    {
                        rotation = 180;
                    }
                }
                spriteRender.sprite = DataPlaceholderStructures.Instance.taxiwayMarkingCenter;
                break;
            case Enums.BuilderPieceType.End:
                spriteRender.sprite = DataPlaceholderStructures.Instance.taxiwayMarkingCenterEnd;
                break;
        }

        // Applied as the sprite's world rotation, independent of the parent's rotation.
        spriteRender.transform.eulerAngles = new Vector3(0,0,rotation);

        
        if(foundationType == Enums.FoundationType.Concrete)
        {
            spriteRender.color = Color.white;
            lightTransform.gameObject.SetActive(false);
            lightMarkingTransform.gameObject.SetActive(false);
        }
        else
        {
            // Non-concrete foundations get this tint, with both the lights and the light markings
            // shown.
            spriteRender.color = new Color32(232, 183, 63,255);
            lightTransform.gameObject.SetActive(true);
            lightMarkingTransform.gameObject.SetActive(true);
        }
    }
  
    public void UpdatePiece()
    {
        DefaultBuilder(GetConnectors, SetBuilderPiece);
    }

    public void GetConnectors()
    {
        TaxiwayNode tn = TaxiwayController.Instance.GetNodeAtPosition(transform.position);

        // Without a taxiway node at this position, connectors and foundationType keep their
        // previous values.
        if(tn == null)
            return;

        // set the foundation type
        SetFoundationType();

        // Slot order is front, right, back, left.
        connectors[0] = tn.frontNode != null ? true: false;
        connectors[1] = tn.rightNode != null ? true: false;
        connectors[2] = tn.backNode != null ? true: false;
        connectors[3] = tn.leftNode != null ? true: false;
    }


    public void SetFoundationType()
    {
        List<PlaceableObject> list = Singleton<GridController>.Instance.GetListOfAllObjectsFromVector<PlaceableObject>(transform.position); // slow part
        
        for (int i = 0; i < list.Count; i++)
        {
            // Every object on the cell is checked and the last runway or taxiway in list order
            // decides the type; with neither, the previous value is kept and still passed to plo.
            if(list[i] is RunwayModel)
            {
                foundationType = (list[i] as RunwayModel).runwayFoundation;
            }
            else if(list[i] is TaxiwayModel)
            {
                foundationType = (list[i] as TaxiwayModel).foundationType;
            }
        }

        plo.SetFoundationType(foundationType);
    }
}
