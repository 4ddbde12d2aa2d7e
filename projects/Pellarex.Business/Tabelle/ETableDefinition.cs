/*
 * Collects column-name string constants for several lookup tables. Because they are grouped by
 * table, a shared name such as Descrizione appears once per table without clashing. Each value
 * equals its identifier. Because the members are const, other assemblies compile the strings into
 * themselves and must be rebuilt after a change.
 */
namespace Pellarex.Tabelle
{
    /// <summary>
    /// Column names of the tables the lookup entities map, one nested class a table. Each constant
    /// is the column name as the SQL reads it, so an entity's Column attribute can name it.
    /// </summary>
    public static class ETableDefinition
    {
        /// <summary>
        /// CategorieSconti and MatriceSconti share the four PercSconto and TipoSconto pairs and the
        /// ScontoAValore pair. A column added to one class is not added to the other automatically.
        /// </summary>
        public static class CategorieSconti
        {
            public const string CodCatSconto = "CodCatSconto";
            public const string Descrizione = "Descrizione";
            public const string PercSconto1 = "PercSconto1";
            public const string PercSconto2 = "PercSconto2";
            public const string PercSconto3 = "PercSconto3";
            public const string PercSconto4 = "PercSconto4";
            public const string ScontoAValore = "ScontoAValore";
            public const string TipoSconto1 = "TipoSconto1";
            public const string TipoSconto2 = "TipoSconto2";
            public const string TipoSconto3 = "TipoSconto3";
            public const string TipoSconto4 = "TipoSconto4";
            public const string TipoScontoAValore = "TipoScontoAValore";
        }

        /// <summary>
        /// CausaliTrasporto lists only its code and Descrizione.
        /// </summary>
        public static class CausaliTrasporto
        {
            public const string CodCauTrasporto = "CodCauTrasporto";
            public const string Descrizione = "Descrizione";
        }

        /// <summary>
        /// CentriLavoro points outward through CodReparto, CodMacchina, CodOperaio and the CodCdc
        /// pair. CodMacchina is also the key name in Macchinari, which points back through
        /// CodCentro.
        /// </summary>
        public static class CentriLavoro
        {
            public const string CodCentro = "CodCentro";
            public const string Descrizione = "Descrizione";
            public const string Critico = "Critico";
            public const string CodReparto = "CodReparto";
            public const string CodMacchina = "CodMacchina";
            public const string CodOperaio = "CodOperaio";
            public const string CodCdc = "CodCdc";
            public const string CodSottoCdc = "CodSottoCdc";
            /// <summary>
            /// The CodContoANA defaults come in pairs, the second of each with the Ricavo suffix.
            /// The LavInt variants appear only in CentriLavoro, not in Macchinari.
            /// </summary>
            public const string CodContoANAComDefault = "CodContoANAComDefault";
            public const string CodContoANACdcDefault = "CodContoANACdcDefault";
            public const string CodContoANALavIntComDefault = "CodContoANALavIntComDefault";
            public const string CodContoANACdcLavIntDefault = "CodContoANACdcLavIntDefault";
            public const string CodLivelloIspezione = "CodLivelloIspezione";
            public const string CodContoANAComDefaultRicavo = "CodContoANAComDefaultRicavo";
            public const string CodContoANACdcDefaultRicavo = "CodContoANACdcDefaultRicavo";
            public const string CodContoANALavIntComDefaultRicavo = "CodContoANALavIntComDefaultRicavo";
            public const string CodContoANACdcLavIntDefaultRicavo = "CodContoANACdcLavIntDefaultRicavo";
        }

        /// <summary>
        /// CodGruppo is the key name here, and CodIncoterm is a separate column beside it.
        /// </summary>
        public static class CondizioniConsegnaIntrastat
        {
            public const string CodGruppo = "CodGruppo";
            public const string Descrizione = "Descrizione";
            public const string CodIncoterm = "CodIncoterm";
        }

        /// <summary>
        /// LineeCredito is the only table here keyed by an Id rather than a Cod column, and it
        /// refers to a bank row through IdBanca.
        /// </summary>
        public static class LineeCredito
        {
            public const string IdLineaCredito = "IdLineaCredito";
            public const string TipoRapporto = "TipoRapporto";
            public const string IdBanca = "IdBanca";
            public const string ImportoCastelletto = "ImportoCastelletto";
        }

        /// <summary>
        /// Lingue lists only Descrizione; no key column name is given for it here.
        /// </summary>
        public static class Lingue
        {
            public const string Descrizione = "Descrizione";
        }

        public static class Macchinari
        {
            public const string CodMacchina = "CodMacchina";
            public const string Descrizione = "Descrizione";
            public const string CodCentro = "CodCentro";
            /// <summary>
            /// Times and costs come in Att and Lav pairs, with OreTeoricheLavGG as a further
            /// separate column.
            /// </summary>
            public const string TempoAtt = "TempoAtt";
            public const string TempoLav = "TempoLav";
            public const string CostoAtt = "CostoAtt";
            public const string CostoLav = "CostoLav";
            public const string OreTeoricheLavGG = "OreTeoricheLavGG";
            public const string CodContoANAComDefault = "CodContoANAComDefault";
            public const string CodContoANACdcDefault = "CodContoANACdcDefault";
            public const string CodContoANAComDefaultRicavo = "CodContoANAComDefaultRicavo";
            public const string CodContoANACdcDefaultRicavo = "CodContoANACdcDefaultRicavo";
        }

        /// <summary>
        /// MatriceSconti adds CategoriaAnagrafica and CodCatScontoArt ahead of the columns it
        /// shares with CategorieSconti. CodCatSconto appears in both classes.
        /// </summary>
        public static class MatriceSconti
        {
            public const string CategoriaAnagrafica = "CategoriaAnagrafica";
            public const string CodCatScontoArt = "CodCatScontoArt";
            public const string CodCatSconto = "CodCatSconto";
            public const string Descrizione = "Descrizione";
            public const string PercSconto1 = "PercSconto1";
            public const string PercSconto2 = "PercSconto2";
            public const string PercSconto3 = "PercSconto3";
            public const string PercSconto4 = "PercSconto4";
            public const string ScontoAValore = "ScontoAValore";
            public const string TipoSconto1 = "TipoSconto1";
            public const string TipoSconto2 = "TipoSconto2";
            public const string TipoSconto3 = "TipoSconto3";
            public const string TipoSconto4 = "TipoSconto4";
            public const string TipoScontoAValore = "TipoScontoAValore";
        }
    }
}
