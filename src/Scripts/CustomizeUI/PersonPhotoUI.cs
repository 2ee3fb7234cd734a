/*
 * Builds a layered portrait from sprites picked by index out of the DataPlaceholderPerson
 * singleton's arrays. InitializePersonPhoto must run first: it caches the RectTransform and the
 * Image on each named child, and both SetPhotoSprites and SetFrameColor use those cached
 * references. Face, mouth, hair and clothes come from separate female or male arrays chosen by
 * gender, while nose and eyes each come from one shared array. Hair and skin colors are then
 * applied as tints.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonPhotoUI : MonoBehaviour 
{
    private RectTransform rect;
    private Image face;
    private Image eyes;
    private Image mouth;
    private Image nose;
    private Image hair;
    private Image clothes;
    private Image frame;

    public void InitializePersonPhoto()
    {
        rect = GetComponent<RectTransform>();

        Transform head = transform.Find("Head");

        face    = head.Find("Face").GetComponent<Image>();
        eyes    = head.Find("Eyes").GetComponent<Image>();
        mouth   = head.Find("Mouth").GetComponent<Image>();
        nose    = head.Find("Nose").GetComponent<Image>();
        hair    = head.Find("Hair").GetComponent<Image>();

        clothes = transform.Find("Clothes").GetComponent<Image>();

        // Frame is optional: when the child is missing, frame stays null, and SetFrameColor needs
        // it to be present.
        if (transform.Find("Frame") != null)
        {
            frame   = transform.Find("Frame").GetComponent<Image>();
        }
    }

    public void SetPhotoSprites(PersonAppearance personAppearance)
    {
        // Scale is reset to one on every call, before any sprite is set.
        rect.localScale = Vector3.one;

        // Any gender other than Female uses the male arrays. Every index in personAppearance must
        // lie within the bounds of the array it indexes.
        if (personAppearance.genderType == Enums.Gender.Female)
        {
            face.sprite     = Singleton<DataPlaceholderPerson>.Instance.personPhotoFacesFemale[personAppearance.photoFaceIndex];
            mouth.sprite    = Singleton<DataPlaceholderPerson>.Instance.personPhotoMouthsFemale[personAppearance.photoMouthIndex];
            hair.sprite     = Singleton<DataPlaceholderPerson>.Instance.personPhotoHairsFemale[personAppearance.photoHairIndex];
            clothes.sprite  = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesNonColorableFemale[personAppearance.photoClothesIndex];
        }
        else
        {
            face.sprite     = Singleton<DataPlaceholderPerson>.Instance.personPhotoFacesMale[personAppearance.photoFaceIndex];
            mouth.sprite    = Singleton<DataPlaceholderPerson>.Instance.personPhotoMouthsMale[personAppearance.photoMouthIndex];
            hair.sprite     = Singleton<DataPlaceholderPerson>.Instance.personPhotoHairsMale[personAppearance.photoHairIndex];
            clothes.sprite  = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesNonColorableMale[personAppearance.photoClothesIndex];
        }

        nose.sprite     = Singleton<DataPlaceholderPerson>.Instance.personPhotoNoses[personAppearance.photoNoseIndex];
        eyes.sprite     = Singleton<DataPlaceholderPerson>.Instance.personPhotoEyes[personAppearance.photoEyeIndex];

        // An Image color multiplies its sprite, so these tint the chosen hair and face sprites
        // rather than replacing them.
        hair.color = personAppearance.personHairColor;
        face.color = personAppearance.personSkinColor;
    }

    public void SetFrameColor(Color color)
    {
        frame.color = color;
    }
}
