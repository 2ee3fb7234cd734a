/*
 * Bus stop with no behaviour beyond the base transit structure.
 */
using UnityEngine;

public class BusStopController : TransitStructureController {
    private void Awake() {
        base.Awake();
    }
}
