/*
 * Wraps a single split-flap tile: its background sprite or tint, the one character it shows, that
 * character's colour, and a locked flag stored for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlipTileUI : MonoBehaviour
{
	private Image flipTileImage;
	private Text flipTileText;
	private bool characterLocked;

	private void Awake()
	{
		flipTileImage = transform.GetComponent<Image>();
		flipTileText = transform.Find("Text").GetComponent<Text>();
		// Starting with a space guarantees that GetCurrentFlipTileCharacter finds a character at
		// index 0.
		SetFlipTileCharacter(' ');
	}
	public void SetFlipTileImageColor(Color color)
	{
		flipTileImage.color = color;
	}
	public void SetFlipTileSpriteByColorType(Enums.ColorType color)
	{
		// Red reuses the black tile sprite with red text. Colours not listed here leave the tile
		// unchanged.
		if (color == Enums.ColorType.Black)
		{
			flipTileImage.sprite = MainMenuUI.Instance.flipTileBlackSprite;
			SetFlipTileCharacterColor(Color.white);
		}
		else if (color == Enums.ColorType.White)
		{
			flipTileImage.sprite = MainMenuUI.Instance.flipTileWhiteSprite;
			SetFlipTileCharacterColor(Color.black);
		}
		else if (color == Enums.ColorType.Red)
		{
			flipTileImage.sprite = MainMenuUI.Instance.flipTileBlackSprite;
			SetFlipTileCharacterColor(Color.red);
		}
	}
	public void SetFlipTileCharacter(char character)
	{
		flipTileText.text = character.ToString();
	}
	public void SetFlipTileCharacterColor(Color color)
	{
		flipTileText.color = color;
	}
	public char GetCurrentFlipTileCharacter()
	{
		return flipTileText.text[0];
	}
	public bool CharacterLocked()
	{
		return characterLocked;
	}
	public void SetLockedCharacterStatus(bool status)
	{
		characterLocked = status;
	}
}
