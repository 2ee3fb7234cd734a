/*
 * Common base for management panels, holding the panel type and display/load flags.
 */
using UnityEngine;

public class ManagementPanelUI : MonoBehaviour {

    [Header("--- Management Panel UI ---")]

    public Enums.ManagementPanelType managementPanelType;
    public bool isDisplayed;
    public bool initialLoadPerformed;

}
