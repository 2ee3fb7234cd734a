/*
 * Serializable indexes and colors that select a person's look, tagged with the person's gender.
 */
using UnityEngine;

[System.Serializable]
public class PersonAppearance {

	public Enums.Gender genderType;
	public Color personClothingColor;
	public Color personHairColor;
	public Color personSkinColor;

	/// <summary>
	/// PersonModel.GeneratePersonVisualData fills these with random indexes into the
	/// DataPlaceholderPerson arrays.
	/// </summary>
	public int hairTopDownIndex;
	public int photoHairIndex;
	public int headTopDownIndex;
	public int photoFaceIndex;
	public int photoEyeIndex;
	public int photoNoseIndex;
	public int photoMouthIndex;
	public int photoClothesIndex;
	public int footwearIndex;
	public bool hasColorableClothing;

	public PersonAppearance(){}
}
