/// <summary>
/// Drives a delivery truck: a DeliveryTruckModel is created when absent, Launch starts the activity
/// dispatcher coroutine, and Reset halts every coroutine before the model is reset.
/// </summary>
public class DeliveryTruckController : TransportationVehicleController {

    public override void Initialize() {
        if (model == null) {
            model = new DeliveryTruckModel();
        }
        GetModel<DeliveryTruckModel>().Initialize();

        base.Initialize();
    }

    public override void Launch() {
        base.Launch();

        StartCoroutine(ActivityDispatcher());
    }

    public override void Reset() {
        StopAllCoroutines();
        GetModel<DeliveryTruckModel>().ResetDeliveryTruckModel();

        base.Reset();
    }
}
