/*
 * Drives a placeable object's overlays. Awake finds them by child name: a placement tint sprite,
 * optional construction overlay sprites with an optional text canvas, and an optional particle
 * effect. Callers tint the placement sprite, switch the construction overlay for a construct or
 * deconstruct operation, set label text and swap materials for inside or outside. The sorting
 * layer and order are computed into shared temp fields and then applied to every overlay sprite
 * and to the canvas. When the parent does not toggle its sprite, SetTopMostLayerNameAndOrder
 * overwrites those fields so the overlay draws above the object's own sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using static Enums;
using System.Collections.Generic;

public class OverlayHandler : MonoBehaviour
{
	private PlaceableObject parentPlaceableObject;

	/// <summary>
	/// The canvas is only looked for when the sprites child exists, so hasConstructionOverlayCanvas
	/// being true implies hasConstructionOverlaySprites is true.
	/// </summary>
	[HideInInspector]
	public bool hasConstructionOverlaySprites = false;
	public bool hasConstructionOverlayCanvas = false;

	/// <summary>
	/// SetTopMostLayerNameAndOrder uses a layer's index in this array as its rank. A renderer on a
	/// layer missing from this list is ignored, and a new layer must be inserted at its drawing
	/// position.
	/// </summary>
	private readonly string[] sortingLayers = new string[] { "Default", "Background", "Ground", "BelowStructures", "AboveStructures", "Zones",
		"SeatingObjects", "PersonBelow", "VehicleBelow", "BelowObjects", "PersonAbove", "VehicleAbove", "Walls", "Aircraft", "AboveObjects", "Weather", "SpriteOverlay", "Grid"};

	[Space]
	[Header("--- Overlay Handler ---")]
	private SpriteRenderer overlaySprite;
	private Transform constructionOverlayTransform;
	private Transform constructionOverlaySpritesTransform;
	private Transform constructionOverlayCanvasTransform;
	private Canvas constructionOverlayCanvas;
	private List<SpriteRenderer> allConstructionOverlaySprites;
	private Text[] constructionOverlayTextLabels;
	private ParticleSystem overlayEffect;

	/// <summary>
	/// Scratch state shared between methods: SetTopMostLayerNameAndOrder writes
	/// tempSortingLayerName and tempSortingOrder, and SetConstructionOverlayByConstructionOperation
	/// then applies them.
	/// </summary>
	private SpriteRenderer[] tempSpriteRenderers;
	private SpriteRenderer tempSpriteRenderer;
	private Sprite tempOverlaySprite;
	private int highestSortingLayerIndex;
	private string tempSortingLayerName;
	private int tempSortingOrder;
	private Color tempColor;

	private void Awake()
	{
		parentPlaceableObject = transform.GetComponentInParent<PlaceableObject>();
		// Requires children named OverlaySprite and ConstructionOverlay. If either is missing,
		// Find returns null and the chained GetComponent or .transform call throws.
		overlaySprite = transform.Find("OverlaySprite").GetComponent<SpriteRenderer>();
		overlaySprite.sortingOrder = 10;
		overlaySprite.material = Singleton<DataPlaceholder>.Instance.nonLitMateral;

		constructionOverlayTransform = transform.Find("ConstructionOverlay").transform;
		if (constructionOverlayTransform.Find("ConstructionOverlaySprites") != null)
		{
			hasConstructionOverlaySprites = true;
			constructionOverlaySpritesTransform = constructionOverlayTransform.Find("ConstructionOverlaySprites").transform;
			allConstructionOverlaySprites = new List<SpriteRenderer>();
			for (int i = 0; i < constructionOverlaySpritesTransform.childCount; i++)
			{
				allConstructionOverlaySprites.Add(constructionOverlaySpritesTransform.GetChild(i).GetComponent<SpriteRenderer>());
			}

			if (constructionOverlayTransform.Find("ConstructionOverlayCanvas") != null)
			{
				hasConstructionOverlayCanvas = true;
				constructionOverlayCanvasTransform = constructionOverlayTransform.Find("ConstructionOverlayCanvas").transform;
				constructionOverlayCanvas = constructionOverlayCanvasTransform.GetComponent<Canvas>();
				// Passing true includes inactive labels, so labels under a hidden canvas are
				// recoloured too.
				constructionOverlayTextLabels = constructionOverlayCanvasTransform.GetComponentsInChildren<Text>(true);
				for (int i = 0; i < constructionOverlayTextLabels.Length; i++)
				{
					constructionOverlayTextLabels[i].color = Singleton<DataPlaceholder>.Instance.constructionOverlayTextLabelColor;
				}
			}
		}

		if (transform.Find("OverlayEffect") != null)
		{
			overlayEffect = transform.Find("OverlayEffect").GetComponent<ParticleSystem>();
		}

		if (hasConstructionOverlaySprites)
		{
			for (int i = 0; i < allConstructionOverlaySprites.Count; i++)
			{
				allConstructionOverlaySprites[i].material = Singleton<DataPlaceholder>.Instance.generalDiffuseMaterial;
			}
		}

		overlaySprite.gameObject.SetActive(true);
		TogglePlacementOverlayActivationStatus(true);
		ToggleConstructionOverlayActivationStatus(true);
	}

	public void SetPlacementOverlayColor(Color color)
	{
		TogglePlacementOverlayActivationStatus(true);
		overlaySprite.color = color;
	}

	public void SetConstructionOverlayByConstructionOperation(ConstructionOperation constructionOperation, bool hasBeenBuilt)
	{
		ToggleConstructionOverlayActivationStatus(true);
		// Construct uses the construction sprite on Zones at order 0 in white. Deconstruct is
		// light red: a built object gets the deconstruction sprite on SpriteOverlay at order 1, an
		// unbuilt one reuses the construction sprite on Zones at order 0. Any other operation
		// leaves the temp values from the previous call.
		switch (constructionOperation)
		{
			case ConstructionOperation.Construct:
				tempOverlaySprite = Singleton<DataPlaceholder>.Instance.constructionOverlaySprite;
				tempSortingLayerName = "Zones";
				tempSortingOrder = 0;
				tempColor = Singleton<DataPlaceholder>.Instance.whiteColor;
				break;
			case ConstructionOperation.Deconstruct:
				tempColor = Singleton<DataPlaceholder>.Instance.lightRedColor;
				if (hasBeenBuilt)
				{
					tempOverlaySprite = Singleton<DataPlaceholder>.Instance.deconstructionOverlaySprite;
					tempSortingLayerName = "SpriteOverlay";
					tempSortingOrder = 1;
				}
				else
				{
					tempOverlaySprite = Singleton<DataPlaceholder>.Instance.constructionOverlaySprite;
					tempSortingLayerName = "Zones";
					tempSortingOrder = 0;
				}
				break;
		}

		// Replaces the layer and order chosen above with values just above the object's own
		// sprites.
		if (!parentPlaceableObject.shouldToggleSprite)
		{
			SetTopMostLayerNameAndOrder();
		}

		if (hasConstructionOverlaySprites)
		{
			for (int i = 0; i < allConstructionOverlaySprites.Count; i++)
			{
				allConstructionOverlaySprites[i].sprite = tempOverlaySprite;
				allConstructionOverlaySprites[i].sortingLayerName = tempSortingLayerName;
				allConstructionOverlaySprites[i].sortingOrder = tempSortingOrder;
				allConstructionOverlaySprites[i].color = tempColor;
			}

			if (hasConstructionOverlayCanvas)
			{
				constructionOverlayCanvasTransform.gameObject.SetActive(true);
				constructionOverlayCanvas.sortingLayerName = tempSortingLayerName;
				// The canvas stays on the same layer, 15 orders above the sprites. For example,
				// Zones/0 puts the canvas at Zones/15, so labels draw over the overlay sprites.
				constructionOverlayCanvas.sortingOrder = tempSortingOrder + 15;
				if (constructionOperation == ConstructionOperation.Construct)
				{
					for (int i = 0; i < constructionOverlayTextLabels.Length; i++)
					{
						constructionOverlayTextLabels[i].color = Singleton<DataPlaceholder>.Instance.constructionOverlayTextLabelColor;
					}
				}
				else if (constructionOperation == ConstructionOperation.Deconstruct)
				{
					for (int i = 0; i < constructionOverlayTextLabels.Length; i++)
					{
						constructionOverlayTextLabels[i].color = Singleton<DataPlaceholder>.Instance.deconstructionOverlayTextLabelColor;
					}
				}
			}
		}
	}

	/// <summary>
	/// SetActive is only called when the state actually changes.
	/// </summary>
	public void TogglePlacementOverlayActivationStatus(bool status)
	{
		if (status)
		{
			if (!overlaySprite.gameObject.activeSelf)
			{
				overlaySprite.gameObject.SetActive(true);
			}
		}
		else
		{
			if (overlaySprite.gameObject.activeSelf)
			{
				overlaySprite.gameObject.SetActive(false);
			}
		}
	}				

	public void ToggleConstructionOverlayActivationStatus(bool status)
	{
		if (status)
		{
			if (!constructionOverlayTransform.gameObject.activeSelf)
			{
				constructionOverlayTransform.gameObject.SetActive(true);
			}
		}
		else
		{
			if (constructionOverlayTransform.gameObject.activeSelf)
			{
				constructionOverlayTransform.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Every label gets the same text. This is only usable when hasConstructionOverlayCanvas is
	/// true, because otherwise the label array is never assigned.
	/// </summary>
	public void SetConstructionOverlayText(string text)
	{
		for (int i = 0; i < constructionOverlayTextLabels.Length; i++)
		{
			constructionOverlayTextLabels[i].text = text;
		}
	}

	public void TriggerPlacementEffect()
	{
		if (overlayEffect != null)
		{
			overlayEffect.Play();
		}
	}

	/// <summary>
	/// Checks every SpriteRenderer under the parent's sprite transform, inactive ones included. A
	/// renderer whose listed layer index is at least the current highest takes over the layer name.
	/// If its order is also at least the current temp order, the temp order becomes its order plus
	/// 5. The order carries across layers: Ground order 3 then Walls order 1 gives Ground/8, then
	/// Walls/8, because 1 is below 8.
	/// </summary>
	public void SetTopMostLayerNameAndOrder()
	{
		highestSortingLayerIndex = 0;
		tempSortingLayerName = string.Empty;
		tempSortingOrder = 0;

		tempSpriteRenderers = parentPlaceableObject.spriteTransform.GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < tempSpriteRenderers.Length; i++)
		{
			for (int j = 0; j < sortingLayers.Length; j++)
			{
				if (tempSpriteRenderers[i].sortingLayerName.Equals(sortingLayers[j]) && j >= highestSortingLayerIndex)
				{
					highestSortingLayerIndex = j;
					tempSortingLayerName = sortingLayers[j];
					if (tempSpriteRenderers[i].sortingOrder >= tempSortingOrder)
					{
						tempSortingOrder = tempSpriteRenderers[i].sortingOrder + 5;
					}
				}
			}
		}

		// If no renderer matched a listed layer, this falls back to SpriteOverlay/1, the same slot
		// a built deconstruction uses.
		if (tempSortingLayerName.Equals(string.Empty) && tempSortingOrder == 0)
		{
			tempSortingLayerName = "SpriteOverlay";
			tempSortingOrder = 1;
		}
	}

	/// <summary>
	/// Inside objects get the non-lit materials and outside ones the diffuse materials. This covers
	/// the construction sprites and the particle renderer but not the placement sprite.
	/// </summary>
	public void UpdateOverlaySpriteMaterial(bool isInside)
	{
		if (hasConstructionOverlaySprites)
		{
			for (int i = 0; i < allConstructionOverlaySprites.Count; i++)
			{
				allConstructionOverlaySprites[i].material = isInside ? Singleton<DataPlaceholder>.Instance.nonLitMateral : Singleton<DataPlaceholder>.Instance.generalDiffuseMaterial;
			}
		}

		if (overlayEffect != null)
		{
			overlayEffect.GetComponent<ParticleSystemRenderer>().material = isInside ? Singleton<DataPlaceholder>.Instance.paricleNonLitMateral : Singleton<DataPlaceholder>.Instance.particleGeneralDiffuseMaterial;
		}
	}
}
