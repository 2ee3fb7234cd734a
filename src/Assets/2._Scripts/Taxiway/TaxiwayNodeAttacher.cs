/*
 * Links a placeable taxiway piece to a taxiway graph node and a coloured marker. Awake subscribes
 * to the placed object's events and prepares a hidden overlay sprite. NotifyOnPlaced then creates
 * the node at the connector position rounded to 0.5, registers this attacher and shows the
 * overlay, and NotifyOnBuild later activates and updates that node. Members that read taxiwayNode
 * need NotifyOnPlaced to have run first.
 */
using UnityEngine;

public class TaxiwayNodeAttacher : NodeAttacher, IObserverOnPlaced, IObserverOnBuild
{
    private Nodes.TaxiwayNode taxiwayNode;
    public Enums.StructureType taxiwayNodeType;
    public bool hasOverlay;
    private SpriteRenderer overlay;

    /// <summary>
    /// Falls back to Grass before a node exists, and the setter does nothing until then.
    /// </summary>
    public Enums.FoundationType FoundationType
    {
        get
        {
            if (taxiwayNode != null)
            {
                return taxiwayNode.foundationType;
            }

            return Enums.FoundationType.Grass;
        }
        set
        {
            if (taxiwayNode != null)
            {
                taxiwayNode.foundationType = value;
            }
        }
    }

    private void Awake()
    {
        base.Awake();
        if (plo != null)
        {
            plo.SubscribeToPlaced(this);
            plo.SubscribeToBuild(this);
        }

        // Without a prebuilt overlay a child sprite is made here; otherwise the object must have a
        // child named TaxiwayOverlay, or Find returns null and GetComponent throws.
        if (hasOverlay == false)
        {
            GameObject g = new GameObject();
            g.transform.SetParent(this.transform);
            g.transform.localPosition = Vector3.zero;
            g.name = "TaxiwayOverlay";

            this.overlay = g.AddComponent<SpriteRenderer>();
            overlay.sortingLayerName = "Grid";
            overlay.sortingOrder = 1;
            overlay.material = Singleton<DataPlaceholder>.Instance.nonLitMateral;
            overlay.sprite = Singleton<DataPlaceholder>.Instance.genericCircle;

        }
        else
        {
            this.overlay = transform.Find("TaxiwayOverlay").GetComponent<SpriteRenderer>();
        }

        Utils.AttemptEnableDisableGameObject(this.overlay.gameObject, false);
    }

    public void NotifyOnBuild()
    {
        if (taxiwayNode != null)
        {
            taxiwayNode.ToggleNode(true);
            UpdateTaxiwayNode();
        }
    }

    public void NotifyOnPlaced()
    {
        taxiwayNode = TaxiwayController.Instance.CreateNewNode(Utils.RoundVectorByValue(connector.position, 0.5f), taxiwayNodeType);
        TaxiwayController.Instance.AddToTaxiwayNodeAttacherList(this);
        ToggleOverlay(true);
    }

    public void RemoveThisNode()
    {
        TaxiwayController.Instance.RemoveNode(taxiwayNode);
    }

    public void RemoveTaxiwayNodeAttacher()
    {
        TaxiwayController.Instance.RemoveTaxiwayNodeAttacher(this);
    }

    void UpdateConnectorPos()
    {
        taxiwayNode.worldPosition = connector.position;
    }

    public void UpdateTaxiwayNode()
    {
        taxiwayNode.UpdateTaxiwayNode();
    }

    /// <summary>
    /// Does nothing while the taxiway display is off. The colour, red for a holding point and green
    /// otherwise, is chosen only when showing, so changing HoldingPoint later keeps the old colour
    /// until this is called with true again.
    /// </summary>
    public void ToggleOverlay(bool value)
    {
        if (UIController.Instance.taxiwayDisplayed)
        {
            if (value)
            {
                if (overlay != null)
                {
                    if (taxiwayNode.isHoldingPoint)
                    {
                        overlay.color = Color.red;
                    }
                    else
                    {
                        overlay.color = Color.green;
                    }
                    Utils.AttemptEnableDisableGameObject(this.overlay.gameObject, true);
                }
            }
            else
            {
                if (overlay != null)
                {
                    Utils.AttemptEnableDisableGameObject(this.overlay.gameObject, false);
                }
            }
        }
    }

    public bool HoldingPoint
    {
        get
        {
            return taxiwayNode.isHoldingPoint;
        }
        set
        {
            taxiwayNode.isHoldingPoint = value;
        }
    }
}
