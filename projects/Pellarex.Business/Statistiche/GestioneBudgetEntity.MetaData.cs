/*
 * Carries the inputs of the budget management screen, whose validation depends on the selected
 * menu and operation. Notifying setters write a value between a changing and a changed
 * notification only when it differs from the stored one, while the trailing auto-properties raise
 * nothing. OnIsValid first runs the base checks, then branches on TipoMenu and, within that, on
 * TipoOperazione or the integer TipoOperazioneImport. In each branch it adds a message for every
 * required field that is zero or blank, and combinations not named in the switch add no messages
 * of their own.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class GestioneBudgetEntity : AbstractActionViewEntity
    {

        private int mAnno;
        [DataMember]
        public int Anno
        {
            get { return mAnno; }
            set
            {
                // An equal value leaves the field and both notifications untouched; every
                // notifying setter of this entity follows this pattern.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        private int mIdCriterio;
        [DataMember]
        public int IdCriterio
        {
            get { return mIdCriterio; }
            set
            {
                if (mIdCriterio != value)
                {
                    RaiseNotifyPropertyChanging("IdCriterio");
                    mIdCriterio = value;
                    RaiseNotifyPropertyChanged("IdCriterio");
                }
            }
        }

        private string mCodBudget;
        [DataMember]
        public string CodBudget
        {
            get { return mCodBudget; }
            set
            {
                if (mCodBudget != value)
                {
                    RaiseNotifyPropertyChanging("CodBudget");
                    mCodBudget = value;
                    RaiseNotifyPropertyChanged("CodBudget");
                }
            }
        }

        private string mNomeFile;
        [DataMember]
        [StringLen(255)]
        public string NomeFile
        {
            get { return mNomeFile; }
            set
            {
                if (mNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("NomeFile");
                    mNomeFile = value;
                    RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }

        private TipoOperazioneBudget mTipoOperazione;
        [DataMember]
        public TipoOperazioneBudget TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                if (mTipoOperazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperazione");
                    mTipoOperazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        /// <summary>
        /// A plain int rather than an enum. OnIsValid gives meaning only to 0 and 3, and any other
        /// value adds no import checks.
        /// </summary>
        private int mTipoOperazioneImport;
        [DataMember]
        public int TipoOperazioneImport
        {
            get { return mTipoOperazioneImport; }
            set
            {
                if (mTipoOperazioneImport != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperazioneImport");
                    mTipoOperazioneImport = value;
                    RaiseNotifyPropertyChanged("TipoOperazioneImport");
                }
            }
        }

        private decimal mPercentualeVariazione;
        [DataMember]
        public decimal PercentualeVariazione
        {
            get { return mPercentualeVariazione; }
            set
            {
                if (mPercentualeVariazione != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeVariazione");
                    mPercentualeVariazione = value;
                    RaiseNotifyPropertyChanged("PercentualeVariazione");
                }
            }
        }

        private int mIdBudget;
        [DataMember]
        public int IdBudget
        {
            get { return mIdBudget; }
            set
            {
                if (mIdBudget != value)
                {
                    RaiseNotifyPropertyChanging("IdBudget");
                    mIdBudget = value;
                    RaiseNotifyPropertyChanged("IdBudget");
                }
            }
        }

        /// <summary>
        /// Read by OnIsValid only when TipoOperazione is Confronta under the Nuovo menu.
        /// </summary>
        private int mAnnoConsuntivo;
        [DataMember]
        public int AnnoConsuntivo
        {
            get { return mAnnoConsuntivo; }
            set
            {
                if (mAnnoConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("AnnoConsuntivo");
                    mAnnoConsuntivo = value;
                    RaiseNotifyPropertyChanged("AnnoConsuntivo");
                }
            }
        }

        private bool mWarningOn;
        [DataMember]
        public bool WarningOn
        {
            get { return mWarningOn; }
            set
            {
                if (mWarningOn != value)
                {
                    RaiseNotifyPropertyChanging("WarningOn");
                    mWarningOn = value;
                    RaiseNotifyPropertyChanged("WarningOn");
                }
            }
        }

        /// <summary>
        /// These auto-properties raise no notifications. TipoMenu picks the validation branch, and
        /// IdCriterioFile is compared with IdCriterio when an import with TipoOperazioneImport 0 is
        /// validated.
        /// </summary>
        [DataMember]
        public TipoMenuBudget TipoMenu { get; set; }

        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember]
        public BinaryResultEntity BinaryResult { get; set; }

        [DataMember]
        public string FileExcelExport { get; set; }

        [DataMember]
        public int IdCriterioFile { get; set; }

        /// <summary>
        /// Messages here carry -1 and the property name but no message type. Checks accumulate
        /// instead of stopping at the first failure, so one call can report several fields.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            switch (TipoMenu)
            {
                // Under Nuovo the blocks below are independent ifs, so one operation can collect
                // messages from several of them. Confronta, for example, hits the first block and
                // the AnnoConsuntivo block: with Anno 0, IdCriterio 5, CodBudget blank and
                // AnnoConsuntivo 0 it yields three messages, for Anno, CodBudget and
                // AnnoConsuntivo.
                case TipoMenuBudget.Nuovo:
                    if (TipoOperazione == TipoOperazioneBudget.Vuoto || TipoOperazione == TipoOperazioneBudget.Confronta)
                    {
                        if (Anno == 0)
                        {
                            messageList.Add(new MessageItem("Impostare l'anno", -1, "Anno"));
                        }

                        if (IdCriterio == 0)
                        {
                            messageList.Add(new MessageItem("Impostare il criterio", -1, "IdCriterio"));
                        }

                        // IsNullOrWhiteSpace treats null, empty and all-space codes alike, so a
                        // code of "  " fails.
                        if (string.IsNullOrWhiteSpace(CodBudget))
                        {
                            messageList.Add(new MessageItem("Impostare il codice budget", -1, "CodBudget"));
                        }
                    }

                    // Stampa needs the year and the code but not IdCriterio, and the block further
                    // down also requires IdBudget.
                    if (TipoOperazione == TipoOperazioneBudget.Stampa)
                    {
                        if (Anno == 0)
                        {
                            messageList.Add(new MessageItem("Impostare l'anno", -1, "Anno"));
                        }

                        if (string.IsNullOrWhiteSpace(CodBudget))
                        {
                            messageList.Add(new MessageItem("Impostare il codice budget", -1, "CodBudget"));
                        }
                    }

                    if (TipoOperazione == TipoOperazioneBudget.Confronta)
                    {
                        if (AnnoConsuntivo == 0)
                        {
                            messageList.Add(new MessageItem("Impostare l'anno di lettura consultivo", -1, "AnnoConsuntivo"));
                        }
                    }

                    // Stampa and Cancella both need an existing budget id. For Stampa with
                    // everything at zero, the list gets Anno, CodBudget and IdBudget.
                    if (TipoOperazione == TipoOperazioneBudget.Stampa || TipoOperazione == TipoOperazioneBudget.Cancella)
                    {
                        if (IdBudget == 0)
                        {
                            messageList.Add(new MessageItem("Impostare il budget da esportare", -1, "IdBudget"));
                        }
                    }
                    break;

                case TipoMenuBudget.Importazione:
                    // An import with TipoOperazioneImport 0 needs the full header, plus a
                    // criterion matching the one read from the file.
                    if (TipoOperazioneImport == 0)
                    {
                        if (Anno == 0)
                        {
                            messageList.Add(new MessageItem("Impostare l'anno", -1, "Anno"));
                        }

                        if (IdCriterio == 0)
                        {
                            messageList.Add(new MessageItem("Impostare il criterio", -1, "IdCriterio"));
                        }

                        if (string.IsNullOrWhiteSpace(CodBudget))
                        {
                            messageList.Add(new MessageItem("Impostare il codice budget", -1, "CodBudget"));
                        }

                        if (string.IsNullOrWhiteSpace(Descrizione))
                        {
                            messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
                        }
                        // Runs even when IdCriterio is 0, so IdCriterio 0 with IdCriterioFile 7
                        // yields two messages on IdCriterio. With both at 0 the values match and
                        // only the missing criterion is reported; with 4 against 7 only this
                        // mismatch message appears.
                        if (IdCriterio != IdCriterioFile)
                        {
                            messageList.Add(new MessageItem("Criterio non congruente con quello del file", -1, "IdCriterio"));
                        }
                    }

                    // TipoOperazioneImport 3 needs only IdBudget, with no header fields.
                    if (TipoOperazioneImport == 3)
                    {
                        if (IdBudget == 0)
                        {
                            messageList.Add(new MessageItem("Impostare il budget", -1, "IdBudget"));
                        }
                    }

                    break;

                // Esportazione checks only IdBudget. Any TipoMenu value not named in the switch
                // adds nothing, leaving only the base messages.
                case TipoMenuBudget.Esportazione:
                    if (IdBudget == 0)
                    {
                        messageList.Add(new MessageItem("Impostare il budget da cancellare", -1, "IdBudget"));
                    }

                    break;
            }
        }

    }
}
