/*
 * A single shared hover tooltip. DisplayPanel picks the pivot from the requested side, sizes the
 * text width from the string's length, moves the panel to the given position and fills the main
 * text and an optional header. UpdatePanelPosition moves an open panel, and HidePanel clears the
 * text and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class HoverPanel : MonoBehaviour 
{
	public static HoverPanel Instance;

	Text 		headerText;
	Text 		mainText;
	RectTransform 	rect;
	Image		panel;

	LayoutElement[] textLayouts;

	void Awake() 
	{
		Instance = this;
		mainText = transform.Find("DescriptionText").GetComponent<Text>();
		headerText = transform.Find("HeaderText").GetComponent<Text>();
		panel = GetComponent<Image>();
		rect = GetComponent<RectTransform>();
		// includeInactive is true, so layout elements on inactive children, such as a hidden
		// header, are also resized.
		textLayouts = GetComponentsInChildren<LayoutElement>(true);
		
		// Starts hidden; Instance is already set, so callers can still reach the panel.
		gameObject.SetActive(false);
	}

	public void DisplayPanel(string text, Vector2 position, Enums.PositionInText textPosition, Color textColor, bool showPanel, string headerTxt)
	{
		// The pivot decides which corner sits at the position. Bottom puts the bottom-right corner
		// there, so the panel extends up and to the left. Any side not listed uses (0,1), placing
		// the top-left corner there so the panel extends down and to the right.
		if (textPosition == Enums.PositionInText.Bottom)
		{
			rect.pivot = new Vector2(1f, 0f);
		}
		else if (textPosition == Enums.PositionInText.Left)
		{
			rect.pivot = new Vector2(1f, 1f);
		}
		else if (textPosition == Enums.PositionInText.Right)
		{
			rect.pivot = new Vector2(0f, 0f);
		}
		else if (textPosition == Enums.PositionInText.Center)
		{
			rect.pivot = new Vector2(0.5f, 0.5f);
		}
		else
		{
			rect.pivot = new Vector2(0f, 1f);
		}

		for (int i = 0; i < textLayouts.Length; i++) 
		{
			// Over 28 characters, every layout element is fixed at 175 wide and the text is
			// left-aligned. Otherwise the width is 7 per character, e.g. 20 characters gives 140,
			// and the text is centred.
			if (text.Length > 28)
			{
				textLayouts[i].minWidth = 175;
				textLayouts[i].preferredWidth = 175;
				mainText.alignment = TextAnchor.MiddleLeft;
			}
			else
			{
				textLayouts[i].minWidth = text.Length * 7;
				textLayouts[i].preferredWidth = text.Length * 7;
				mainText.alignment = TextAnchor.MiddleCenter;
			}
		}

		panel.enabled = showPanel;
		gameObject.transform.position = position;
		gameObject.SetActive(true);
		mainText.text = text;
		mainText.color = textColor;

		// An empty header hides the header object; any other value shows it with that text.
		if (headerTxt.Equals(string.Empty))
		{
			headerText.text = headerTxt;
			Utils.AttemptEnableDisableGameObject(headerText.gameObject, false);
		}
		else
		{
			Utils.AttemptEnableDisableGameObject(headerText.gameObject, true);
			headerText.text = headerTxt;
		}
	}

	public void UpdatePanelPosition(Vector2 position)
	{
		gameObject.transform.position = position;
	}

	public void HidePanel()
	{
		mainText.text = string.Empty;
		gameObject.SetActive(false);
	}
}
