/*
 * Each frame divides five timing totals by the current PassengerController count from
 * AirportController to publish per-passenger averages; nothing here fills or resets the totals.
 */
using UnityEngine;

public class PassengerMonitorController : Singleton<PassengerMonitorController>
{
    public float PercieveTime;
    public float PercieveWorld;
    public float UpdateNeeds;
    public float MonitorAnimations;
    public float UpdateReferenceVariables;

    [Space]
    public float AveragePercieveTime;
    public float AveragePercieveWorld;
    public float AverageUpdateNeeds;
    public float AverageMonitorAnimations;
    public float AverageUpdateReferenceVariables;

    #region Unity Intrinsic Methods

    private void Awake()
    {
        base.Awake();
    }

    private void Update()
    {
        // With zero passengers the float division doesn't throw: a nonzero total gives Infinity
        // and a zero total gives NaN.
        int total = Singleton<AirportController>.Instance.GetTotalByTypeCount<PassengerController>();

        AveragePercieveTime = PercieveTime / total;
        AveragePercieveWorld = PercieveWorld / total;
        AverageUpdateNeeds = UpdateNeeds / total;
        AverageMonitorAnimations = MonitorAnimations / total;
        AverageUpdateReferenceVariables = UpdateReferenceVariables / total;
    }

    #endregion
}
