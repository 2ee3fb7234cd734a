/*
 * Builds a fuel supplier offer whose per-liter prices for both fuel types and delivery size are
 * fixed by business class in the constructor, after the base BusinessModel has registered it.
 * Higher classes get cheaper fuel and larger deliveries: for example, Large sells Jet A1 at 0.006
 * per liter in 800000-liter deliveries.
 */
using System;

[Serializable]
public class AviationFuelSupplierModel : BusinessModel
{
    public float costPerLiterAGAS100LL;
    public float costPerLiterJetA1;
    public int fuelQuantityPerDelivery; //Expressed in LITERS
    public float fuelWeightKG;

    public AviationFuelSupplierModel(Business bus, Enums.FuelType fuelType) : base(bus)
    {
        this.businessType = Enums.BusinessType.AviationFuelSupplier;
        this.businessClass = bus.businessClass;
        fuelWeightKG = 0.8f;

        // Classes without a case here, such as Cheap or Exclusive, leave both prices and the
        // delivery quantity at zero.
        switch (this.businessClass)
        {
            case Enums.BusinessClass.Small:
                //Actual cost of Avgas 100LL 5USD per GALLON = 1.32USD/l
                this.costPerLiterAGAS100LL = 0.005f;
                //Actual cost of Jet A1 is 1.2USD per GALLON = 0.32USD/l
                this.costPerLiterJetA1 = 0.01f;
                //25 000 GALLONS = 94 637 LITERS
                this.fuelQuantityPerDelivery = 200000; //200 000 LITERS
                break;

            case Enums.BusinessClass.Medium:
                this.costPerLiterAGAS100LL = 0.004f;
                this.costPerLiterJetA1 = 0.009f;
                this.fuelQuantityPerDelivery = 400000;
                break;

            case Enums.BusinessClass.Large:
                this.costPerLiterAGAS100LL = 0.003f;
                this.costPerLiterJetA1 = 0.006f;
                this.fuelQuantityPerDelivery = 800000;
                break;
        }
    }
}
