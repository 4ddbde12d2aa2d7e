/*
 * Declares the enumerations shared by this services namespace. The first four give each member an
 * explicit number, with Nessuno as 0. The others take implicit values counted from 0 in
 * declaration order, so inserting or reordering a member changes the numbers the later members
 * hold.
 */
namespace Pellarex.Servizi {

    public enum TipoClienteFattElettronica {
        Nessuno = 0,
        PA = 1,
        B2B = 2
    }

    public enum TipoInvio {
        Nessuno = 0,
        LiquidazioniIva = 1,
        FatturaPA = 2,
        FatturaB2B = 3,
        DatiFatture = 4,
        CertificazioneUnica = 5
    }

    public enum TipoDatoCorrelato {
        Nessuno = 0,
        Acquisto = 1,
        Contratto = 2,
        Convenzione = 3,
        Ricezione = 4
    }

    public enum TipoNumerazione {
        Nessuno = 0,
        FatturaElettronica = 1,
        LiquidazioneIVA = 2,
        FattureCorrispettivi = 3,
        FattureCorrispettiviZIP = 4
    }

    /// <summary>
    /// Internal, so only code in this assembly can use it. It has no Nessuno member, so its default
    /// value 0 is PrimaNotApertura.
    /// </summary>
    internal enum TipoImportazione {
        PrimaNotApertura,
        PregressoCespiti,
        PregressoAgenti,
        InventarioMagazzino,
        CardGenerico,
        Custom
    }

    public enum TipoHub {
        Aruba,
        Edok
    }

    public enum StatoDocumentoImportato {
        Importato,
        Validato,
        Errato,
        Inviato,
        Tutti
    }

    /// <summary>
    /// Values are implicit, so DaGenerare is 0 and Tutti, the last member, is 8.
    /// </summary>
    public enum StatoDocumento {
        DaGenerare,
        Generato,
        DaRigenerare,
        Inviato,
        Consegnato,
        MancataConsegna,
        Scartato,
        Rifiutato,
        Tutti
    }
    public enum TipoAzioneTelematicoDigitale {
        Login,
        AggiornaParametri,
        AggiornaSPStandard,
        EseguiSP,
        EseguiMetodo
    }
}
