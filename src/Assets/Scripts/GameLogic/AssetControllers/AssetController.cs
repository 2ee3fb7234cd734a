using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetController : MonoBehaviour, IPoolableObject, IGameWorldClickHandler
{
    #region CLASS VARIABLES

        [Header("--- Asset Controller ---")]
            protected AssetModel assetModel;
            public SpriteRenderer spriteRenderer;
            private Vector2[] assetHitboxes;

    #endregion

    #region GETTERS / SETTERS

            public AssetModel AssetModel
            {
                get { return GetModel<AssetModel>(); }
            }

            public Enums.ObjectPoolType ObjectPoolType
            {
                get
                {
                    if (this is BagController)
                    {
                        return Enums.ObjectPoolType.Bag;
                    }
                    else if (this is ToolController)
                    {
                        return Enums.ObjectPoolType.Tool;
                    }
                    else if (this is GoodsController)
                    {
                        return Enums.ObjectPoolType.Goods;
                    }
                    return Enums.ObjectPoolType.Unspecified;
                }
            }

    #endregion

    #region METHODS

            // Called once the model exists (the subclass creates it), before the asset is used
            public virtual void Initialize()
            {
                spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                assetHitboxes = new Vector2[] { new Vector2(0.5f, 0.5f) };

                if (spriteRenderer != null)
                {
                    AssetModel.originalSpriteSortingLayer = spriteRenderer.sortingLayerName;
                    AssetModel.originalSpriteSortingOrder = spriteRenderer.sortingOrder;
                }
            }

            public virtual void Launch()
            {
                gameObject.SetActive(true);
            }

            // Called when restored to the pool: the asset leaves the airport's list, its graphics go back to the prefab's and the model is dropped
            public virtual void Reset()
            {
                StopAllCoroutines();

                if (assetModel != null)
                {
                    Singleton<AirportController>.Instance.RemoveFromAssetList(this);

                    if (spriteRenderer != null)
                    {
                        spriteRenderer.sortingLayerName = assetModel.originalSpriteSortingLayer;
                        spriteRenderer.sortingOrder = assetModel.originalSpriteSortingOrder;
                        spriteRenderer.color = Color.white;
                        spriteRenderer.enabled = true;
                    }
                }

                assetModel = null;
                assetHitboxes = null;
            }

            public T GetModel<T>() where T : AssetModel
            {
                return assetModel as T;
            }

            public string GetAssetReferenceID()
            {
                return assetModel.referenceID;
            }

            // Give the asset to a person as its owner
            public void ClaimAsset(string personReferenceID)
            {
                assetModel.owningParentReferenceID = personReferenceID;
                assetModel.isClaimed = true;
            }

            // A person starts carrying the asset
            public void PickUpAsset(string personReferenceID)
            {
                SetHoldingParentReferenceID(personReferenceID);
                assetModel.isBeingHandled = true;
                assetModel.isBeingHandledByOwner = personReferenceID.Equals(assetModel.owningParentReferenceID);
            }

            // The carrying person sets the asset down for a moment (it stays in the person's care)
            public void PutDownAsset(Vector3 position)
            {
                PlaceInWorld(position);
                assetModel.isBeingHandled = false;
            }

            // The carrying person lets go of the asset; an owner abandoning it gives up the claim
            public void ReleaseAsset(Vector3 position, bool abandonAsset)
            {
                if (abandonAsset && assetModel.owningParentReferenceID.Equals(assetModel.holdingParentReferenceID))
                {
                    assetModel.owningParentReferenceID = string.Empty;
                    assetModel.isClaimed = false;
                }

                PlaceInWorld(position);
                assetModel.isBeingHandled = false;
                assetModel.isBeingHandledByOwner = false;
            }

            private void PlaceInWorld(Vector3 position)
            {
                assetModel.holdingParentReferenceID = string.Empty;
                SetParentTransform();
                transform.position = position;
                gameObject.SetActive(true);
            }

            public void SetHoldingParentReferenceID(string holdingParentReferenceID)
            {
                assetModel.holdingParentReferenceID = holdingParentReferenceID;
            }

            // Parent the asset to whatever holds it: a trailer, a person's inventory, or the world
            public void SetParentTransform()
            {
                TrailerController trailer = Singleton<TrafficController>.Instance.GetTrailerByReferenceID<TrailerController>(assetModel.holdingParentReferenceID);
                PersonController person = trailer == null ? Singleton<AirportController>.Instance.GetPersonByReferenceID<PersonController>(assetModel.holdingParentReferenceID) : null;

                if (trailer != null)
                {
                    transform.SetParent(trailer.transform);
                }
                else if (person != null)
                {
                    person.SetAssetInventoryParent(this);
                }
                else
                {
                    transform.SetParent(FolderController.Instance.genericAssetFolder);
                }
            }

            public void SetMaterial(Material material)
            {
                if (spriteRenderer != null)
                {
                    spriteRenderer.material = material;
                }
            }

            // Returns whether a person with these free carrying positions can take the asset: one for the hands (or anywhere) goes on
            // any free position, as ramp agents take up to three bags a trip (EmployeeController); others need their own position
            public bool IsCarryingPossible(List<Enums.AssetCarryType> possibleCarryingTypes)
            {
                switch (assetModel.carryType)
                {
                    case Enums.AssetCarryType.Any:
                    case Enums.AssetCarryType.AnyHand:
                        return possibleCarryingTypes.Count > 0;
                    default:
                        return possibleCarryingTypes.Contains(assetModel.carryType);
                }
            }

            // Graphics of an asset that is carried or lying around
            public virtual void SetAssetGraphics()
            {
                if (spriteRenderer == null)
                {
                    return;
                }

                spriteRenderer.sortingLayerName = assetModel.originalSpriteSortingLayer;
                spriteRenderer.sortingOrder = assetModel.originalSpriteSortingOrder;
                spriteRenderer.color = assetModel.spriteColor;
                spriteRenderer.enabled = true;
            }

            public virtual void UpdateReferenceVariables()
            {
            }

            // Move straight to the model's current target position
            protected IEnumerator GoToPositionDirect()
            {
                while (!Utils.IsPositionWithinArea(transform.position, assetModel.acceptedTargetDistance, assetModel.currentTargetPosition))
                {
                    MovementController.Move(transform, assetModel.currentTargetPosition, assetModel.movementSpeed);
                    yield return null;
                }

                transform.position = assetModel.currentTargetPosition;
            }

            // Store the transform in the model before it is saved
            public void SetPositionAndRotation()
            {
                assetModel.spawnedFromSerializer = true;
                assetModel.position = transform.position;
                assetModel.rotation = transform.rotation;
            }

            // Take over a model read from a save
            public void RestoreAssetFromSerialier(AssetModel model)
            {
                assetModel = model;
                transform.position = model.position;
                transform.rotation = model.rotation;

                Singleton<AirportController>.Instance.AddAssetToList(this);
                SetParentTransform();
            }

            public bool DoesGameObjectExist()
            {
                return this != null;
            }

            public GameWorldClickData GetGameWorldClickData()
            {
                return new GameWorldClickData(transform.position, assetHitboxes);
            }

    #endregion
}
