/*
 * Serializable snapshot of a taxiway that adds its foundation type to the placeable-structure
 * fields the base call copies.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable()]
public class TaxiwayModelSerializable : PlaceableStructureSerializable {

    public Enums.FoundationType taxiwayType;

    public void SetObjectForSerializer(TaxiwayModel tm) {
        base.SetObjectForSerializer(tm);
        this.taxiwayType = tm.foundationType;
    }

}
