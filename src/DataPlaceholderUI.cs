/*
 * Holds the scene's UI sprites and the announcer prefab. Awake publishes the component through the
 * static Instance for other code, and GetStarsByBusinessClass turns a business class into its star
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataPlaceholderUI : MonoBehaviour {

	public static DataPlaceholderUI Instance;

    [Header ("Single Icons")]
	public Sprite UICross;
    public Sprite UICheckMark;
    public Sprite UIExclamation;
    public Sprite UIQuestionMark;
    public Sprite UIStaff;
    public Sprite UITools;

    [Header("Contract Icons")]
    public Sprite[] stars;

    [Header("Notification Icons")]
    public Sprite[] notificationTypeIcons;

    [Header("Tutorial Icons")]
    public Sprite[] tutorialTypeIcons;

    [Header("UI Prefabs")]
    public GameObject announcer;

    public Sprite avgasIcon;
    public Sprite jetA1Icon;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Maps Cheap through Exclusive to stars[0] through stars[4] in order, so the array needs at
    /// least five entries. Any other enum value falls back to stars[2], the same icon as Medium.
    /// </summary>
    public Sprite GetStarsByBusinessClass (Enums.BusinessClass businessClass) {

        switch (businessClass) {

            case Enums.BusinessClass.Cheap:
                return stars[0];

            case Enums.BusinessClass.Small:
                return stars[1];

            case Enums.BusinessClass.Medium:
                return stars[2];

            case Enums.BusinessClass.Large:
                return stars[3];

            case Enums.BusinessClass.Exclusive:
                return stars[4];

            default:
                return stars[2];
		}
	}
}
