using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe di ritorno dei parametri di input / output per il messaggio
    /// UIMSG_SEL_SCHEMA_IMPORTAZIONE
    /// </summary>
    public class SelezioneSchemaImportazioneOutput
    {
        /// <summary>
        /// Table nel msg
        /// </summary>
        public TempTable1N RigheArticoli { get; set; }

        /// <summary>
        /// Output in cui verranno valorizzate le righe di articoli che non
        /// sono state importate
        /// </summary>
        public MessageList ArticoliNonImportati { get; set; }
    }
}
