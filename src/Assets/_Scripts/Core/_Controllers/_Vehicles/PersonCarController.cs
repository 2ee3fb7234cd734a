/// <summary>
/// The same life cycle for a person car: a PersonCarModel is made if missing, the activity
/// dispatcher starts on Launch, and coroutines stop on Reset before the model resets.
/// </summary>
public class PersonCarController : TransportationVehicleController {

    public override void Initialize() {
        if (model == null) {
            model = new PersonCarModel();
        }
        GetModel<PersonCarModel>().Initialize();

        base.Initialize();
    }

    public override void Launch() {
        base.Launch();

        StartCoroutine(ActivityDispatcher());
    }

    public override void Reset() {
        StopAllCoroutines();
        GetModel<PersonCarModel>().ResetPersonCarModel();

        base.Reset();
    }
}
