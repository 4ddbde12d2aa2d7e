namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of bar code of an article or label. The SQL checks 1 with 13 (or 12) digits and 2 with 8
    /// (or 7) digits: Ean13 = 1, Ean8 = 2, and Nessuno (no bar code) = 0. The other members follow the
    /// order first met.
    /// </summary>
    public enum TipoBarCode
    {
        Nessuno = 0,

        Ean13 = 1,

        Ean8 = 2,

        EANElettricPalletNormale = 3,

        EANElettricPalletOmogeneo = 4,

        Drug = 5,

        Normale = 6,

        Qualifica = 7,

        BarCode_DaFile = 8,

        BarCode_DaTipoEtichettaBarCode = 9,

        BarCodeCustom = 10,

        Code128 = 11,

        BarCodeEan128 = 12,

        QrCodeEan128 = 13,

        QrCodeUpca = 14,

        Generato = 15,

        QRCode = 16,

        RFID = 17,

        BarCode_Code39 = 18,

        BarCode_DataMatrix = 19,

        SchemaImportazioneBarCode = 20,

        SerialControlSGTIN = 21,
    }
}
