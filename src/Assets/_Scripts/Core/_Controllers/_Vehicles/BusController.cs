/// <summary>
/// Creates and sets up a BusModel if none exists, starts the activity dispatcher on Launch, and
/// stops all coroutines before resetting the model.
/// </summary>
public class BusController : TransportationVehicleController {

    public override void Initialize() {
        if (model == null) {
            model = new BusModel();
        }
        GetModel<BusModel>().Initialize();

        base.Initialize();
    }

    public override void Launch() {
        base.Launch();

        StartCoroutine(ActivityDispatcher());
    }

    public override void Reset() {
        StopAllCoroutines();
        GetModel<BusModel>().ResetBusModel();

        base.Reset();
    }
}
