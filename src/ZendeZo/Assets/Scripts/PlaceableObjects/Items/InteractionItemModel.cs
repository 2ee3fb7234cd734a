/*
 * A placeable item with interaction points that persons occupy by reference ID. Each point has a
 * person type by index, defaulting to Any; a point is free when its occupant string is empty, and
 * a point a person already holds counts as free for that person. Awake sizes the occupant array to
 * the points and clears it, placement clears it again for new items, and loading copies saved
 * occupants over it. Interact triggers use, animation and sound together.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionItemModel : PlaceableItem, IObserverOnPlaced
{
    [Space]
    [Header("--- Interaction Item ---")]
    public Enums.InteractionItemEntryType entryDirection;
    public Transform interactionEntryPoint;
    public List<Transform> interactionPoints;
    // Person type of each interaction point by index. Points past the end of this list (e.g. the inside of a toilet) are only reached by index and are never handed out.
    public List<Enums.PersonType> interactionPointPersonTypes;

    [HideInInspector]
    public Transform interactionPointFolder;
    [HideInInspector]
    public string[] interactionPointOccupants;

    protected new void Awake()
    {
        base.Awake();

        // Null when the item has no child of that name.
        interactionPointFolder = transform.Find("InteractionPoints");

        if (interactionPoints == null)
        {
            interactionPoints = new List<Transform>();
        }

        // A missing or empty list gives every point Any; a partly filled list is kept as is.
        if (interactionPointPersonTypes == null || interactionPointPersonTypes.Count == 0)
        {
            interactionPointPersonTypes = new List<Enums.PersonType>();

            for (int i = 0; i < interactionPoints.Count; i++)
            {
                interactionPointPersonTypes.Add(Enums.PersonType.Any);
            }
        }

        interactionPointOccupants = new string[interactionPoints.Count];
        UnoccupyAllInteractionPoints();

        // Registers the item as an observer of its own placement, so NotifyOnPlaced runs once it
        // is placed.
        SubscribeToPlaced(this);
    }

    public virtual void NotifyOnPlaced()
    {
        // A newly placed item starts free, a loaded one keeps the occupants it was saved with
        if (!spawnFromSerializable)
        {
            UnoccupyAllInteractionPoints();
        }
    }

    #region Interaction Points

    private bool IsInteractionPointForPersonType(int index, Enums.PersonType personType)
    {
        // Points past the type list match no person type.
        if (index >= interactionPointPersonTypes.Count)
        {
            return false;
        }

        return interactionPointPersonTypes[index] == Enums.PersonType.Any || interactionPointPersonTypes[index] == personType;
    }

    /// <summary>
    /// Counts points usable by the type, whether occupied or not.
    /// </summary>
    public int GetNbrOfInteractionPointsByPersonType(Enums.PersonType personType)
    {
        int count = 0;

        for (int i = 0; i < interactionPoints.Count; i++)
        {
            if (IsInteractionPointForPersonType(i, personType))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// The index counts only matching points: with types A, Any, B and person type B, index 0 gives
    /// point 1, index 1 gives point 2 and index 2 gives null.
    /// </summary>
    public Transform GetInteractionPointByIndexAndPersonType(int index, Enums.PersonType personType)
    {
        for (int i = 0; i < interactionPoints.Count; i++)
        {
            if (!IsInteractionPointForPersonType(i, personType))
            {
                continue;
            }

            if (index == 0)
            {
                return interactionPoints[i];
            }

            index--;
        }

        return null;
    }

    public Transform GetInteractionPointByIndex(int index)
    {
        // An out-of-range index gives null instead of throwing.
        if (index < 0 || index >= interactionPoints.Count)
        {
            return null;
        }

        return interactionPoints[index];
    }

    public int GetInteractionPointIndexByTransform(Transform interactionPoint)
    {
        // Gives -1 when the transform is not one of the points.
        return interactionPoints.IndexOf(interactionPoint);
    }

    /// <summary>
    /// Compares in the XY plane, since Vector2.Distance drops z; ties keep the lower index and no
    /// points gives -1.
    /// </summary>
    public int GetInteractionPointIndexByVector(Vector3 position)
    {
        int nearestIndex = -1;
        float nearestDistance = float.MaxValue;

        for (int i = 0; i < interactionPoints.Count; i++)
        {
            float distance = Vector2.Distance(interactionPoints[i].position, position);

            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestIndex = i;
            }
        }

        return nearestIndex;
    }

    public Transform GetInteractionEntryPoint()
    {
        return interactionEntryPoint;
    }

    /// <summary>
    /// Returns the first interaction point the person type may use that is free or already held by the person, and occupies it if asked to.
    /// </summary>
    public Transform GetAvailableInteractionPoint(Enums.PersonType personType, bool occupy, string personReferenceID = "")
    {
        for (int i = 0; i < interactionPoints.Count; i++)
        {
            // A point this person holds counts as free, though an earlier free point is still
            // picked first; with the default empty ID, occupying writes an empty string, so the
            // point stays free.
            if (!IsInteractionPointForPersonType(i, personType) || IsOccupiedByIndex(i, personReferenceID))
            {
                continue;
            }

            if (occupy)
            {
                OccupyByIndex(i, personReferenceID);
            }

            return interactionPoints[i];
        }

        return null;
    }

    #endregion

    #region Occupation

    /// <summary>
    /// Determines if every interaction point that can be handed out is held by someone else than the given person.
    /// </summary>
    public bool IsOccupied(string personReferenceID)
    {
        // Stops at the shorter of the point and type lists; with no such points the loop is
        // skipped and the item counts as occupied.
        for (int i = 0; i < interactionPoints.Count && i < interactionPointPersonTypes.Count; i++)
        {
            if (!IsOccupiedByIndex(i, personReferenceID))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Determines if the interaction point is held by someone else than the given person.
    /// </summary>
    public bool IsOccupiedByIndex(int index, string personReferenceID)
    {
        if (index < 0 || index >= interactionPointOccupants.Length)
        {
            return false;
        }

        // Occupied means a non-empty ID other than the given one, so this returns false for the
        // holder itself.
        return !interactionPointOccupants[index].Equals(string.Empty) && !interactionPointOccupants[index].Equals(personReferenceID);
    }

    public void OccupyByIndex(int index, string personReferenceID)
    {
        if (index < 0 || index >= interactionPointOccupants.Length)
        {
            return;
        }

        // Only a free point is taken; one already held, even by the same person, is left
        // unchanged.
        if (interactionPointOccupants[index].Equals(string.Empty))
        {
            interactionPointOccupants[index] = personReferenceID;
        }
    }

    public void ReleaseInteractionPoint(Transform interactionPoint, string personReferenceID)
    {
        int index = GetInteractionPointIndexByTransform(interactionPoint);

        // Only the current holder can release; a transform not among the points gives -1 and is
        // ignored.
        if (index >= 0 && interactionPointOccupants[index].Equals(personReferenceID))
        {
            interactionPointOccupants[index] = string.Empty;
        }
    }

    public void UnoccupyAllInteractionPoints()
    {
        for (int i = 0; i < interactionPointOccupants.Length; i++)
        {
            interactionPointOccupants[i] = string.Empty;
        }
    }

    #endregion

    /// <summary>
    /// Uses the item: wears it if asked to, plays the given animation on its animators and the given clip at its position.
    /// </summary>
    public void Interact(bool useObject, string animationName, AudioClip audioClip, float useMultiplier = 0f)
    {
        if (useObject)
        {
            UseObject(useMultiplier, true, true);
        }

        if (!string.IsNullOrEmpty(animationName) && animatorsTransform != null)
        {
            // Every active Animator on animatorsTransform and its children plays the same state
            // name.
            foreach (Animator animator in animatorsTransform.GetComponentsInChildren<Animator>())
            {
                animator.Play(animationName);
            }
        }

        if (audioClip != null)
        {
            AudioController.Instance.PlayAudioClipAtPosition(transform.position, audioClip);
        }
    }

    public void SetObjectFromSerializer(InteractionItemSerializable iis)
    {
        base.SetObjectFromSerializer(iis);

        if (iis.interactionPointOccupants != null)
        {
            // Copies up to the shorter of the two lengths; null entries become empty, and points
            // beyond the saved list keep the values Awake set.
            for (int i = 0; i < iis.interactionPointOccupants.Count && i < interactionPointOccupants.Length; i++)
            {
                interactionPointOccupants[i] = iis.interactionPointOccupants[i] ?? string.Empty;
            }
        }
    }
}
