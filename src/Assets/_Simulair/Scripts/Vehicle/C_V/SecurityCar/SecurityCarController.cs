/*
 * A vehicle controller whose initialize, launch and reset steps all do nothing.
 */
using UnityEngine;

public class SecurityCarController : VehicleController {
	public override void Initialize() {}
	public override void Launch() {}
	public override void Reset() {}
}
