namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of packing-list parcel the barcode labels of documents are printed for (report parameter
    /// TipoColloPackingList). The code names no member: the value comes from the form's combo.
    /// </summary>
    public enum TipoColloPackingList
    {
    }
}
