/*
 * Keeps a chain of queue point objects on the grid in a linked list. The first node is the point
 * at the anchor, and the last node is the tail where the queue grows. For a static queue,
 * EnableQueue creates the first point at the anchor. Later points are appended through
 * AddQueuePointToStaticQueue, which reparents them, restyles each point from its neighbour ahead,
 * and resets maxQueuers to the point count. The next tail cell is derived from the last point's
 * rotation, one node away. DestroyLastQueuePoint, RemoveQueuePoint and
 * GetNextBuildableQueuePointPosition keep the first point, while RemoveQueue demolishes all of
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class QueueController : MonoBehaviour
{
    [Space]
    [Header("--- Queue Variables ---")]
    public Enums.QueueType queueType;

    [HideInInspector]
    public Transform queueAreaTransform;

    [Header("Queue Anchor Point")]
    public Transform queueAnchorPoint;
    /// <summary>
    /// Read only by GetQueueWorldRotation, and only when the anchor's z angle exceeds 360.
    /// </summary>
    public int queueAnchorRotation;

    [Space]
    public LinkedList<QueuePointModel> queuePointList;
    /// <summary>
    /// Reset to zero in Awake and not otherwise changed in this class; DeskController saves it and
    /// restores it on load.
    /// </summary>
    public int currentQueuers;
    /// <summary>
    /// Set to the point count on each add, so after the latest add capacity equals the number of
    /// points.
    /// </summary>
    public int maxQueuers;

    [Space]
    [Header("--- UI & Debug ---")]
    public bool queueOverlayEnabled;

    private void Awake()
    {
        if(queueType == Enums.QueueType.Static)
        {
            // Throws if no such child exists, because Find then returns null and .transform is
            // read on it.
            queueAreaTransform = transform.Find("QueueAreaTransform").transform;
        }
        queuePointList = new LinkedList<QueuePointModel>();
        currentQueuers = 0;
    }

    private void Start()
    {
        // Starts with overlays hidden; the flag is recorded even when no points exist yet.
        ActivateDeactivateQueueOverlay(false);
    }

    public QueuePointModel GetFirstQueuePoint()
    {
        return queuePointList.First.Value;
    }

    public QueuePointModel GetLastQueuePoint()
    {
        return queuePointList.Last.Value;   
    }

    public Vector3 GetQueueEntryPoint()
    {
        // The Vector2 tail position becomes a Vector3 with z set to zero.
        return GetNextPotentialQueuePointPosition();
    }

    public void DestroyLastQueuePoint()
    {
        // Keeps the first point: with only one point left, nothing is removed or demolished.
        if (queuePointList.Count > 1)
        {
            QueuePointModel qpm = GetLastQueuePoint();

            queuePointList.Remove(qpm);

            // Unlinked before demolition, so the list no longer refers to the point when it is
            // demolished.
            DemolitionController.Instance.DemolishSinglePlaceableObject(qpm);
        }
    }

    private int GetQueueWorldRotation()
    {
        // Truncates the anchor's world z angle to whole degrees; for example, 89.99 becomes 89,
        // which none of the right-angle checks elsewhere match.
        int qr = (int)(queueAnchorPoint.transform.eulerAngles.z);

        if (qr > 360)
            return (int)(queueAnchorPoint.transform.eulerAngles.z) - queueAnchorRotation;

        return qr;
    }

    private void RemoveQueuePoint(QueuePointModel qpm)
    {
        // Same guard as DestroyLastQueuePoint: the only remaining point is never removed.
        if (queuePointList.Count > 1)
        {
            queuePointList.Remove(qpm);
            DemolitionController.Instance.DemolishSinglePlaceableObject(qpm);
        }
    }

    public void ReleaseAllQueuePoints()
    {
        for (int i = 0; i < queuePointList.Count; i++)
        {
            // ElementAt walks the linked list from the front on each pass to reach point i.
            queuePointList.ElementAt(i).UnoccupyAllInteractionPoints();
        }
    }

    public void ReleaseAllQueuePoints(string referenceID)
    {
        for (int i = 0; i < queuePointList.Count; i++)
        {
            // Passes referenceID to every point so each can reset the occupancy linked to it.
            queuePointList.ElementAt(i).ResetOccupancy(referenceID);
        }
    }


    public Vector2 GetNextPotentialQueuePointPosition()
    {
        // The tail's rotation picks the step: 0 moves -x, 90 moves -y, 180 moves +x, 270 moves +y,
        // each by one node diameter. For example, a tail at (5, 3) with rotation 90 and diameter 1
        // gives (5, 2).
        QueuePointModel qpm = GetLastQueuePoint();
        Vector3 vector3 = qpm.GetRotation();
        // Stays zero when the truncated rotation is not one of the four right angles, so such a
        // tail yields the origin.
        Vector2 newPosition = Vector2.zero;
        float nodeSize = GridController.nodeDiameter;

        if ((int)vector3.z == 0)
        {
            newPosition = new Vector2(qpm.transform.position.x - nodeSize, qpm.transform.position.y);
        }
        else if ((int)vector3.z == 90)
        {
            newPosition = new Vector2(qpm.transform.position.x, qpm.transform.position.y - nodeSize);
        }
        else if ((int)vector3.z == 180)
        {
            newPosition = new Vector2(qpm.transform.position.x + nodeSize, qpm.transform.position.y);
        }
        else if ((int)vector3.z == 270)
        {
            newPosition = new Vector2(qpm.transform.position.x, qpm.transform.position.y + nodeSize);
        }

        return Utils.RoundVectorToInt(newPosition);
    }

    public Vector2 GetNextBuildableQueuePointPosition()
    {
        // This will always return the cached position of the last queue point, and remove the last queue point in the queue.
        if (queuePointList.Count > 1)
        {
            QueuePointModel qpm = GetLastQueuePoint();
            Vector2 vector2 = qpm.transform.position;
            // Position is read before removal because RemoveQueuePoint demolishes the point.
            RemoveQueuePoint(qpm);

            return vector2;
        }
        
        // With a single point nothing is removed, and the cell beyond it is returned instead, so
        // the first point survives.
        return GetNextPotentialQueuePointPosition();
    }

    public void RegenerateRemovedQueuePoint()
    {
        // Skipped when only the first point exists.
        if (queuePointList.Count > 1)
        {
            GameObject go;
            // Takes a pooled object when tile pooling is on, otherwise a fresh copy of the
            // building's queue point item.
            if(ObjectPoolController.Instance.enableTileObjectPooling)
            {
                go = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.QueuePoint, true);
            }
            else
            {
                 go = Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(Enums.ItemType.QueuePoint));
            }

            
            // Placed one node past the current tail with the tail's rotation, so the queue
            // continues straight; the sprite pass in AddQueuePointToStaticQueue then restyles it.
            go.transform.position = GetNextPotentialQueuePointPosition();
            go.GetComponent<QueuePointModel>().SetRotation((int)GetLastQueuePoint().GetRotation().z);
            go.GetComponent<QueuePointModel>().ChangeToPlaced(false);

            // Registers the point's boundary on the main grid under its reference ID before it
            // joins the list.
            Singleton<GridController>.Instance.AddObjectToMainGrid(go.GetComponent<PlaceableObject>().boundary, go.GetComponent<PlaceableObject>().GetReferenceID());

            AddQueuePointToStaticQueue(go);
        }
    }

    public void EnableQueue()
    {
        if(queueType == Enums.QueueType.Static)
        {
            // Other queue types get no initial point here.
            GenerateFirstQueuePoint();
        }
    }

    private void GenerateFirstQueuePoint()
    {
        // Instantiated directly under queueAreaTransform; points added later are reparented in
        // AddQueuePointToStaticQueue instead.
        GameObject queuePointActual = GameObject.Instantiate(Singleton<BuildingController>.Instance.queuePoint, queueAreaTransform);
        QueuePointModel firstQpm = queuePointActual.GetComponent<QueuePointModel>();
        firstQpm.transform.position = queueAnchorPoint.position;
        // The rotation comes from the anchor's world angle, so the queue leads away from the
        // anchor the way the anchor is turned.
        firstQpm.SetRotation(GetQueueWorldRotation());
        firstQpm.ChangeToPlaced(false);

        AddQueuePointToStaticQueue(firstQpm);
    }

    public void AddQueuePointToStaticQueue(GameObject queuePoint)
    {
        QueuePointModel qpm = queuePoint.GetComponent<QueuePointModel>();
        // The object must carry a QueuePointModel component.
        AddQueuePointToStaticQueue(qpm);
    }

    public void AddQueuePointToStaticQueue(QueuePointModel qpm)
    {
        // Styles the new point on its own first; once it is linked, UpdateQueuePointSprites
        // restyles every point behind the front.
        qpm.UpdateSprites();
        qpm.transform.SetParent(queueAreaTransform);
        queuePointList.AddLast(qpm);
        UpdateQueuePointSprites();
        // Capacity follows the point count; for example, adding a third point makes maxQueuers 3.
        maxQueuers = queuePointList.Count;

        // Adding any point turns the overlay on for every point of a Static queue.
        ActivateDeactivateQueueOverlay(true);
    }

    public void UpdateQueuePointSprites()
    {
        // Updates the sprite of every queue point after the first, based on the rotation of the point ahead of it.
        if (queuePointList.Count > 1)
        {
            // Index i is the point ahead and i + 1 the point behind; only the point behind is
            // restyled, so the front point keeps the look from its own UpdateSprites call.
            for (int i = 0; i < queuePointList.Count - 1; i++)
            {
                QueuePointModel qpmFrontSecond = queuePointList.ElementAt(i + 1);
                QueuePointModel qpmFrontFirst = queuePointList.ElementAt(i);

                // Straight Sprite Condition
                if ((int)qpmFrontSecond.GetRotation().z == 0)
                {
                    if ((int)qpmFrontFirst.GetRotation().z == 0)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[0];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
                        // continue skips the remaining checks once a pair has been styled.
                        continue;
                    }
                }

                // Curved Sprite Condition - Clockwise movement
                if ((int)qpmFrontSecond.GetRotation().z == 0)
                {
                    if ((int)qpmFrontFirst.GetRotation().z == 90)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, 0.5f);
                        continue;
                    }
                }

                // Curved Sprite Condition - Anti-clockwise movement
                if ((int)qpmFrontSecond.GetRotation().z == 0)
                {
                    if((int)qpmFrontFirst.GetRotation().z == 270)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, -0.5f);
                        continue;
                    }
                }

                // Clockwise Curved
                if ((int)qpmFrontSecond.GetRotation().z == 90)
                {
                    if((int)qpmFrontFirst.GetRotation().z == 0)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, -0.5f);
                        continue;
                    }
                }

                //Straight Sprite Condition B (Vertical up)
                if ((int)qpmFrontSecond.GetRotation().z == 90)
                {
                    if((int)qpmFrontFirst.GetRotation().z == 90)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[0];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
                        continue;
                    }
                }

                // Curved Sprite Condition - Clockwise movement
                if ((int)qpmFrontSecond.GetRotation().z == 90)
                {
                    if ((int)qpmFrontFirst.GetRotation().z == 180)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, 0.5f);
                        continue;
                    }
                }

                // Anti-clockwise curved
                if ((int)qpmFrontSecond.GetRotation().z == 180)
                {
                    if((int)qpmFrontFirst.GetRotation().z == 90)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, -0.5f);
                        continue;
                    }
                }

                // Straight Sprite Condition C (Vertical - Down)
                if((int)qpmFrontSecond.GetRotation().z == 180)
                {
                    if((int)qpmFrontFirst.GetRotation().z == 180)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[0];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
                        continue;
                    }
                }

                // Clockwise curved
                if((int)qpmFrontSecond.GetRotation().z == 180)
                {
                    if((int)qpmFrontFirst.GetRotation().z == 270)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, 0.5f);
                        continue;
                    }
                }

                // Anti-clockwise curved
                if((int)qpmFrontSecond.GetRotation().z == 270)
                {
                    if((int)qpmFrontFirst.GetRotation().z == 0)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, 0.5f);
                        continue;
                    }
                }
                // Anti-clockwise curved
                if ((int)qpmFrontSecond.GetRotation().z == 270)
                {
                    if ((int)qpmFrontFirst.GetRotation().z == 180)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[1];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionCurved;
                        qpmFrontSecond.SetLocalScale(-0.5f, -0.5f);
                        continue;
                    }
                }
                // Straight sprite condition D (Vertical - Up left)
                if ((int)qpmFrontSecond.GetRotation().z == 270)
                {
                    if ((int)qpmFrontFirst.GetRotation().z == 270)
                    {
                        qpmFrontSecond.sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[0];
                        qpmFrontSecond.directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
                        continue;
                    }
                }
            }
        } 
    }

    public void ActivateDeactivateQueueOverlay(bool status)
    {
        // The flag is stored for every queue type, but only Static queues touch the point objects.
        queueOverlayEnabled = status;
        if (queueType == Enums.QueueType.Static)
        {
            Transform queueOverlay;
            for (int i = 0; i < queuePointList.Count; i++)
            {
                // Null entries are skipped; each other point needs a QueueOverlay child, or
                // GetComponent on the missing transform throws.
                if (queuePointList.ElementAt(i) != null)
                {
                    queueOverlay = queuePointList.ElementAt(i).transform.Find("QueueOverlay");
                    // The renderer is forced on every time, so visibility depends only on the
                    // overlay object's active state.
                    queueOverlay.GetComponent<SpriteRenderer>().enabled = true;
                    queueOverlay.gameObject.SetActive(status);
                }
            }
        }
    }

    public void RemoveQueue()
    {
        for(int i = 0; i < queuePointList.Count; i++)
        {
            // Unlike the single-point removals, this demolishes the first point too.
            DemolitionController.Instance.DemolishSinglePlaceableObject(queuePointList.ElementAt(i));
        }
        // Clear runs after the loop so the indices stay valid while demolishing.
        queuePointList.Clear();
    }
}
