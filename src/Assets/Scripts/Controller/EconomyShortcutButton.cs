/*
 * On click, opens the management panel, switches it to the economy section and shows the budget
 * panel, in that order.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EconomyShortcutButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        UIController.Instance.ShowHideManagementPanel(true);

        ManagementPanelController.Instance.SetMainPanel(Enums.ManagementPanelType.Economy);

        EconomyPanelUI.Instance.DisplayBudgetPanel();
    }
}
