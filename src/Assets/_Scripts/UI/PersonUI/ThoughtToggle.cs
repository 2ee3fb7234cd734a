/*
 * Shows the parent panel's thought bubble while the pointer is over this object and hides it when
 * the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ThoughtToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public PassengerUI pu;
	public EmployeeUI eu;
	public bool isEmployee;
	public bool isPassenger;

	void Start ()
	{
		if (isEmployee) {
			eu = transform.parent.GetComponent<EmployeeUI>();
		}
		if (isPassenger) {
			pu = transform.parent.GetComponent<PassengerUI>();		
		}
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		// Any object not flagged as an employee uses the passenger panel, even if isPassenger is
		// false.
		if (isEmployee) {
			eu.ShowThoughtBubble ();
		} else {
			pu.ShowThoughtBubble ();
		}
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		if (isEmployee) {
			eu.HideThoughtBubble ();
		} else {
			pu.HideThoughtBubble ();
		}
	}
}
