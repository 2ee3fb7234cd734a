/*
 * Drives a row of FlipTileUI children like a split-flap board. ForceRowText and ForceRowColor set
 * every tile at once, while HighlightRow colors and unlocks the tiles, then steps each unlocked
 * tile one character every 0.02 seconds until all show their text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A row of split-flap tiles that shows a line of text
public class FlipRowHandler : MonoBehaviour
{
	/// <summary>
	/// Flip order: a tile moves one step forward and wraps from the last character back to the
	/// space.
	/// </summary>
	private const string flipCharacters = " ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789:.-";
	private List<FlipTileUI> flipTiles;

	private void Awake()
	{
		flipTiles = GetComponentsInChildren<FlipTileUI>(true).ToList();
	}
	public void ForceRowColor(Enums.ColorType color)
	{
		for (int i = 0; i < flipTiles.Count; i++)
		{
			flipTiles[i].SetFlipTileSpriteByColorType(color);
		}
	}
	public void ForceRowText(string text)
	{
		for (int i = 0; i < flipTiles.Count; i++)
		{
			flipTiles[i].SetFlipTileCharacter(GetRowCharacter(text, i));
		}
	}
	// Each tile flips through the characters until it reaches its character of the text
	public IEnumerator HighlightRow(Enums.ColorType color, string text)
	{
		for (int i = 0; i < flipTiles.Count; i++)
		{
			flipTiles[i].SetLockedCharacterStatus(false);
			flipTiles[i].SetFlipTileSpriteByColorType(color);
		}
		bool rowLocked = false;
		while (!rowLocked)
		{
			rowLocked = true;
			for (int i = 0; i < flipTiles.Count; i++)
			{
				if (flipTiles[i].CharacterLocked())
				{
					continue;
				}
				char targetCharacter = GetRowCharacter(text, i);
				char currentCharacter = flipTiles[i].GetCurrentFlipTileCharacter();
				if (currentCharacter == targetCharacter)
				{
					flipTiles[i].SetLockedCharacterStatus(true);
					continue;
				}
				rowLocked = false;
				int currentIndex = flipCharacters.IndexOf(currentCharacter);
				// Characters outside the flip order jump straight to the target instead of
				// cycling.
				if (currentIndex < 0 || flipCharacters.IndexOf(targetCharacter) < 0)
				{
					flipTiles[i].SetFlipTileCharacter(targetCharacter);
				}
				else
				{
					flipTiles[i].SetFlipTileCharacter(flipCharacters[(currentIndex + 1) % flipCharacters.Length]);
				}
			}
			yield return new WaitForSeconds(0.02f);
		}
	}
	private char GetRowCharacter(string text, int index)
	{
		// Text shorter than the row pads with spaces; letters are uppercased to match the flip
		// order.
		return index < text.Length ? char.ToUpper(text[index]) : ' ';
	}
}
