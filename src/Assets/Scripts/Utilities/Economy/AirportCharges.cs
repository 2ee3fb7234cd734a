/// <summary>
/// Holds airport fees and the fuel price as shared static values. GetLandingFeeBasedOnClass matches
/// the weight-class name exactly and case-sensitively, so any other name, such as "heavy", gets 0,
/// and a null name throws.
/// </summary>
public static class AirportCharges
{
    public static float lightLandingFee;
    public static float mediumLandingFee;
    public static float heavyLandingFee;

    public static float lightParkingFee;
    public static float mediumParkingFee;
    public static float heavyParkingFee;
    public static float passengerFee;
    public static float rushHourAddition;
    public static float nightHourReduction;

    public static float fuelPrice;

    public static float GetLandingFeeBasedOnClass(string weightClass) {
        if(weightClass.Equals("Light")) {
            return lightLandingFee;
        }else if(weightClass.Equals("Medium")) {
            return mediumLandingFee;
        }else if(weightClass.Equals("Heavy")) {
            return heavyLandingFee;
        }
        return 0f;
    }
}
