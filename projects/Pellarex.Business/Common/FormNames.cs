/*
 * Names of the screens the managers open, kept as const strings whose values equal their own
 * names. Const values are copied into callers when they compile, so a changed value reaches only
 * rebuilt code. Callers that write the literal text keep working only while it matches.
 */
namespace Pellarex.Common
{
    /// <summary>
    /// Nomi delle videate aperte dai gestori (contabilità, distinte anticipi).
    /// </summary>
    public static class FormNames
    {
        public const string ConfermaDistintaAnticipi = "ConfermaDistintaAnticipi";

        public const string PortafoglioBancheAnticipi = "PortafoglioBancheAnticipi";

        public const string FattureEmesse = "FattureEmesse";

        public const string NoteAccreditoEmesse = "NoteAccreditoEmesse";

        public const string RicevuteFiscali = "RicevuteFiscali";

        public const string PrimeNoteContabili = "PrimeNoteContabili";

        public const string PrimeNoteDocumenti = "PrimeNoteDocumenti";

        public const string AnnullaDistintaAnticipi = "AnnullaDistintaAnticipi";

        public const string DistinteAnticipiImportaDocumenti = "DistinteAnticipiImportaDocumenti";
    }
}
