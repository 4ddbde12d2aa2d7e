/*
 * Holds a price list's header as a serializable entity, checks it against its list type, and
 * copies product data into list rows. Each property with a backing field raises
 * RaiseNotifyPropertyChanging, writes the field, then raises RaiseNotifyPropertyChanged, and does
 * so only when the new value differs from the stored one. OnIsValid reads TipoListino,
 * TipologiaPrezzo and the four markups and appends errors to the caller's MessageList.
 * SetRigaServizio and SetRigaLavorazione both end in SetRigaArticolo, which fills description,
 * unit of measure and end of validity on a RigaProdottoListino. The table-name properties read
 * RigheListinoMS and RigheQuantita, so those must be assigned before any name is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    /// <summary>
    /// With DataContract, only members marked DataMember are serialized, so the three table-name
    /// properties are never sent.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListinoEntity : AbstractActiveCardEntity
    {
        private int mIdListino;
        /// <summary>
        /// Backs TipoListino; the notifications use the property name "TipoListino", not the
        /// field's name.
        /// </summary>
        private Pellarex.Enum.TipoListino mTipologiaListino;
        private String mDescrizioneListino;
        private int mIdAnagrafica;
        private String mDivisa;
        private String mCategoriaListino;
        private bool mIvato;
        private bool mConvertiDocumentoInValuta;
        private Decimal mPercentualeRicaricoConversioneValuta;
        private Pellarex.Enum.TipoPrezzoListino mTipologiaPrezzo;
        private Decimal mRicarico1;
        private Decimal mRicarico2;
        private Decimal mRicarico3;
        private Decimal mRicarico4;
        private Pellarex.Common.Valuta mValuta;
        /// <summary>
        /// Backs MaxIdRigaValidita, which is a separate value from the auto-property
        /// MaxNrRigaValidita.
        /// </summary>
        private int mMaxIdRigaValidita;
        /// <summary>
        /// Master/slave paged rows: its Master supplies ValiditaTableName and its Slave supplies
        /// ProdottiTableName.
        /// </summary>
        private AbstractPagedData1N mRigheListinoMS;
        /// <summary>
        /// Paged quantity rows that supply QuantitaTableName.
        /// </summary>
        private AbstractPagedData mRigheQuantita;

        public ListinoEntity()
        {
            // mDivisa starts null, so this assignment raises Changing/Changed during construction
            // unless DivisaBase returns null.
            Divisa = Pellarex.Common.CurrentUserContext.DivisaBase(Pellarex.EstroAF.UserContext.Current);
        }

        [DataMember]
        [Column(Name = "IdListino")]
        public int IdListino
        {
            get
            {
                return mIdListino;
            }
            set
            {
                // The same pattern holds for every backing-field setter below: assigning an equal
                // value raises no notification and leaves the field as it is.
                if (mIdListino != (int)value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = (int)value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoListino")]
        public Pellarex.Enum.TipoListino TipoListino
        {
            get
            {
                return mTipologiaListino;
            }
            set
            {
                if (mTipologiaListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoListino");
                    mTipologiaListino = value;
                    RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }
        [DataMember]
        [Column(Name = "DescrizioneListino")]
        [StringLen(50)]
        public String DescrizioneListino
        {
            get
            {
                return mDescrizioneListino;
            }
            set
            {
                // The static String.Equals accepts null on either side; null and "" count as
                // different, so switching between them raises notifications.
                if (!String.Equals(mDescrizioneListino, (String)value))
                {
                    RaiseNotifyPropertyChanging("DescrizioneListino");
                    mDescrizioneListino = (String)value;
                    RaiseNotifyPropertyChanged("DescrizioneListino");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != (int)value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = (int)value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// Required and limited to 4 characters, stored in column CodDivisa; the constructor gives
        /// it a starting value.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        [StringLen(4)]
        [Required]
        public String Divisa
        {
            get
            {
                return mDivisa;
            }
            set
            {
                if (!String.Equals(mDivisa, (String)value))
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = (String)value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodCatListino")]
        [StringLen(10)]
        public String CategoriaListino
        {
            get
            {
                return mCategoriaListino;
            }
            set
            {
                if (!String.Equals(mCategoriaListino, (String)value))
                {
                    RaiseNotifyPropertyChanging("CategoriaListino");
                    mCategoriaListino = (String)value;
                    RaiseNotifyPropertyChanged("CategoriaListino");
                }
            }
        }
        [DataMember]
        [Column(Name = "Ivato")]
        public bool Ivato
        {
            get
            {
                return mIvato;
            }
            set
            {
                if (mIvato != (bool)value)
                {
                    RaiseNotifyPropertyChanging("Ivato");
                    mIvato = (bool)value;
                    RaiseNotifyPropertyChanged("Ivato");
                }
            }
        }
        [DataMember]

        [Column(Name = "ConvertiDocumentoInValuta")]
        public bool ConvertiDocumentoInValuta
        {
            get
            {
                return mConvertiDocumentoInValuta;
            }
            set
            {
                if (mConvertiDocumentoInValuta != (bool)value)
                {
                    RaiseNotifyPropertyChanging("ConvertiDocumentoInValuta");
                    mConvertiDocumentoInValuta = (bool)value;
                    RaiseNotifyPropertyChanged("ConvertiDocumentoInValuta");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercentualeRicaricoConversioneValuta")]
        public Decimal PercentualeRicaricoConversioneValuta
        {
            get
            {
                return mPercentualeRicaricoConversioneValuta;
            }
            set
            {
                if (mPercentualeRicaricoConversioneValuta != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRicaricoConversioneValuta");
                    mPercentualeRicaricoConversioneValuta = (Decimal)value;
                    RaiseNotifyPropertyChanged("PercentualeRicaricoConversioneValuta");
                }
            }
        }
        /// <summary>
        /// Required; OnIsValid also rejects Nessuno, so a value must be chosen explicitly.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPrezzo")]
        [Required(Title = "Tipologia Prezzo")]
        public Pellarex.Enum.TipoPrezzoListino TipologiaPrezzo
        {
            get
            {
                return mTipologiaPrezzo;
            }
            set
            {
                if (mTipologiaPrezzo != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPrezzo");
                    mTipologiaPrezzo = value;
                    RaiseNotifyPropertyChanged("TipologiaPrezzo");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercentualeRicarico1")]
        public Decimal Ricarico1
        {
            get
            {
                return mRicarico1;
            }
            set
            {
                if (mRicarico1 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Ricarico1");
                    mRicarico1 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Ricarico1");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercentualeRicarico2")]
        public Decimal Ricarico2
        {
            get
            {
                return mRicarico2;
            }
            set
            {
                if (mRicarico2 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Ricarico2");
                    mRicarico2 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Ricarico2");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercentualeRicarico3")]
        public Decimal Ricarico3
        {
            get
            {
                return mRicarico3;
            }
            set
            {
                if (mRicarico3 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Ricarico3");
                    mRicarico3 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Ricarico3");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercentualeRicarico4")]
        public Decimal Ricarico4
        {
            get
            {
                return mRicarico4;
            }
            set
            {
                if (mRicarico4 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Ricarico4");
                    mRicarico4 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Ricarico4");
                }
            }
        }
        /// <summary>
        /// No Column attribute, so unlike the fields above it has no column mapping declared here.
        /// </summary>
        [DataMember]
        public Pellarex.Common.Valuta Valuta
        {
            get
            {
                return mValuta;
            }
            set
            {
                if (mValuta != value)
                {
                    RaiseNotifyPropertyChanging("Valuta");
                    mValuta = value;
                    RaiseNotifyPropertyChanged("Valuta");
                }
            }
        }
        /// <summary>
        /// Plain auto-properties: setting them raises no change notifications and they declare no
        /// column mapping.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        [DataMember]
        public short NumeroScontiVendite { get; set; }
        [DataMember]
        public short NumeroScontiAcquisti { get; set; }
        [DataMember]
        [Column(Name = "MaxIdRigaValidita")]
        public int MaxIdRigaValidita
        {
            get
            {
                return mMaxIdRigaValidita;
            }
            set
            {
                if (mMaxIdRigaValidita != (int)value)
                {
                    RaiseNotifyPropertyChanging("MaxIdRigaValidita");
                    mMaxIdRigaValidita = (int)value;
                    RaiseNotifyPropertyChanged("MaxIdRigaValidita");
                }
            }
        }

        /// <summary>
        /// Auto-property with no notification, held alongside the SchemaImportazione object below.
        /// </summary>
        [DataMember]
        public string CodSchemaImportazione { get; set; }

        [DataMember]
        public SchemaImportazioneFile SchemaImportazione { get; set; }

        /// <summary>
        /// Not linked to MaxIdRigaValidita; each is set on its own.
        /// </summary>
        [DataMember]
        public int MaxNrRigaValidita { get; set; }

        /// <summary>
        /// Not a DataMember; throws NullReferenceException if RigheListinoMS or its Master is null.
        /// </summary>
        public string ValiditaTableName
        {
            get
            {
                return this.RigheListinoMS.Master.TableName.ToString();
            }
        }

        /// <summary>
        /// Reads the Slave side of the same master/slave object; fails the same way when it is
        /// missing.
        /// </summary>
        public string ProdottiTableName
        {
            get
            {
                return this.RigheListinoMS.Slave.TableName.ToString();
            }
        }

        /// <summary>
        /// Fails with NullReferenceException when RigheQuantita has not been assigned.
        /// </summary>
        public string QuantitaTableName
        {
            get
            {
                return this.RigheQuantita.TableName.ToString();
            }
        }
        /// <summary>
        /// Replacing this object changes what ValiditaTableName and ProdottiTableName return.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N RigheListinoMS
        {
            get
            {
                return mRigheListinoMS;
            }
            set
            {
                if (mRigheListinoMS != value)
                {
                    RaiseNotifyPropertyChanging("RigheListinoMS");
                    mRigheListinoMS = value;
                    RaiseNotifyPropertyChanged("RigheListinoMS");
                }
            }
        }
        [DataMember]
        public AbstractPagedData RigheQuantita
        {
            get
            {
                return mRigheQuantita;
            }
            set
            {
                if (mRigheQuantita != value)
                {
                    RaiseNotifyPropertyChanging("RigheQuantita");
                    mRigheQuantita = value;
                    RaiseNotifyPropertyChanged("RigheQuantita");
                }
            }
        }
        /// <summary>
        /// The checks are independent and all run, so one list can collect several errors; e.g.
        /// AziendaleFornitore with RicaricoLordo and Ricarico1 = 5 gets the fixed-price error and
        /// the markup error, but not the "at least one markup" error.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The description is required only for the company lists. A non-zero IdAnagrafica
            // is required only for the registry lists. Other list types pass this switch
            // unchecked.
            switch (TipoListino)
            {
                case Pellarex.Enum.TipoListino.AziendaleCliente:
                case Pellarex.Enum.TipoListino.AziendaleFornitore:
                    if (String.IsNullOrWhiteSpace(DescrizioneListino))
                    {
                        messageList.Add(new MessageItem("Impostare la Descrizione del Listino", -1, MessageType.Error, new string[] { "Descrizione" }));
                    }
                    break;

                case Pellarex.Enum.TipoListino.AnagraficoFornitore:
                case Pellarex.Enum.TipoListino.AnagraficoCliente:
                    if (IdAnagrafica == 0)
                    {
                        messageList.Add(new MessageItem("Impostare una anagrafica per identificare il listino", -1, MessageType.Error, new string[] { "IdAnagrafica" }));
                    }
                    break;

            }


            // Purchase lists (AnagraficoFornitore, AziendaleFornitore) must use a fixed price and keep all four
            // markups at zero, whatever TipologiaPrezzo says.
            if (this.TipoListino == Pellarex.Enum.TipoListino.AnagraficoFornitore || this.TipoListino == Pellarex.Enum.TipoListino.AziendaleFornitore)
            {
                // Every type other than PrezzoDefinito is rejected here, including Nessuno.
                if (TipologiaPrezzo != Pellarex.Enum.TipoPrezzoListino.PrezzoDefinito)
                {
                    messageList.Add(new MessageItem("Per il tipo corrente di Listino non è possibile impostare un tipo prezzo a ricarico", -1, "TipologiaPrezzo", MessageType.Error));
                }

                // Any single non-zero markup is enough to add the error, which is added once
                // however many are set.
                if (Ricarico1 != 0 || Ricarico2 != 0 || Ricarico3 != 0 || Ricarico4 != 0)
                {
                    messageList.Add(new MessageItem("Per il tipo corrente di Listino non è possibile impostare i valori di Ricarico", -1, MessageType.Error));
                }
            }

            // Applies to every list type; a purchase list with Nessuno also fails the
            // PrezzoDefinito check above, giving two messages on TipologiaPrezzo.
            if (TipologiaPrezzo == Pellarex.Enum.TipoPrezzoListino.Nessuno)
            {
                messageList.Add(new MessageItem("E' necessario impostare una Tipologia di calcolo per il Prezzo degli articoli", -1, "TipologiaPrezzo", MessageType.Error));
            }

            // For example, RicaricoNetto with all four markups at 0 adds this error; Ricarico3 = 2
            // alone is enough to pass.
            if (TipologiaPrezzo == Pellarex.Enum.TipoPrezzoListino.RicaricoLordo || TipologiaPrezzo == Pellarex.Enum.TipoPrezzoListino.RicaricoNetto)
            {
                if (Ricarico1 == 0 && Ricarico2 == 0 && Ricarico3 == 0 && Ricarico4 == 0)
                {
                    messageList.Add(new MessageItem("E' necessario impostare almeno una percentuale di Ricarico", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// The cast throws if servizio is not a ProdottiServizi; only after the RAEE flag is copied
        /// does the shared article logic fill the rest.
        /// </summary>
        public virtual void SetRigaServizio(RigaProdottoListino rigaArticolo, ProdottiOperativi servizio)
        {
            rigaArticolo.IsContributoRaee = ((ProdottiServizi)servizio).IsContributoRAEE;
            SetRigaArticolo(rigaArticolo, servizio);
        }

        /// <summary>
        /// Writes onto the given row in place; values not covered here are left as the row already
        /// had them.
        /// </summary>
        public virtual void SetRigaArticolo(RigaProdottoListino rigaArticolo, ProdottiOperativi articolo)
        {
            rigaArticolo.Descrizione = articolo.Descrizione;

            // Customer lists take the sales unit and supplier lists take the purchase unit; for
            // any other list type the row keeps its current unit.
            if (TipoListino == Pellarex.Enum.TipoListino.AnagraficoCliente || TipoListino == Pellarex.Enum.TipoListino.AziendaleCliente)
            {
                rigaArticolo.UnitaMisura = articolo.UnitaMisuraVendita;
            }
            if (TipoListino == Pellarex.Enum.TipoListino.AnagraficoFornitore || TipoListino == Pellarex.Enum.TipoListino.AziendaleFornitore)
            {
                rigaArticolo.UnitaMisura = articolo.UnitaMisuraAcquisto;
            }

            // Falls back to the base unit when the chosen unit is null, empty or whitespace,
            // including when neither branch above matched and the row had none.
            if (String.IsNullOrWhiteSpace(rigaArticolo.UnitaMisura))
            {
                rigaArticolo.UnitaMisura = articolo.UnitaMisuraBase;
            }

            rigaArticolo.Descrizione = articolo.Descrizione;

            // End of validity is copied only when date validity handling is enabled; otherwise the
            // row's existing FineValidita stays.
            if (AbilitaGestioneDateValidita)
            {
                rigaArticolo.FineValidita = articolo.FineValidita;
            }
        }

        /// <summary>
        /// Processing rows get exactly the article treatment, with no extra fields.
        /// </summary>
        public virtual void SetRigaLavorazione(RigaProdottoListino rigaArticolo, ProdottiOperativi lavorazione)
        {
            SetRigaArticolo(rigaArticolo, lavorazione);
        }

        public void SetImportoScontoArticolo(RigaProdottoListino rigaArticolo, decimal value)
        {
            rigaArticolo.ImportoSconto = value;
        }

        /// <summary>
        /// Puts the same value into all four discounts, e.g. 10 gives Sconto1 to Sconto4 all equal
        /// to 10; NumeroScontiVendite and NumeroScontiAcquisti are not consulted.
        /// </summary>
        public void SetScontiArticolo(RigaProdottoListino rigaArticolo, decimal value)
        {
            rigaArticolo.Sconto1 = value;
            rigaArticolo.Sconto2 = value;
            rigaArticolo.Sconto3 = value;
            rigaArticolo.Sconto4 = value;
        }

        /// <summary>
        /// Not initialized here, so it stays null until assigned.
        /// </summary>
        [DataMember]
        public List<ScalaQta> ScalaQtaDaRimuovere { get; set; }
    }
}
