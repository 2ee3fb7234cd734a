/*
 * Stamps one passenger activity with TimeController's continuous game time at construction,
 * storing it as both a DateTime and its string form. GetTimeOfActivityOccurance re-parses the
 * string whenever the DateTime holds default(DateTime), such as in an instance not built by this
 * constructor.
 */
using System;

[Serializable]
public class PassengerActivityRecord
{
    #region PassengerActivity
    public Enums.PassengerActivity passengerActivity;

    private DateTime dateTimeOfActivityOccurance;
    public string dateTimeStringOfActivityOccurance;

    #endregion

    #region Constructors

    public PassengerActivityRecord(Enums.PassengerActivity passengerActivity)
    {
        this.passengerActivity = passengerActivity;

        dateTimeOfActivityOccurance = Singleton<TimeController>.Instance.GetCurrentContinuousTime();
        dateTimeStringOfActivityOccurance = Utils.GetStringFromDateTime(dateTimeOfActivityOccurance);
    }

    public DateTime GetTimeOfActivityOccurance()
    {
        if (dateTimeOfActivityOccurance == default(DateTime))
        {
            dateTimeOfActivityOccurance = Utils.GetDateTimeFromString(dateTimeStringOfActivityOccurance);
        }

        return dateTimeOfActivityOccurance;
    }

    #endregion
}
