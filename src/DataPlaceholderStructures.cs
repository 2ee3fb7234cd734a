/*
 * Holds the scene's references to airport-structure art: prefabs for runway and taxiway markings
 * and approach lights, plus sprites for taxiway centre lines, holding points, foundations and
 * fences. Awake stores the component in the static Instance, so other code reads these assets
 * through it. If several copies run Awake, the last one sets Instance.
 */
using UnityEngine;

public class DataPlaceholderStructures : MonoBehaviour {

    public static DataPlaceholderStructures Instance;

	public GameObject taxiwayFoundation;

	[Space]
	public GameObject runwayMarking;
	public GameObject runwayMarkingCenter;
	public GameObject runwayMarkingEdge;
	public GameObject runwayMarkingEdgeFlipped;

	[Space]
	public GameObject taxiwayMarkingEdge;
	public GameObject taxiwayMarkingInnerCorner;
	public GameObject taxiwayMarkingOuterCorner;

	[Space]
	public Sprite taxiwayMarkingCenter;
    public Sprite taxiwayMarkingCenterTurn;
    public Sprite taxiwayMarkingCenterTTurn;
	public Sprite taxiwayMarkingCenterXTurn;
    public Sprite taxiwayMarkingCenterEnd;

    public Sprite holdingPointAsphalt;
    public Sprite holdingPointGrass;

    [Space]
	public GameObject runwayApproachLightSmall;

    [Space]
    public GameObject grassTaxiwayMarkingEdge;

    public Sprite[] taxiwayFoundations;
    public Sprite[] standFoundations;
    public Sprite[] runwayFoundations;

    [Space]
    public Sprite straightFenceSprite;
    public Sprite turnFenceSprite;
    public Sprite tTurnFenceSprite;
    public Sprite xTurnFenceSprite;
    public Sprite endFenceSprite;
    public Sprite doubleEndFenceSprite;

    void Awake () {
		Instance = this;
	}


    /// <summary>
    /// Only Grass foundations get the grass holding-point sprite. Every other foundation type,
    /// including any added later, gets the asphalt sprite.
    /// </summary>
    public Sprite GetHoldingPointType(Enums.FoundationType foundation) {

        if (foundation == Enums.FoundationType.Grass) {
            return holdingPointGrass;
        } else {
            return holdingPointAsphalt;
        }
    }
}
