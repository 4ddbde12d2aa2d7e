/*
 * Parameter and state entity for a document authorization action. Its field-backed properties
 * describe a selection by document family and type, date and number ranges, counterparty, property
 * and numbering, plus flags for adding a note and sending mail, the operation type and a temp
 * table of documents; the selection properties carry DataParameter attributes in the Refresh
 * group. Auto-properties carry the operator, note, authorized operator, template, current row,
 * mail data and selected rows without change notifications. GetNomeTabella maps the family to a
 * head table name.
 */
using Pellarex.EstroAF;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AutorizzazioneDocumentiEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// The family has no DataParameter, unlike the type and ranges; within this class it only
        /// drives GetNomeTabella.
        /// </summary>
        private Pellarex.Enum.TipoFamigliaDocumento mTipoFamiglia;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
        private DateTime mDaDataDocumento;
        private DateTime mADataDocumento;
        private string mDaNumeroDocumento;
        private string mANumeroDocumento;
        private int mControparte;
        private string mProprieta;
        private string mNumerazione;
        private bool mInserimentoNota;
        private bool mInvioMail;
        private Pellarex.Enum.TipoOperazioneAutorizzazione mTipoOperazioneAutorizzazione;
        private TempTable mDocumenti;


        // Get Set delle dichiarazioni di proprietà

        [DataMember]
        public Pellarex.Enum.TipoFamigliaDocumento TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                // Same guard as every field-backed setter here: an equal value raises nothing, and
                // Changing precedes the write so handlers still see the old value.
                if (this.mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    this.mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        /// <summary>
        /// Required marks this as mandatory under the title Tipo Documento; it is also a
        /// Refresh-group parameter named like the property.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "TipoDocumento")]
        [Required(Title = "Tipo Documento")]

        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// DynamicDate defaults pair this with ADataDocumento: FirstDayOfMonth here and
        /// StartDateOfNextMonth there, so for March the defaults name 1 March and 1 April.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DaDataDocumento")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DaDataDocumento
        {
            get { return mDaDataDocumento; }
            set
            {
                // DateTime equality compares ticks only, so a value differing just in Kind counts
                // as equal and raises nothing.
                if (this.mDaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DaDataDocumento");
                    this.mDaDataDocumento = value;
                    RaiseNotifyPropertyChanged("DaDataDocumento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ADataDocumento")]
        [DynamicDate(DefaultValue = DynamicDateValues.StartDateOfNextMonth)]
        public DateTime ADataDocumento
        {
            get { return mADataDocumento; }
            set
            {
                if (this.mADataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("ADataDocumento");
                    this.mADataDocumento = value;
                    RaiseNotifyPropertyChanged("ADataDocumento");
                }
            }
        }

        /// <summary>
        /// The number bounds are strings, so for the change guard null and empty are distinct
        /// values.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DaNumeroDocumento")]
        public string DaNumeroDocumento
        {
            get { return mDaNumeroDocumento; }
            set
            {
                if (this.mDaNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DaNumeroDocumento");
                    this.mDaNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("DaNumeroDocumento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ANumeroDocumento")]
        public string ANumeroDocumento
        {
            get { return mANumeroDocumento; }
            set
            {
                if (this.mANumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("ANumeroDocumento");
                    this.mANumeroDocumento = value;
                    RaiseNotifyPropertyChanged("ANumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Counterparty id as int, 0 until set; the setter accepts any value, including negatives.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Controparte")]
        public int Controparte
        {
            get { return mControparte; }
            set
            {
                if (this.mControparte != value)
                {
                    RaiseNotifyPropertyChanging("Controparte");
                    this.mControparte = value;
                    RaiseNotifyPropertyChanged("Controparte");
                }
            }
        }

        /// <summary>
        /// The property is Proprieta but its parameter name is ProprietaDocumento, and the
        /// notification strings use Proprieta; renaming one does not rename the others.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ProprietaDocumento")]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (this.mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    this.mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Numerazione")]
        public string Numerazione
        {
            get { return mNumerazione; }
            set
            {
                if (mNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("Numerazione");
                    mNumerazione = value;
                    RaiseNotifyPropertyChanged("Numerazione");
                }
            }
        }

        /// <summary>
        /// InserimentoNota and InvioMail are plain flags with no DataParameter, so they travel only
        /// through the data contract.
        /// </summary>
        [DataMember]
        public bool InserimentoNota
        {
            get { return mInserimentoNota; }
            set
            {
                if (this.mInserimentoNota != value)
                {
                    RaiseNotifyPropertyChanging("InserimentoNota");
                    this.mInserimentoNota = value;
                    RaiseNotifyPropertyChanged("InserimentoNota");
                }
            }
        }

        [DataMember]
        public bool InvioMail
        {
            get { return mInvioMail; }
            set
            {
                if (this.mInvioMail != value)
                {
                    RaiseNotifyPropertyChanging("InvioMail");
                    this.mInvioMail = value;
                    RaiseNotifyPropertyChanged("InvioMail");
                }
            }
        }

        [DataMember]
        public Pellarex.Enum.TipoOperazioneAutorizzazione TipoOperazioneAutorizzazione
        {
            get { return mTipoOperazioneAutorizzazione; }
            set
            {
                if (this.mTipoOperazioneAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperazioneAutorizzazione");
                    this.mTipoOperazioneAutorizzazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazioneAutorizzazione");

                }
            }
        }

        [DataMember]
        public TempTable Documenti
        {
            get { return mDocumenti; }
            set
            {
                // The guard sees only replacement of the table object; edits made inside the held
                // table go through no setter here and raise no notification from this property.
                if (this.mDocumenti != value)
                {
                    RaiseNotifyPropertyChanging("Documenti");
                    this.mDocumenti = value;
                    RaiseNotifyPropertyChanged("Documenti");
                }
            }
        }

        // Setter Getter non a tabella
        [DataMember]
        public string Operatore { get; set; }

        /// <summary>
        /// Like Operatore above, this and the following auto-properties raise no change
        /// notifications when set, unlike the field-backed properties.
        /// </summary>
        [DataMember]
        public string NotaAutorizzazione { get; set; }

        [DataMember]
        public string OperatoreAutorizzato { get; set; }

        [DataMember]
        public Int32 IdTemplate { get; set; }

        /// <summary>
        /// A single row, kept separate from the selected list below; nothing in this class keeps
        /// the two in step.
        /// </summary>
        [DataMember]
        public RigaDocumentoDaAutorizzare RigaCorrente { get; set; }

        /// <summary>
        /// The mail fields hold one document's number, anagrafica id and date as separate values
        /// instead of reading them from RigaCorrente.
        /// </summary>
        [DataMember]
        public String MailNumeroDocumento { get; set; }

        [DataMember]
        public Int32 MailIdAnagrafica { get; set; }

        [DataMember]
        public DateTime MailDataDoc { get; set; }

        /// <summary>
        /// This class never creates the list, so it stays null until a caller or the deserializer
        /// assigns it.
        /// </summary>
        [DataMember]
        public ObservableList<RigaDocumentoDaAutorizzare> DocumentiSelezionatidaAutorizzare { get; set; }


        /// <summary>
        /// Returns ATTDocTeste for CicloAttivo, PASDocTeste for CicloPassivo, and null for every
        /// other family, listed or not, so callers must handle a null table name.
        /// </summary>
        public string GetNomeTabella()
        {
            switch (this.TipoFamiglia)
            {
                // The explicit null cases give the same result as default; they spell out which
                // families map to no table.
                case Pellarex.Enum.TipoFamigliaDocumento.Nessuno:
                    {
                        return null;
                    }
                case Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo:
                    {
                        return "ATTDocTeste";
                    }
                case Pellarex.Enum.TipoFamigliaDocumento.CicloPassivo:
                    {
                        return "PASDocTeste";
                    }
                case Pellarex.Enum.TipoFamigliaDocumento.NonFiscale:
                    {
                        return null;
                    }
                case Pellarex.Enum.TipoFamigliaDocumento.Servizio:
                    {
                        return null;
                    }
                case Pellarex.Enum.TipoFamigliaDocumento.DocumentoOrdinePianificazione:
                    {
                        return null;
                    }
                case Pellarex.Enum.TipoFamigliaDocumento.Trasferimento:
                    {
                        return null;
                    }
                // Default also catches values outside the declared members, such as an enum cast
                // from an unexpected integer, returning null instead of throwing.
                default:
                    return null;
            };
        }

        /// <summary>
        /// Metodo che verifica la correttezza dell'immissione
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
