/*
 * Holds one promotion record as a data-contract entity. It carries a description, a promotion
 * type, a validity date range, total and paid quantities, a unit value, a discount amount, four
 * discount fields and a set of promotion rows. Each notifying property keeps its value in a
 * private field. Only when the new value differs does the setter raise a changing notification,
 * assign the value, then raise a changed notification. OnIsValid appends error messages to the
 * list it receives for a missing type, missing or reversed dates, and missing quantities on the
 * Omaggio type. RighePromozioniTableName reads its table name through the promotion rows, which
 * must be a TempTable.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

using static Pellarex.EstroAF.DBHelper;

namespace Pellarex.Listini
{
    /// <summary>
    /// The DataMember names PR1 to PR15 are the serialized names, not the property names. Renaming
    /// a property keeps the wire format, while changing a Name value breaks data already exchanged.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class PromozioneEntity : AbstractActiveCardEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties; writing them directly skips the changing
        /// and changed notifications.
        /// </summary>
        int mIdPromozione;
        string mDescrizione;
        TipoPromozione mTipoPromozione;
        DateTime mDataInizioValidita;
        DateTime mDataFineValidita;
        decimal mValoreUnitario;
        decimal mImportoSconto;
        decimal mQuantitaTotale;
        decimal mQuantitaPagata;
        /// <summary>
        /// RighePromozioniTableName casts this field's value to TempTable, so that property only
        /// works when a TempTable is stored here.
        /// </summary>
        AbstractPagedData mRighePromozione;
        decimal mPercentualeSconto1;
        decimal mPercentualeSconto2;
        decimal mPercentualeSconto3;
        decimal mPercentualeSconto4;

        /// <summary>
        /// Every setter follows the same order: compare, raise changing while the old value is
        /// still stored, assign, raise changed. Assigning an equal value raises nothing.
        /// </summary>
        [DataMember(Name = "PR1")]
        [Column(Name = nameof(IdPromozione))]
        public int IdPromozione
        {
            get { return mIdPromozione; }
            set
            {
                if (mIdPromozione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdPromozione));
                    mIdPromozione = value;
                    RaiseNotifyPropertyChanged(nameof(IdPromozione));
                }
            }
        }

        /// <summary>
        /// Descrizione is the only property here with both a length cap, 50 characters, and a
        /// Required attribute carrying a Title.
        /// </summary>
        [DataMember(Name = "PR2")]
        [Column(Name = nameof(Descrizione))]
        [StringLen(50)]
        [Required(Title = "Descrizione Promozione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String inequality compares contents, so assigning an equal string held in
                // another instance raises no notification.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        /// <summary>
        /// OnIsValid checks this again: Nessuno is rejected, and Omaggio triggers the quantity
        /// check.
        /// </summary>
        [DataMember(Name = "PR3")]
        [Column(Name = nameof(TipoPromozione))]
        [Required]
        public TipoPromozione TipoPromozione
        {
            get { return mTipoPromozione; }
            set
            {
                if (mTipoPromozione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoPromozione));
                    mTipoPromozione = value;
                    RaiseNotifyPropertyChanged(nameof(TipoPromozione));
                }
            }
        }

        /// <summary>
        /// OnIsValid validates the two dates together. Both must be set and the start may not come
        /// after the end, so a promotion starting and ending on the same day passes.
        /// </summary>
        [DataMember(Name = "PR4")]
        [Column(Name = nameof(DataInizioValidita))]
        [Required]
        public DateTime DataInizioValidita
        {
            get { return mDataInizioValidita; }
            set
            {
                if (mDataInizioValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataInizioValidita));
                    mDataInizioValidita = value;
                    RaiseNotifyPropertyChanged(nameof(DataInizioValidita));
                }
            }
        }

        [DataMember(Name = "PR5")]
        [Column(Name = nameof(DataFineValidita))]
        [Required]
        public DateTime DataFineValidita
        {
            get { return mDataFineValidita; }
            set
            {
                if (mDataFineValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataFineValidita));
                    mDataFineValidita = value;
                    RaiseNotifyPropertyChanged(nameof(DataFineValidita));
                }
            }
        }

        /// <summary>
        /// OnIsValid does not read ValoreUnitario or ImportoSconto, so any value, zero or negative,
        /// passes validation.
        /// </summary>
        [DataMember(Name = "PR6")]
        [Column(Name = nameof(ValoreUnitario))]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ValoreUnitario));
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged(nameof(ValoreUnitario));
                }
            }
        }

        [DataMember(Name = "PR7")]
        [Column(Name = nameof(ImportoSconto))]
        public decimal ImportoSconto
        {
            get { return mImportoSconto; }
            set
            {
                if (mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoSconto));
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoSconto));
                }
            }
        }

        /// <summary>
        /// The Column attribute maps this property to QtaTotale, so the property name and the
        /// column name differ.
        /// </summary>
        [DataMember(Name = "PR8")]
        [Column(Name = "QtaTotale")]
        public decimal QuantitaTotale
        {
            get { return mQuantitaTotale; }
            set
            {
                if (mQuantitaTotale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(QuantitaTotale));
                    mQuantitaTotale = value;
                    RaiseNotifyPropertyChanged(nameof(QuantitaTotale));
                }
            }
        }

        /// <summary>
        /// For Omaggio promotions, this and QuantitaTotale must both be nonzero; negative values
        /// are not caught by that check.
        /// </summary>
        [DataMember(Name = "PR9")]
        [Column(Name = "QtaPagata")]
        public decimal QuantitaPagata
        {
            get { return mQuantitaPagata; }
            set
            {
                if (mQuantitaPagata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(QuantitaPagata));
                    mQuantitaPagata = value;
                    RaiseNotifyPropertyChanged(nameof(QuantitaPagata));
                }
            }
        }

        /// <summary>
        /// Unlike the scalar properties, this has no Column attribute, so it is serialized as PR10
        /// but has no column mapping here.
        /// </summary>
        [DataMember(Name = "PR10")]
        public AbstractPagedData RighePromozione
        {
            get { return mRighePromozione; }
            set
            {
                if (mRighePromozione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RighePromozione));
                    mRighePromozione = value;
                    RaiseNotifyPropertyChanged(nameof(RighePromozione));
                }
            }
        }

        /// <summary>
        /// Sconto1 to Sconto4 map to columns PercentualeSconto1 to PercentualeSconto4, the same
        /// column names RigaQuantitaListino uses.
        /// </summary>
        [DataMember(Name = "PR11")]
        [Column(Name = "PercentualeSconto1")]
        public decimal Sconto1
        {
            get { return mPercentualeSconto1; }
            set
            {
                if (mPercentualeSconto1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto1));
                    mPercentualeSconto1 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto1));
                }
            }
        }

        [DataMember(Name = "PR12")]
        [Column(Name = "PercentualeSconto2")]
        public decimal Sconto2
        {
            get { return mPercentualeSconto2; }
            set
            {
                if (mPercentualeSconto2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto2));
                    mPercentualeSconto2 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto2));
                }
            }
        }

        [DataMember(Name = "PR13")]
        [Column(Name = "PercentualeSconto3")]
        public decimal Sconto3
        {
            get { return mPercentualeSconto3; }
            set
            {
                if (mPercentualeSconto3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto3));
                    mPercentualeSconto3 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto3));
                }
            }
        }

        [DataMember(Name = "PR14")]
        [Column(Name = "PercentualeSconto4")]
        public decimal Sconto4
        {
            get { return mPercentualeSconto4; }
            set
            {
                if (mPercentualeSconto4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto4));
                    mPercentualeSconto4 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto4));
                }
            }
        }

        /// <summary>
        /// An auto-property with no backing field, no notifications and no Column attribute, so
        /// setting it raises no change events, unlike the other properties.
        /// </summary>
        [DataMember(Name="PR15")]
        public bool AbilitaDateValidita { get; set; } 
        
        /// <summary>
        /// Reports problems by adding Error items to messageList rather than throwing; each item
        /// lists the properties to flag. The type, date and quantity checks are independent, so one
        /// call can add up to three messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Nessuno counts as "not chosen" and is reported as an error, even though the property
            // is also marked Required.
            if (TipoPromozione == TipoPromozione.Nessuno)
                messageList.Add(new MessageItem("Impostare un Tipo Promozione", -1, MessageType.Error, new[] { nameof(TipoPromozione) }));

            // A missing date adds one message naming both date fields. Because of the else, the
            // ordering check only runs when both dates are set.
            if (DataInizioValidita.IsNullDate() || DataFineValidita.IsNullDate())
            {
                messageList.Add(new MessageItem("E' necessario impostare una Data di Inizio Validità ed una Data di Fine Validità", -1, MessageType.Error, new[] { nameof(DataInizioValidita), nameof(DataFineValidita) }));
            }
            else if (DateTime.Compare(DataInizioValidita, DataFineValidita) > 0)
                messageList.Add(new MessageItem("La Data Inizio Validità deve essere precedente la Data di Fine Validità", -1, MessageType.Error, new[] { nameof(DataInizioValidita) }));

            // Only Omaggio needs the quantities; for other types, zero quantities pass. Only zero
            // is tested, so QuantitaPagata 2 with QuantitaTotale 3 passes, while either one at 0
            // adds a single error.
            if (TipoPromozione == TipoPromozione.Omaggio)
            {
                if (QuantitaPagata == decimal.Zero || QuantitaTotale == decimal.Zero)
                    messageList.Add(new MessageItem("E' necessario impostare entrambe le quantità per la tipologia promozione selezionata", -1, MessageType.Error, new[] { "QuantitaOmaggio", nameof(QuantitaTotale) }));
            }
        }

        /// <summary>
        /// A derived property with no Column attribute. If RighePromozione holds another
        /// AbstractPagedData subtype, the cast throws InvalidCastException; if it is null, reading
        /// TableName throws NullReferenceException.
        /// </summary>
        public string RighePromozioniTableName
        {
            get
            {
                return ((TempTable)RighePromozione).TableName.ToString();
            }
        }
    }
}
