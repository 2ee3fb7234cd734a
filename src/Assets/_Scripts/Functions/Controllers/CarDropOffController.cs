/*
 * Car drop-off point adding nothing to the base transit structure.
 */
using UnityEngine;

public class CarDropOffController : TransitStructureController {
    private void Awake() {
        base.Awake();
    }
}
