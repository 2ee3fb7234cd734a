/*
 * Holds a delivery site's initial and actual reference IDs, both empty by default.
 */
using UnityEngine;

public class DeliverySiteValidationData {
	public string initialDeliverySiteReferenceID = string.Empty;
	public string actualDeliverySiteReferenceID = string.Empty;
}
