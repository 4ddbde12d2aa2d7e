/*
 * Holds one DichiarazioniIntento record: year, protocol and registration data, party, declaration
 * number and date, VAT code and text, validity dates, type and operation, amounts, flags and the
 * protocol number from the Agenzia delle Entrate. Each stored value is a serializable property
 * whose setter raises change notifications only when the value differs. OnIsValid appends one
 * error per broken rule to a caller-supplied list instead of throwing. GeneraDescrizioneXML builds
 * a text from ArticoloIva, NumeroDichiarazione, the two dates, Protocollo and
 * ProtocolloAgenziaEntrate, then stores it in DescrizioneXML. Those inputs must therefore be set
 * before it is called, and calling it again overwrites the earlier result.
 * AbilitaGestioneDateValidita is a plain auto-property that this class never reads.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Classe DichiarazioniIntentoEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DichiarazioniIntentoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields for the properties below. The shown code changes them only inside their
        /// own setters, and mDescrizioneXML is otherwise assigned only by GeneraDescrizioneXML
        /// through its property.
        /// </summary>
        private int mIdDichiarazione;
        private short mAnno;
        private int mProtocollo;
        private DateTime mDataRegistrazione;
        private TipoAnagrafica mTipoAnagrafica;
        private int mIdAnagrafica;
        private DateTime mDataDichiarazione;
        private string mNumeroDichiarazione;
        private string mIva;
        private string mArticoloIva;
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        private TipoDichiarazioneIntento mTipoDichiarazione;
        private TipoOperazioneDichiarazioneIntento mTipoOperazione;
        private decimal mImporto;
        private decimal mImportoPlafond;
        private decimal mImportoResiduo;
        private string mNote;
        private TextItem mDescrizioneXML;
        private bool mDefinitiva;
        private bool mAnnullata;
        private DateTime mDataAnnullamento;
        private string mNumeroOrdine;
        private bool mDogana;
        private string mProtocolloAgenziaEntrate;

        /// <summary>
        /// IdDichiarazione
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "IdDichiarazione")]
        public int IdDichiarazione
        {
            get
            {
                return this.mIdDichiarazione;
            }

            set
            {
                // Every setter here works the same way: compare, raise Changing, assign, then
                // raise Changed. Writing the current value again raises nothing.
                if (this.mIdDichiarazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDichiarazione");
                    this.mIdDichiarazione = value;
                    this.RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        /// <summary>
        /// Anno Dichiarazione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "Anno")]
        public short Anno
        {
            get
            {
                return this.mAnno;
            }

            set
            {
                // No constructor sets the year here, so a fresh instance holds 0 until it is
                // assigned, and OnIsValid rejects that value.
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Protocollo
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get
            {
                return this.mProtocollo;
            }

            set
            {
                // Protocollo is not checked by OnIsValid, but GeneraDescrizioneXML concatenates it
                // into every variant it builds. An unset value therefore appears as 0 in the text.
                if (this.mProtocollo != value)
                {
                    this.RaiseNotifyPropertyChanging("Protocollo");
                    this.mProtocollo = value;
                    this.RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        /// <summary>
        /// Data Registrazione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }

            set
            {
                // DateTime inequality compares ticks only, so changing DateTimeKind alone raises
                // no notification.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Tipo Anagrafica
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return this.mTipoAnagrafica;
            }

            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Id Anagrafica
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }

            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Data Dichiarazione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "DataDichiarazione")]
        public DateTime DataDichiarazione
        {
            get
            {
                return this.mDataDichiarazione;
            }

            set
            {
                if (this.mDataDichiarazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDichiarazione");
                    this.mDataDichiarazione = value;
                    this.RaiseNotifyPropertyChanged("DataDichiarazione");
                }
            }
        }

        /// <summary>
        /// Numero Dichiarazione
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDichiarazione")]
        public string NumeroDichiarazione
        {
            get
            {
                return this.mNumeroDichiarazione;
            }

            set
            {
                if (this.mNumeroDichiarazione != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDichiarazione");
                    this.mNumeroDichiarazione = value;
                    this.RaiseNotifyPropertyChanged("NumeroDichiarazione");
                }
            }
        }

        /// <summary>
        /// Codice Iva
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodIva")]
        public string Iva
        {
            get
            {
                return this.mIva;
            }

            set
            {
                // A string comparison by content. The Iva code is required by OnIsValid, which
                // rejects null, empty or whitespace.
                if (this.mIva != value)
                {
                    this.RaiseNotifyPropertyChanging("Iva");
                    this.mIva = value;
                    this.RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        /// <summary>
        /// Descrizione Aliquota
        /// </summary>
        [DataMember]
        [Column(Name = "ArticoloIva")]
        public string ArticoloIva
        {
            get
            {
                return this.mArticoloIva;
            }

            set
            {
                // ArticoloIva is compared exactly against a fixed sentence in
                // GeneraDescrizioneXML, so its wording decides which template is used.
                if (this.mArticoloIva != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloIva");
                    this.mArticoloIva = value;
                    this.RaiseNotifyPropertyChanged("ArticoloIva");
                }
            }
        }

        /// <summary>
        /// Data Inizio Validità
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
            get
            {
                return this.mDataInizioValidita;
            }

            set
            {
                if (this.mDataInizioValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioValidita");
                    this.mDataInizioValidita = value;
                    this.RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }

        /// <summary>
        /// Data Fine Validità
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita
        {
            get
            {
                return this.mDataFineValidita;
            }

            set
            {
                if (this.mDataFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineValidita");
                    this.mDataFineValidita = value;
                    this.RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        /// <summary>
        /// Tipo Dichiarazione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "TipoDichiarazione")]
        public TipoDichiarazioneIntento TipoDichiarazione
        {
            get
            {
                return this.mTipoDichiarazione;
            }

            set
            {
                if (this.mTipoDichiarazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDichiarazione");
                    this.mTipoDichiarazione = value;
                    this.RaiseNotifyPropertyChanged("TipoDichiarazione");
                }
            }
        }

        /// <summary>
        /// Tipo Operazione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "TipoOperazione")]
        public TipoOperazioneDichiarazioneIntento TipoOperazione
        {
            get
            {
                return this.mTipoOperazione;
            }

            set
            {
                if (this.mTipoOperazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoOperazione");
                    this.mTipoOperazione = value;
                    this.RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        /// <summary>
        /// Importo
        /// </summary>
        [DataMember]
        [Column(Name = "Importo")]
        public decimal Importo
        {
            get
            {
                return this.mImporto;
            }

            set
            {
                // decimal != compares numeric value, so 1.0m and 1.00m count as equal and no
                // notification fires between them.
                if (this.mImporto != value)
                {
                    this.RaiseNotifyPropertyChanging("Importo");
                    this.mImporto = value;
                    this.RaiseNotifyPropertyChanged("Importo");
                }
            }
        }

        /// <summary>
        /// Importo Plafond
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "ImportoPlafond")]
        public decimal ImportoPlafond
        {
            get
            {
                return this.mImportoPlafond;
            }

            set
            {
                if (this.mImportoPlafond != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoPlafond");
                    this.mImportoPlafond = value;
                    this.RaiseNotifyPropertyChanged("ImportoPlafond");
                }
            }
        }

        /// <summary>
        /// Importo Residuo
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoResiduo")]
        public decimal ImportoResiduo
        {
            get
            {
                return this.mImportoResiduo;
            }

            set
            {
                if (this.mImportoResiduo != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoResiduo");
                    this.mImportoResiduo = value;
                    this.RaiseNotifyPropertyChanged("ImportoResiduo");
                }
            }
        }

        /// <summary>
        /// Note
        /// </summary>
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get
            {
                return this.mNote;
            }

            set
            {
                if (this.mNote != value)
                {
                    this.RaiseNotifyPropertyChanging("Note");
                    this.mNote = value;
                    this.RaiseNotifyPropertyChanged("Note");
                }
            }
        }

        /// <summary>
        /// Descrizione XML
        /// </summary>
        [DataMember]
        public TextItem DescrizioneXML
        {
            // This property has no Column attribute. GeneraDescrizioneXML is the only code shown
            // that fills it.
            get
            {
                return this.mDescrizioneXML;
            }

            set
            {
                // TextItem is a class. Unless it defines its own != operator, this check compares
                // references, so each new TextItem counts as a change.
                if (this.mDescrizioneXML != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneXML");
                    this.mDescrizioneXML = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneXML");
                }
            }
        }

        /// <summary>
        /// Flag d definitiva
        /// </summary>
        [DataMember]
        [Column(Name = "Definitiva")]
        [NoTemplate]
        public bool Definitiva
        {
            get
            {
                return this.mDefinitiva;
            }

            set
            {
                if (this.mDefinitiva != value)
                {
                    this.RaiseNotifyPropertyChanging("Definitiva");
                    this.mDefinitiva = value;
                    this.RaiseNotifyPropertyChanged("Definitiva");
                }
            }
        }

        /// <summary>
        /// Flag d annullata
        /// </summary>
        [DataMember]
        [Column(Name = "Annullata")]
        [NoTemplate]
        public bool Annullata
        {
            get
            {
                return this.mAnnullata;
            }

            set
            {
                if (this.mAnnullata != value)
                {
                    this.RaiseNotifyPropertyChanging("Annullata");
                    this.mAnnullata = value;
                    this.RaiseNotifyPropertyChanged("Annullata");
                }
            }
        }

        /// <summary>
        /// Data di Annullamento
        /// </summary>
        [DataMember]
        [Column(Name = "DataAnnullamento")]
        [NoTemplate]
        public DateTime DataAnnullamento
        {
            get
            {
                return this.mDataAnnullamento;
            }

            set
            {
                if (this.mDataAnnullamento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataAnnullamento");
                    this.mDataAnnullamento = value;
                    this.RaiseNotifyPropertyChanged("DataAnnullamento");
                }
            }
        }

        /// <summary>
        /// Numero Ordine
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroOrdine")]
        public string NumeroOrdine
        {
            get
            {
                return this.mNumeroOrdine;
            }

            set
            {
                if (this.mNumeroOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroOrdine");
                    this.mNumeroOrdine = value;
                    this.RaiseNotifyPropertyChanged("NumeroOrdine");
                }
            }
        }

        /// <summary>
        /// Dogana
        /// </summary>
        [DataMember]
        [Column(Name = "Dogana")]
        public bool Dogana
        {
            get
            {
                return this.mDogana;
            }

            set
            {
                if (this.mDogana != value)
                {
                    this.RaiseNotifyPropertyChanging("Dogana");
                    this.mDogana = value;
                    this.RaiseNotifyPropertyChanged("Dogana");
                }
            }
        }

        /// <summary>
        /// Numero Protocollo Agenzia Entrate
        /// </summary>
        [DataMember]
        [Column(Name = "ProtocolloAgenziaEntrate")]
        public string ProtocolloAgenziaEntrate
        {
            get
            {
                return this.mProtocolloAgenziaEntrate;
            }

            set
            {
                if (this.mProtocolloAgenziaEntrate != value)
                {
                    this.RaiseNotifyPropertyChanging("ProtocolloAgenziaEntrate");
                    this.mProtocolloAgenziaEntrate = value;
                    this.RaiseNotifyPropertyChanged("ProtocolloAgenziaEntrate");
                }
            }
        }

        /// <summary>
        /// An auto-property, so unlike the others it raises no change notifications. Nothing in
        /// this class reads it, and the validity-date rule in OnIsValid runs regardless of its
        /// value.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// OnIsValid
        /// </summary>
        /// <param name="messageList">messageList</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Each failed rule adds its own error and checking continues, so one call can report
            // several problems. A year of 0 is treated as unset, and it is also the default for a
            // new instance.
            if (this.Anno == 0)
            {
                messageList.Add(new MessageItem("Impostare l'anno", -1, "Anno", MessageType.Error));
            }

            if (string.IsNullOrWhiteSpace(this.Iva))
            {
                messageList.Add(new MessageItem("Impostare l'aliquota iva", -1, "Iva", MessageType.Error));
            }

            // 0 is the int default and means no party has been chosen. The TipoAnagrafica value is
            // not checked here.
            if (this.IdAnagrafica == 0)
            {
                messageList.Add(new MessageItem("Impostare l'anagrafica cliente/fornitore", -1, "IdAnagrafica", MessageType.Error));
            }

            // Whether a date counts as empty is decided entirely by DBHelper.IsNullDate, which is
            // used for every date rule in this method.
            if (DBHelper.IsNullDate(this.DataDichiarazione))
            {
                messageList.Add(new MessageItem("Impostare la data dichiarazione", -1, "DataDichiarazione", MessageType.Error));
            }

            if (DBHelper.IsNullDate(this.DataRegistrazione))
            {
                messageList.Add(new MessageItem("Impostare la data registrazione", -1, "DataRegistrazione", MessageType.Error));
            }

            // The Nessuno member of each enum marks a type or an operation that has not been set.
            if (TipoDichiarazione == TipoDichiarazioneIntento.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare la tipologia dichiarazione", -1, "TipoDichiarazione", MessageType.Error));
            }

            if (TipoOperazione == TipoOperazioneDichiarazioneIntento.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare la tipologia operazione", -1, "TipoOperazione", MessageType.Error));
            }

            // This check runs only when both validity dates are set, and it compares calendar
            // years alone. Example: 1 Dec to 31 Jan of the next year fails, while 1 Jan to 31 Dec
            // of one year passes. The order of the two dates is not compared here.
            if (!DBHelper.IsNullDate(this.DataFineValidita) && !DBHelper.IsNullDate(this.DataInizioValidita))
            {
                if (DataInizioValidita.Year != DataFineValidita.Year)
                {
                    messageList.Add(new MessageItem("Le date inizio e fine validità devono essere nello stesso anno solare", -1, MessageType.Error));
                }
            }

            // For the Importo and Progressiva types the amount must not be zero. The amount check
            // does not look at the sign, so a negative Importo does not trigger this message. Both
            // rules add the same message.
            if (TipoDichiarazione == TipoDichiarazioneIntento.Importo && Importo == 0)
            {
                messageList.Add(new MessageItem("Impostare l'importo", -1, "Importo", MessageType.Error));
            }

            if (TipoDichiarazione == TipoDichiarazioneIntento.Progressiva && Importo == 0)
            {
                messageList.Add(new MessageItem("Impostare l'importo", -1, "Importo", MessageType.Error));
            }

            // Periodica is refused only while the entity is in the Added state. A record in any
            // other EntityState passes this rule even with that type. The backing field is read
            // here, which holds the same value as the property.
            if (this.mTipoDichiarazione == TipoDichiarazioneIntento.Periodica && this.EntityState == CardEntityState.Added)
            {
                messageList.Add(new MessageItem("Non si possono inserire dichiarazioni di tipo Periodica", -1, "TipoDichiarazione", MessageType.Error));
            }
        }

        /// <summary>
        /// Genera la descrizione XML
        /// </summary>
        public void GeneraDescrizioneXML()
        {
            // This prefix is put in front of whichever text is finally stored, including the
            // fallback.
            var prefissoDescrizioneXML = "Descrizione XML per Fatturazione Elettronica: ";

            string descrizioneXML;

            // Three templates are chosen in order. With no Agenzia protocol, the text cites the
            // declaration number and date. If ArticoloIva exactly matches the long fixed sentence,
            // an abbreviated wording is used. Otherwise ArticoloIva is followed by the Agenzia
            // protocol. Both later templates cite the internal Protocollo and the registration
            // date.
            if (string.IsNullOrWhiteSpace(this.ProtocolloAgenziaEntrate))
            {
                // ToShortDateString formats with the current culture, so the date text depends on
                // the thread's culture settings. Protocollo, an int, is concatenated as plain
                // digits.
                descrizioneXML = this.ArticoloIva + " come da Vs. lettera di intenti n." + this.NumeroDichiarazione + " del " + this.DataDichiarazione.ToShortDateString() +
                " Ns Prot." + this.Protocollo + " del " + this.DataRegistrazione.ToShortDateString();
            }
            else if (string.Equals(this.ArticoloIva, "Operazione non imponibile ai sensi degli art. 8, 8-bis e 9 DPR 633 del 26/10/72 e successive modifiche"))
            {
                // ArticoloIva's own text is replaced by a shortened fixed wording that keeps its
                // meaning. NumeroDichiarazione and DataDichiarazione are not included in this
                // variant.
                descrizioneXML =
                  "Operazione non imp. ai sensi degli art. 8, 8-bis e 9 DPR 633 del 26/10/72 e succ. modifiche  come da Vs lettera di intenti Prot. Ricevuta " + this.ProtocolloAgenziaEntrate + " Ns.Prot " + this.Protocollo + " del " + this.DataRegistrazione.ToShortDateString();
            }
            else
            {
                descrizioneXML =
               this.ArticoloIva + " come da Vs lettera di intenti Prot. Ric." + this.ProtocolloAgenziaEntrate + " Ns.Prot " + this.Protocollo + " del " + this.DataRegistrazione.ToShortDateString();
            }

            // Only the body is measured here; the prefix is left out of the length. Example: a
            // 230-character body exceeds 200, so the stored text becomes the prefix plus
            // ArticoloIva alone, dropping all numbers and dates. This fallback is not itself
            // length-checked.
            if (descrizioneXML.Length > 200)
            {
                // The early return skips the assignment below, so DescrizioneXML is set exactly
                // once on each path.
                this.DescrizioneXML = new TextItem(prefissoDescrizioneXML + this.ArticoloIva, -1);
                return;
            }

            // Bodies of up to 200 characters are stored in full, with the prefix in front.
            this.DescrizioneXML = new TextItem(prefissoDescrizioneXML + descrizioneXML, -1);
        }
    }
}
