/*
 * Gathers the field names used by the Distinte entities in one place, so each name is spelled once
 * and a misspelled member becomes a compile error instead of a silent mismatch. Every value is the
 * exact text of its identifier. Because the members are const strings, they can be used as
 * attribute arguments and switch labels, which ordinary static fields cannot.
 */
namespace Pellarex.Distinte
{
    /// <summary>
    /// Constants of the Distinte entities.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Names of the entities' fields: each is the name of its property, and of its column where a
        /// Column attribute names it through this class.
        /// </summary>
        public static class Fields
        {
            /// <summary>
            /// The members are kept in ordinal alphabetical order, and a new name belongs in its
            /// place in that order. Const values are copied at compile time into every assembly
            /// that reads them, so changing a value here reaches other assemblies only after they
            /// are rebuilt.
            /// </summary>
            public const string Abi = "Abi";
            public const string Banca = "Banca";
            public const string Cab = "Cab";
            public const string CastellettoBanca = "CastellettoBanca";
            public const string CastellettoLinea = "CastellettoLinea";
            /// <summary>
            /// CastellettoUtilizzBancaPrinc and CastellettoUtilizzatoBancaPrincipale are distinct
            /// strings, as are the LineaCredito pairs that follow. Using one in place of the other
            /// selects a different field, even though the names look alike.
            /// </summary>
            public const string CastellettoUtilizzBancaPrinc = "CastellettoUtilizzBancaPrinc";
            public const string CastellettoUtilizzLineaCredito = "CastellettoUtilizzLineaCredito";
            /// <summary>
            /// This differs from CastellettoUtilizzLineaCredito only by its suffix. Both values
            /// must stay distinct, because two equal strings would map two properties onto the same
            /// name.
            /// </summary>
            public const string CastellettoUtilizzLineaCreditoNoTipologiaRapporto = "CastellettoUtilizzLineaCreditoNoTipologiaRapporto";
            public const string CastellettoUtilizzatoBancaPrincipale = "CastellettoUtilizzatoBancaPrincipale";
            public const string CastellettoUtilizzatoLineaCredito = "CastellettoUtilizzatoLineaCredito";
            public const string CentroDiCosto = "CentroDiCosto";
            public const string Commento = "Commento";
            public const string CommentoPrimaNota = "CommentoPrimaNota";
            public const string ContoAnalitico = "ContoAnalitico";
            public const string DataCompetenzaPrimaNota = "DataCompetenzaPrimaNota";
            public const string DataDocumentoPrimaNota = "DataDocumentoPrimaNota";
            public const string DataRegistrazionePrimaNota = "DataRegistrazionePrimaNota";
            public const string Descrizione = "Descrizione";
            public const string DisponibileBancaPrinc = "DisponibileBancaPrinc";
            public const string DisponibileLineaCredito = "DisponibileLineaCredito";
            public const string IdAnagrafica = "IdAnagrafica";
            public const string IdBanca = "IdBanca";
            public const string IdBonifico = "IdBonifico";
            public const string IdDistinta = "IdDistinta";
            public const string IdPrimaNota = "IdPrimaNota";
            public const string IdRiga = "IdRiga";
            public const string Importo = "Importo";
            public const string ImportoVB = "ImportoVB";
            public const string NroGiorniRitornoInsoluto = "NroGiorniRitornoInsoluto";
            public const string NumeroCc = "NumeroCc";
            public const string RagioneSociale = "RagioneSociale";
            public const string RegistraDocumentoDefinitivo = "RegistraDocumentoDefinitivo";
            public const string Riferimento = "Riferimento";
            public const string SalvaDocumento = "SalvaDocumento";
            public const string SottocentroDiCosto = "SottocentroDiCosto";
            public const string SpeseFisse = "SpeseFisse";
            public const string SpeseInsoluto = "SpeseInsoluto";
            public const string SpesePresentazione = "SpesePresentazione";
            public const string SpesePresentazioneFisse = "SpesePresentazioneFisse";
            public const string StatoBonifici = "StatoBonifici";
        }
    }
}
