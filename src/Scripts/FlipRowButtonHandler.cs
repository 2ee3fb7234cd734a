/*
 * Animates one split-flap menu row on hover. A looping coroutine watches the pointer focus flag
 * and flips the row between standardText and highlightText, alternating black and white tiles on
 * each flip. Other scripts can set the start text directly or trigger animated flips for a reset
 * or a scene change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FlipRowButtonHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private FlipRowHandler flipRowHandler;
	private bool hasFocus;
	/// <summary>
	/// True while the row shows standardText, so a held hover causes one flip rather than a flip
	/// every frame.
	/// </summary>
	private bool focusReset;

	public Enums.ColorType currentColor;
	public string standardText;
	public string highlightText;

	private void Awake()
	{
		flipRowHandler = transform.Find("FlipRow").GetComponent<FlipRowHandler>();
		focusReset = true;
	}
	private void Start()
	{
		flipRowHandler.ForceRowColor(currentColor);
		StartCoroutine(AnimateFlipRow());
	}
	public void SetStartText(string text)
	{
		flipRowHandler.ForceRowText(text);
	}
	public void ResetStartTextByAnimation()
	{
		StartCoroutine(flipRowHandler.HighlightRow(currentColor, standardText));
	}
	public void SetSceneChangeTextByAnimation(string text)
	{
		StartCoroutine(flipRowHandler.HighlightRow(CycleRowColor(), text));
	}
	private IEnumerator AnimateFlipRow()
	{
		while (true)
		{
			if (hasFocus && focusReset)
			{
				focusReset = false;
				// Yielding on the flip means focus changes during the animation are handled only
				// after it ends. For example, a quick enter and exit still plays the highlight
				// flip and then the flip back.
				yield return StartCoroutine(flipRowHandler.HighlightRow(CycleRowColor(), highlightText));
			}
			else if (!hasFocus && focusReset == false)
			{
				focusReset = true;
				yield return StartCoroutine(flipRowHandler.HighlightRow(CycleRowColor(), standardText));
			}
			yield return null;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		hasFocus = true;
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		hasFocus = false;
	}
	/// <summary>
	/// Toggles between Black and White and stores the result; any other colour, such as Red, is
	/// returned unchanged.
	/// </summary>
	private Enums.ColorType CycleRowColor()
	{
		
		if (currentColor == Enums.ColorType.Black)
		{
			currentColor = Enums.ColorType.White;
			return Enums.ColorType.White;
		}
		else if (currentColor == Enums.ColorType.White)
		{
			currentColor = Enums.ColorType.Black;
			return Enums.ColorType.Black;
		}
		return currentColor;
	}
}
