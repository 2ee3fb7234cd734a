/*
 * Builds a CEO portrait from layered sprites: Start picks a random gender and random features, and
 * buttons then step each feature forward or backward. The gender decides which sprite arrays fill
 * the current… fields. Every change is mirrored into a PersonAppearance, which SetPlayerAppearance
 * hands to MainMenuWorldController's new profile. A button must call SetButtonDirection before
 * CycleAvatarObject, because the step function is null until then and invoking it throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class CEOAvatarBuilderUI : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; AirportCreationMenuUI reaches the avatar through it once the CEO name
    /// passes.
    /// </summary>
    public static CEOAvatarBuilderUI Instance;

    public Image hair;
    public Image face;
    public Image eyes;
    public Image nose;
    public Image mouth;
    public Image clothes;

    /// <summary>
    /// Current positions in the matching current… arrays or color tables, kept equal to the indices
    /// stored in playerAppearance.
    /// </summary>
    private int hairArrayIndex = 0;
    private int hairColorArrayIndex = 0;
    private int faceArrayIndex = 0;
    private int skinColorArrayIndex = 0;
    private int eyesArrayIndex = 0;
    private int noseArrayIndex = 0;
    private int mouthArrayIndex = 0;
    private int clothesArrayIndex = 0;

    /// <summary>
    /// Created in Awake and filled in on Start, so it holds a full appearance before the first
    /// frame runs.
    /// </summary>
    private PersonAppearance playerAppearance;
    /// <summary>
    /// Sprite sets for the current gender, swapped by SetListsByGender; their lengths bound the
    /// feature indices.
    /// </summary>
    [HideInInspector]
    public Sprite[] currentPersonPhotoFaces;
    [HideInInspector]
    public Sprite[] currentPersonPhotoHairs;
    [HideInInspector]
    public Sprite[] currentPersonPhotoNoses;
    [HideInInspector]
    public Sprite[] currentPersonPhotoMouths;
    [HideInInspector]
    public Sprite[] currentPersonPhotoEyes;
    [HideInInspector]
    public Sprite[] currentPersonPhotoClothesNonColorable;
    [HideInInspector]
    public Sprite[] currentPersonPhotoClothesColorable;

    private void Awake() {
        Instance = this;

        // Each layer is found by a fixed child name under AvatarPhoto.
        hair = transform.Find("AvatarPhoto").Find("Hair").GetComponent<Image>();
        face = transform.Find("AvatarPhoto").Find("Face").GetComponent<Image>();
        eyes = transform.Find("AvatarPhoto").Find("Eyes").GetComponent<Image>();
        nose = transform.Find("AvatarPhoto").Find("Nose").GetComponent<Image>();
        mouth = transform.Find("AvatarPhoto").Find("Mouth").GetComponent<Image>();
        clothes = transform.Find("AvatarPhoto").Find("Clothes").GetComponent<Image>();

        playerAppearance = new PersonAppearance();
    }

    void Start() {
        RandomizeAppearance(true);
    }

    /// <summary>
    /// With randomizeGender false, the stored gender is kept and only the features are redrawn.
    /// Each index is drawn with the array's last slot as its upper bound. The hair index drives
    /// both the photo hair and the top-down hair, and clothes come from the non-colorable set.
    /// </summary>
    private void RandomizeAppearance(bool randomizeGender) {

        if (randomizeGender) {
            if (Utils.RandomRangeF(0f, 1f) < 0.5f) {
                playerAppearance.genderType = Enums.Gender.Female;
            }
            else {
                playerAppearance.genderType = Enums.Gender.Male;
            }
        }

        // Must run before the draws, since the array lengths used below depend on gender.
        SetListsByGender(playerAppearance.genderType); // set the lists based on the gender variable

        hairArrayIndex = Utils.RandomRangeI(0f, currentPersonPhotoHairs.Length - 1);
        hairColorArrayIndex = Utils.RandomRangeI(0f, Singleton<DataPlaceholderPerson>.Instance.hairColors.Length - 1);
        faceArrayIndex = Utils.RandomRangeI(0f, currentPersonPhotoFaces.Length - 1);
        skinColorArrayIndex = Utils.RandomRangeI(0f, Singleton<DataPlaceholderPerson>.Instance.personSkinColor.Length - 1);
        eyesArrayIndex = Utils.RandomRangeI(0f, currentPersonPhotoEyes.Length - 1);
        noseArrayIndex = Utils.RandomRangeI(0f, currentPersonPhotoNoses.Length - 1);
        mouthArrayIndex = Utils.RandomRangeI(0f, currentPersonPhotoMouths.Length - 1);
        clothesArrayIndex = Utils.RandomRangeI(0f, currentPersonPhotoClothesNonColorable.Length - 1);

        // Set the avatar photos
        hair.sprite = currentPersonPhotoHairs[hairArrayIndex];
        hair.color = Singleton<DataPlaceholderPerson>.Instance.hairColors[hairColorArrayIndex];
        face.sprite = currentPersonPhotoFaces[faceArrayIndex];
        face.color = Singleton<DataPlaceholderPerson>.Instance.personSkinColor[skinColorArrayIndex];
        eyes.sprite = currentPersonPhotoEyes[eyesArrayIndex];
        nose.sprite = currentPersonPhotoNoses[noseArrayIndex];
        mouth.sprite = currentPersonPhotoMouths[mouthArrayIndex];
        clothes.sprite = currentPersonPhotoClothesNonColorable[clothesArrayIndex];

        // Set these in the playerAppearance
        playerAppearance.photoHairIndex = hairArrayIndex;
        playerAppearance.hairTopDownIndex = hairArrayIndex;
        playerAppearance.personHairColor = Singleton<DataPlaceholderPerson>.Instance.hairColors[hairColorArrayIndex];
        playerAppearance.photoFaceIndex = faceArrayIndex;
        playerAppearance.personSkinColor = Singleton<DataPlaceholderPerson>.Instance.personSkinColor[skinColorArrayIndex];
        playerAppearance.photoEyeIndex = eyesArrayIndex;
        playerAppearance.photoNoseIndex = noseArrayIndex;
        playerAppearance.photoMouthIndex = mouthArrayIndex;
        playerAppearance.photoClothesIndex = clothesArrayIndex;
    }

    /// <summary>
    /// The string picks a feature. Its index is moved by buttonDirection, wrapped by
    /// CheckArrayBounds, shown on the layer and recorded in playerAppearance. An unknown string
    /// does nothing.
    /// </summary>
    public void CycleAvatarObject(string objectType) {
        switch (objectType) {
            case "hair":
                hairArrayIndex = CheckArrayBounds(buttonDirection.Invoke(hairArrayIndex), currentPersonPhotoHairs.Length);
                hair.sprite = currentPersonPhotoHairs[hairArrayIndex];
                playerAppearance.photoHairIndex = hairArrayIndex;
                playerAppearance.hairTopDownIndex = hairArrayIndex;
                break;
            case "hairColor":
                hairColorArrayIndex = CheckArrayBounds(buttonDirection.Invoke(hairColorArrayIndex), Singleton<DataPlaceholderPerson>.Instance.hairColors.Length);
                hair.color = Singleton<DataPlaceholderPerson>.Instance.hairColors[hairColorArrayIndex];
                playerAppearance.personHairColor = Singleton<DataPlaceholderPerson>.Instance.hairColors[hairColorArrayIndex];
                break;
            // Face flips the gender, swaps the arrays and steps the face.
            // RandomizeAppearance(false) then redraws every feature, face included, from the new
            // gender's arrays.
            case "face":
                if (playerAppearance.genderType == Enums.Gender.Female) {
                    playerAppearance.genderType = Enums.Gender.Male;
                }
                else {
                    playerAppearance.genderType = Enums.Gender.Female;
                }
                // Swapped before the step, so the face index is wrapped against the new gender's
                // face array.
                SetListsByGender(playerAppearance.genderType);
                faceArrayIndex = CheckArrayBounds(buttonDirection.Invoke(faceArrayIndex), currentPersonPhotoFaces.Length);
                face.sprite = currentPersonPhotoFaces[faceArrayIndex];
                playerAppearance.photoFaceIndex = faceArrayIndex;
                RandomizeAppearance(false); // randomize everything except gender
                break;
            case "skinColor":
                skinColorArrayIndex = CheckArrayBounds(buttonDirection.Invoke(skinColorArrayIndex), Singleton<DataPlaceholderPerson>.Instance.personSkinColor.Length);
                face.color = Singleton<DataPlaceholderPerson>.Instance.personSkinColor[skinColorArrayIndex];
                playerAppearance.personSkinColor = Singleton<DataPlaceholderPerson>.Instance.personSkinColor[skinColorArrayIndex];
                break;
            case "eyes":
                eyesArrayIndex = CheckArrayBounds(buttonDirection.Invoke(eyesArrayIndex), currentPersonPhotoEyes.Length);
                eyes.sprite = currentPersonPhotoEyes[eyesArrayIndex];
                playerAppearance.photoEyeIndex = eyesArrayIndex;
                break;
            case "nose":
                noseArrayIndex = CheckArrayBounds(buttonDirection.Invoke(noseArrayIndex), currentPersonPhotoNoses.Length);
                nose.sprite = currentPersonPhotoNoses[noseArrayIndex];
                playerAppearance.photoNoseIndex = noseArrayIndex;
                break;
            case "mouth":
                mouthArrayIndex = CheckArrayBounds(buttonDirection.Invoke(mouthArrayIndex), currentPersonPhotoMouths.Length);
                mouth.sprite = currentPersonPhotoMouths[mouthArrayIndex];
                playerAppearance.photoMouthIndex = mouthArrayIndex;
                break;
            case "clothes":
                clothesArrayIndex = CheckArrayBounds(buttonDirection.Invoke(clothesArrayIndex), currentPersonPhotoClothesNonColorable.Length);
                clothes.sprite = currentPersonPhotoClothesNonColorable[clothesArrayIndex];
                playerAppearance.photoClothesIndex = clothesArrayIndex;
                break;
        }
    }

    /// <summary>
    /// Null until SetButtonDirection runs; an unknown direction string leaves the previous function
    /// in place.
    /// </summary>
    private System.Func<int, int> buttonDirection;

    /// <summary>
    /// Forward adds one and backward subtracts one: hair index 2 becomes 3 or 1 on the next
    /// CycleAvatarObject call.
    /// </summary>
    public void SetButtonDirection(string direction) {
        switch (direction) {
            case "forward":
                buttonDirection = (x => x + 1);
                break;
            case "backward":
                buttonDirection = (x => x - 1);
                break;
        }
    }

    /// <summary>
    /// Faces, hairs, mouths and non-colorable clothes differ by gender, while noses, eyes and
    /// colorable clothes are shared. The feature indices are left as they are.
    /// </summary>
    private void SetListsByGender(Enums.Gender gender) {
        switch (gender) {
            case Enums.Gender.Female:
                currentPersonPhotoFaces = Singleton<DataPlaceholderPerson>.Instance.personPhotoFacesFemale;
                currentPersonPhotoHairs = Singleton<DataPlaceholderPerson>.Instance.personPhotoHairsFemale;
                currentPersonPhotoNoses = Singleton<DataPlaceholderPerson>.Instance.personPhotoNoses;
                currentPersonPhotoMouths = Singleton<DataPlaceholderPerson>.Instance.personPhotoMouthsFemale;
                currentPersonPhotoEyes = Singleton<DataPlaceholderPerson>.Instance.personPhotoEyes;
                currentPersonPhotoClothesNonColorable = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesNonColorableFemale;
                currentPersonPhotoClothesColorable = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesColorable;
                break;
            case Enums.Gender.Male:
                currentPersonPhotoFaces = Singleton<DataPlaceholderPerson>.Instance.personPhotoFacesMale;
                currentPersonPhotoHairs = Singleton<DataPlaceholderPerson>.Instance.personPhotoHairsMale;
                currentPersonPhotoNoses = Singleton<DataPlaceholderPerson>.Instance.personPhotoNoses;
                currentPersonPhotoMouths = Singleton<DataPlaceholderPerson>.Instance.personPhotoMouthsMale;
                currentPersonPhotoEyes = Singleton<DataPlaceholderPerson>.Instance.personPhotoEyes;
                currentPersonPhotoClothesNonColorable = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesNonColorableMale;
                currentPersonPhotoClothesColorable = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesColorable;
                break;
        }
    }

    /// <summary>
    /// Same wrapping rule as the airport menu: with length 5, 5 becomes 0 and -1 becomes 4, and an
    /// empty array still yields 0.
    /// </summary>
    private int CheckArrayBounds(int arrayIndex, int lenght) { // Returns a value that represents the array bounds; this is for the transitioning of array indexing when cycling through the array
        if (arrayIndex >= lenght) {
            return 0;
        }
        else if (arrayIndex <= -1) {
            return lenght - 1;
        }
        return arrayIndex;
    }

    #region set new player data variables
    /// <summary>
    /// Hands the current appearance to the new profile. AirportCreationMenuUI calls it once the CEO
    /// name passes, so the avatar on screen at that moment is what gets stored.
    /// </summary>
    public void SetPlayerAppearance() {
        Singleton<MainMenuWorldController>.Instance.newPlayerSessionProfileData.playerAppearance = playerAppearance;
    }
    #endregion
}
