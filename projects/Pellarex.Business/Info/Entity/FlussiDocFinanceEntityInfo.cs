/*
 * Defines one string constant per property of the flows card entity, each holding exactly its own
 * name, so code that raises or handles a change can name the property without retyping the
 * literal.
 */
namespace Pellarex.Info.Entity
{
    /// <summary>
    /// Property names of FlussiDocFinanceEntity, the DocFinance flows card: the names its change
    /// notifications carry.
    /// </summary>
    public static class FlussiDocFinanceEntityInfo
    {
        /// <summary>
        /// These are const fields, so any assembly that uses them copies the value in when it
        /// compiles. A changed value reaches that assembly only after it is rebuilt.
        /// </summary>
        public const string PianoDeiConti = "PianoDeiConti";
        public const string AnagraficaClienti = "AnagraficaClienti";
        public const string AnagraficaFornitori = "AnagraficaFornitori";
        public const string ScadenzeAperte = "ScadenzeAperte";
        public const string ScadenzePrevisionali = "ScadenzePrevisionali";
        public const string ScadenzeProvvisorie = "ScadenzeProvvisorie";
        public const string EsportazioneParziale = "EsportazioneParziale";
        public const string ImportaMovimenti = "ImportaMovimenti";
        public const string RatingDefaultFornitoriDF = "RatingDefaultFornitoriDF";
        public const string RatingDefaultClientiDF = "RatingDefaultClientiDF";
        public const string VoceFinanziariaDefaultFornitoriDF = "VoceFinanziariaDefaultFornitoriDF";
        public const string VoceFinanziariaDefaultClientiDF = "VoceFinanziariaDefaultClientiDF";
        /// <summary>
        /// Nothing ties these literals to a property. Renaming a property on the entity means
        /// changing both the constant name and its string here by hand.
        /// </summary>
        public const string NomeFileAnagrafiche = "NomeFileAnagrafiche";
        public const string NomeFileScadenziario = "NomeFileScadenziario";
        public const string NomeFileMovimenti = "NomeFileMovimenti";
        public const string PathInterscambio = "PathInterscambio";
        public const string Valide = "Valide";
        public const string UltimeModifiche = "UltimeModifiche";
        public const string DataUltimaImportazionePDC = "DataUltimaImportazionePDC";
        public const string DataUltimaImportazioneAC = "DataUltimaImportazioneAC";
        public const string DataUltimaImportazioneAF = "DataUltimaImportazioneAF";
        public const string CodAzienda = "CodAzienda";
        public const string CodIsoValutaBase = "CodIsoValutaBase";
        public const string EscludiDaCashFlowDocPrimaDi = "EscludiDaCashFlowDocPrimaDi";
        public const string PagamentoCashFlow = "PagamentoCashFlow";
        public const string TipoOperazione = "TipoOperazione";
        public const string UtenteLoginDF = "UtenteLoginDF";
        public const string ElaboraScarti = "ElaboraScarti";
        /// <summary>
        /// Each value repeats its name exactly, suffix included, so no two constants here share a
        /// value.
        /// </summary>
        public const string AnnoCogeUltimaImp = "AnnoCogeUltimaImp";
        public const string UltimoRitornoCogeImportato = "UltimoRitornoCogeImportato";
        public const string TipologiaPagamentoAperture = "TipologiaPagamentoAperture";
        public const string CodContoSplitPayment = "CodContoSplitPayment";
    }
}
