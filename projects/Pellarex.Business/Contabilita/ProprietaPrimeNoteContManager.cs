using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Gestore della videata "ProprietaPrimeNoteCont".
    /// </summary>
    public class ProprietaPrimeNoteContManager : ProprietaPrimeNoteManager
    {
        #region costruttori
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        public ProprietaPrimeNoteContManager()
        {

        }

        #endregion

        /// <summary>
        /// Ottiene l'entity di tipo ProprietaPrimeNoteEntity.
        /// </summary>
        public ProprietaPrimeNoteEntity Entity
        =>  mEntity as ProprietaPrimeNoteEntity;


        #region Dichiarazioni

        /// <summary>
        /// Riferimento al controllo COD_MOVCONTABILE
        /// </summary>
        public CodeControlDescriptor SezionaleContabileDefinitivo { get; protected set; }

        /// <summary>
        /// Riferimento al controllo FixingRighe
        /// </summary>
        public CodeControlDescriptor FixingRighe { get; protected set; }

        /// <summary>
        /// Riferimento al controllo SchemaImportazioneXls
        /// </summary>
        public CodeControlDescriptor SchemaImportazioneXls { get; protected set; }

        #endregion

        /// <summary>
        /// Reperisce la descrizione dei controlli, imposta le proprietà e i
        /// gestori degli eventi.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            SezionaleContabileDefinitivo.ViewName = "SezionaliContabili";
            // BrowserFilter is inherited from ProprietaPrimeNoteManager. It is not defined in this
            // class.
            SezionaleContabileDefinitivo.BrowserFilter = BrowserFilter;

            SchemaImportazioneXls.ViewName = "SchemiImportazioneFile";
            SchemaImportazioneXls.BrowserFilter = SchemaImportazioneXls_BrowserFilter;
        }
        /// <summary>
        /// Operazioni da effettuare a termine caricamento dati (OnDataLoaded).
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // FixingRighe can only be edited when currency on rows is enabled. The same rule is
            // applied again in OnDataChanged.
            FixingRighe.IsReadOnly = !Entity.DivisaSuRighe;
        }
        /// <summary>
        /// Definisce nuova gestione degli eventi per assicurarsi che il flag FixingSuRighe sia impostato a FALSE se DivisaSuRighe è disabilitato.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == nameof(ProprietaPrimeNoteEntity.DivisaSuRighe))
            {
                FixingRighe.IsReadOnly = !Entity.DivisaSuRighe;
                // Turning off currency on rows also clears FixingSuRighe. This way the flag never
                // stays set behind a read-only control.
                if (!Entity.DivisaSuRighe)
                {
                    Entity.FixingSuRighe = false;
                }
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();
            switch (action)
            {
                // Conversion is refused while currency on rows is enabled. This case returns its
                // own list and skips the base class checks. Every other action goes to the base.
                case "ConvertiProprieta":
                    if (Entity.DivisaSuRighe)
                    {
                        messageList.Add(new MessageItem("Impossibile convertire: divisa su righe abilitata.", -1, MessageType.Error));
                    }
                    break;
                default:
                    return base.OnBeforeAction(action);
            }
            return messageList;
        }

        private void SchemaImportazioneXls_BrowserFilter(BrowserFilterArg filter)
        {
            // Only import schemes of the accounting family that use the Excel file type are
            // offered.
            filter.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, EstroAF.Operator.Equal, TipoFamigliaSchemaImportazioneFile.Contabile));
            filter.Filters.Add(new DataParameter("TipoFile", "TipoFile", null, DataType.Int, EstroAF.Operator.Equal, TipoEstensioneFileImportazione.Xls));
        }
    }
}
