/*
 * Barcode label print modes; Nessuno is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoStampaEtichetteBarCode
    {
        Nessuno = 0,
        StampaEtichetteBarCode = 1,
        StampaEtichetteBarCodeDocumenti = 2,
        DOC = 3
    }
}
