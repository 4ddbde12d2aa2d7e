/*
 * Defines serializable data holders: one entity with five named states, and four row types whose
 * properties map to named temp-table columns. The entity keeps filter values tagged with the group
 * "Filtri", an operation type, a flag and four temporary-table properties, and its constructor
 * fills in the starting values. Nearly every property uses the same pattern: a private backing
 * field and a setter that raises a changing notification, stores the value and raises a changed
 * notification, but only when the new value differs from the stored one. The two auto-properties
 * at the end of the entity are the only ones that raise nothing. Every class uses the same
 * DataContract namespace, so they serialize as one contract family.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{

    /// <summary>
    /// Row item with nine columns, each tied by ColumnAttribute to a column of the same name as its
    /// property. The namespace URI is part of each serialized contract name, and every class here
    /// uses the same value, so changing it on one class alone would make its serialized form stop
    /// matching data or peers built against the old name.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoPositivo : AbstractTempTableItem
    {

        #region Fields

        /// <summary>
        /// Backing fields start at their CLR defaults until a setter runs: 0 for the Int32 values,
        /// null for the strings, 0 for the Decimal and DateTime.MinValue for the dates.
        /// </summary>
        private Int32 mIdPrimaNota;

        private String mCodCausale;

        private DateTime mDataRegistrazione;

        private DateTime mDataCompetenza;

        private String mRiferimento;

        private Decimal mTotDocumentoVB;

        private DateTime mDataDocumento;

        private Int32 mProtocollo;

        private String mMessaggio;
        #endregion Fields
        #region Properties

        /// <summary>
        /// DataMember sits on the property rather than the field, so the DataContract serializer
        /// writes through this setter on deserialization and goes through the same change check and
        /// notifications as ordinary code.
        /// </summary>
        [DataMemberAttribute(), ColumnAttribute(Name = "IdPrimaNota")]
        public Int32 IdPrimaNota
        {
            get
            {
                return mIdPrimaNota;
            }

            set
            {
                // Assigning the same id twice raises nothing the second time. When the value
                // differs, the changing notification fires while the old value is still stored and
                // the changed notification fires after the new one is in place, so handlers of the
                // first still read the old value.
                if ((mIdPrimaNota != value))
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "CodCausale")]
        public String CodCausale
        {
            get
            {
                return mCodCausale;
            }

            set
            {
                // String != compares content, not references, so reassigning an equal string does
                // nothing; null and an empty string count as different values, so switching
                // between them raises both notifications.
                if ((mCodCausale != value))
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }

            set
            {
                // DateTime comparison looks only at the tick count and ignores Kind, so assigning
                // the same instant with a different Kind counts as unchanged and the stored Kind
                // is kept.
                if ((mDataRegistrazione != value))
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get
            {
                return mDataCompetenza;
            }

            set
            {
                if ((mDataCompetenza != value))
                {
                    RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "Riferimento")]
        public String Riferimento
        {
            get
            {
                return mRiferimento;
            }

            set
            {
                if ((mRiferimento != value))
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "TotDocumentoVB")]
        public Decimal TotDocumentoVB
        {
            get
            {
                return mTotDocumentoVB;
            }

            set
            {
                // Decimal != compares numeric value and ignores scale. With 1.0m stored, assigning
                // 1.00m counts as equal, so no notification fires and the stored value keeps its
                // single decimal place.
                if ((mTotDocumentoVB != value))
                {
                    RaiseNotifyPropertyChanging("TotDocumentoVB");
                    mTotDocumentoVB = value;
                    RaiseNotifyPropertyChanged("TotDocumentoVB");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }

            set
            {
                if ((mDataDocumento != value))
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "Protocollo")]
        public Int32 Protocollo
        {
            get
            {
                return mProtocollo;
            }

            set
            {
                if ((mProtocollo != value))
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "Messaggio")]
        public String Messaggio
        {
            get
            {
                return mMessaggio;
            }

            set
            {
                // Unlike the other columns, the message text is not an identifier; it stays null
                // until assigned, and null and empty are treated as different here.
                if ((mMessaggio != value))
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        #endregion Properties
    }

    /// <summary>
    /// Entity whose properties hold filter inputs, an operation choice, a flag and four temporary
    /// tables. Every property except the two auto-properties notifies on change, and all of them
    /// are DataMember, so the tables travel along with the filter values when the entity is
    /// serialized.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoIvaPerCassaEntity : AbstractWizardEntity
    {

        private DateTime mDallaDataDocumento;

        private DateTime mAllaDataDocumento;

        private TipoRegistro mTipoRegistroIva;

        private Int32 mIdAnagrafica;

        private TipoAnagraficaOperativa mTipoConto;

        private TipologiaOperazione mTipoOperazione;

        private DateTime mDataMaturazioneIva;

        /// <summary>
        /// Backing flag that the constructor sets to true; all other fields here keep their CLR
        /// defaults after construction unless a setter is called.
        /// </summary>
        private Boolean mWarningBloccanti;

        /// <summary>
        /// The three TempTable fields and the TempTable1N field start null because the constructor
        /// does not create them, so code reading these properties must allow for null until a table
        /// is assigned.
        /// </summary>
        private TempTable mDocumentiDaModificare;

        private TempTable mDocumentiDaAggiornare;

        private TempTable mDocumentiAggiornati;

        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// Defaults are set through the public setters, not the fields, so each assignment raises
        /// changing and changed notifications only if the value differs from the field's CLR
        /// default. The date filters, IdAnagrafica and TipoConto are not assigned here and keep
        /// their defaults, such as DateTime.MinValue and 0.
        /// </summary>
        public CruscottoIvaPerCassaEntity() : base()
        {
            TipoOperazione = TipologiaOperazione.DocumentiApertiDaChiudere;
            TipoRegistroIva = TipoRegistro.Vendite;
            WarningBloccanti = true;
        }

        /// <summary>
        /// Adds no checks of its own; validation of this entity is whatever the base implementation
        /// records in messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Returns five state names in this order: Filtri at index 0 through Esito at index 4. A
        /// new list is built on each call, so a caller that adds or removes entries changes only
        /// its own copy and later calls still get all five.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            var source = new string[] { 
                "Filtri", 
                "Selezione", 
                "Simulazione", 
                "ListaControllo",
                "Esito"};
            return new List<string>(source);
        }

        /// <summary>
        /// Lower bound of the date filter. Unlike AllaDataDocumento it has no RequiredAttribute, so
        /// it may stay at DateTime.MinValue. Its group string "Filtri" is the same text as the
        /// first state name returned by GetEntityStates.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Filtri")]
        public DateTime DallaDataDocumento
        {
            get
            {
                return mDallaDataDocumento;
            }

            set
            {
                if ((mDallaDataDocumento != value))
                {
                    RaiseNotifyPropertyChanging("DallaDataDocumento");
                    mDallaDataDocumento = value;
                    RaiseNotifyPropertyChanged("DallaDataDocumento");
                }
            }
        }

        /// <summary>
        /// Upper bound of the date filter, marked required. DateTime is a value type, so an
        /// unassigned bound reads as DateTime.MinValue, not null.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Filtri"), RequiredAttribute()]
        public DateTime AllaDataDocumento
        {
            get
            {
                return mAllaDataDocumento;
            }

            set
            {
                if ((mAllaDataDocumento != value))
                {
                    RaiseNotifyPropertyChanging("AllaDataDocumento");
                    mAllaDataDocumento = value;
                    RaiseNotifyPropertyChanged("AllaDataDocumento");
                }
            }
        }

        /// <summary>
        /// Required filter; the constructor sets it to Vendite, so a new entity already holds a
        /// value.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Filtri"), RequiredAttribute()]
        public TipoRegistro TipoRegistroIva
        {
            get
            {
                return mTipoRegistroIva;
            }

            set
            {
                if ((mTipoRegistroIva != value))
                {
                    RaiseNotifyPropertyChanging("TipoRegistroIva");
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged("TipoRegistroIva");
                }
            }
        }

        /// <summary>
        /// Filter id in the Filtri group. It has no RequiredAttribute, and an unassigned value
        /// reads as 0.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Filtri")]
        public Int32 IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }

            set
            {
                if ((mIdAnagrafica != value))
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Filter in the Filtri group. The fully qualified name refers to the same enum that the
        /// Pellarex.Enum using directive imports. The constructor does not set it, so it starts at
        /// the enum's default value.
        /// </summary>
        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Filtri")]
        public Pellarex.Enum.TipoAnagraficaOperativa TipoConto
        {
            get
            {
                return mTipoConto;
            }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        /// <summary>
        /// Required like the registro filter, but it has no DataParameter group, so it is not among
        /// the Filtri parameters; the constructor sets it to DocumentiApertiDaChiudere.
        /// </summary>
        [DataMemberAttribute(), RequiredAttribute()]
        public TipologiaOperazione TipoOperazione
        {
            get
            {
                return mTipoOperazione;
            }

            set
            {
                if ((mTipoOperazione != value))
                {
                    RaiseNotifyPropertyChanging("TipoOperazione");
                    mTipoOperazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        /// <summary>
        /// Filter in the Filtri group. RigaTemporaneoDocumenti has a property with the same name
        /// but maps it to a column named DataIva.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Filtri")]
        public DateTime DataMaturazioneIva
        {
            get
            {
                return mDataMaturazioneIva;
            }

            set
            {
                if ((mDataMaturazioneIva != value))
                {
                    RaiseNotifyPropertyChanging("DataMaturazioneIva");
                    mDataMaturazioneIva = value;
                    RaiseNotifyPropertyChanged("DataMaturazioneIva");
                }
            }
        }

        /// <summary>
        /// Flag that is true after construction. It has no DataParameter group, so it is serialized
        /// with the entity without being one of the Filtri parameters.
        /// </summary>
        [DataMemberAttribute()]
        public Boolean WarningBloccanti
        {
            get
            {
                return mWarningBloccanti;
            }

            set
            {
                if ((mWarningBloccanti != value))
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Table-valued property: != uses whatever equality TempTable defines, so assigning a
        /// different instance raises notifications. Changing rows inside the current instance goes
        /// through no setter here and raises nothing from this entity.
        /// </summary>
        [DataMemberAttribute()]
        public TempTable DocumentiDaModificare
        {
            get
            {
                return mDocumentiDaModificare;
            }
            set
            {
                if (mDocumentiDaModificare != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiDaModificare");
                    mDocumentiDaModificare = value;
                    RaiseNotifyPropertyChanged("DocumentiDaModificare");
                }
            }
        }

        [DataMemberAttribute()]
        public TempTable DocumentiDaAggiornare
        {
            get
            {
                return mDocumentiDaAggiornare;
            }

            set
            {
                if (mDocumentiDaAggiornare != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiDaAggiornare");
                    mDocumentiDaAggiornare = value;
                    RaiseNotifyPropertyChanged("DocumentiDaAggiornare");
                }
            }
        }

        [DataMemberAttribute()]
        public TempTable DocumentiAggiornati
        {
            get
            {
                return mDocumentiAggiornati;
            }
            set
            {
                if (mDocumentiAggiornati != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiAggiornati");
                    mDocumentiAggiornati = value;
                    RaiseNotifyPropertyChanged("DocumentiAggiornati");
                }
            }
        }

        /// <summary>
        /// Declared with a different table type, TempTable1N, from the other three table
        /// properties. It follows the same compare-then-notify setter pattern.
        /// </summary>
        [DataMemberAttribute()]
        public TempTable1N EsitoNegativo
        {
            get
            {
                return mEsitoNegativo;
            }

            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        #region PROPRIETA' AGGIUNTIVE

        /// <summary>
        /// Auto-properties with no backing-field logic: setting them raises no changing or changed
        /// notification, unlike every other property of this entity, though both are still
        /// DataMember and serialized. DataInizioSplitPayment reads DateTime.MinValue until
        /// assigned.
        /// </summary>
        [DataMemberAttribute()]
        public Boolean AziendaSoggettaSplitPayment { get; set; }

        [DataMemberAttribute()]
        public DateTime DataInizioSplitPayment { get; set; }

        #endregion
    }

    /// <summary>
    /// Row item with twelve columns: party and document identification, three amounts to pay, a
    /// second prima nota id, a row number and an extra date. The amounts are stored independently
    /// and no setter checks that TotaleDaPagare equals ImponibileDaPagare plus ImpostaDaPagare, so
    /// values of 100 and 22 with a total of 120 are stored as given.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaTemporaneoDocumenti : AbstractTempTableItem
    {

        #region Fields

        private String mRagioneSociale;

        private Int32 mIdAnagrafica;

        private DateTime mDataDocumento;

        private DateTime mDataMaturazioneIva;

        private String mNumeroDocumento;

        /// <summary>
        /// The two Int32 prima nota ids are separate columns; each starts at 0 and neither setter
        /// checks the other.
        /// </summary>
        private Int32 mIdPrimaNota;

        private Decimal mImponibileDaPagare;

        private Decimal mImpostaDaPagare;

        private Decimal mTotaleDaPagare;

        private Int32 mIdPrimaNotaChiusura;

        /// <summary>
        /// Int16, so the row number ranges from -32768 to 32767. Assigning an Int32 needs an
        /// explicit cast, and in an unchecked context 32768 wraps to -32768 without error.
        /// </summary>
        private Int16 mNumeroRiga;

        private DateTime mDataAppoggio;
        #endregion Fields
        #region Properties

        [DataMemberAttribute(), ColumnAttribute(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }

            set
            {
                if ((mRagioneSociale != value))
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }

            set
            {
                if ((mIdAnagrafica != value))
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }

            set
            {
                if ((mDataDocumento != value))
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Property name and column name differ here: the column is DataIva. Code that addresses
        /// the temp table by column name must use DataIva, and renaming the property does not
        /// change the mapping.
        /// </summary>
        [DataMemberAttribute(), ColumnAttribute(Name = "DataIva")]
        public DateTime DataMaturazioneIva
        {
            get
            {
                return mDataMaturazioneIva;
            }

            set
            {
                if ((mDataMaturazioneIva != value))
                {
                    RaiseNotifyPropertyChanging("DataMaturazioneIva");
                    mDataMaturazioneIva = value;
                    RaiseNotifyPropertyChanged("DataMaturazioneIva");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "NumeroDocumento")]
        public String NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }

            set
            {
                if ((mNumeroDocumento != value))
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "IdPrimaNota")]
        public Int32 IdPrimaNota
        {
            get
            {
                return mIdPrimaNota;
            }

            set
            {
                if ((mIdPrimaNota != value))
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "ImponibileDaPagare")]
        public Decimal ImponibileDaPagare
        {
            get
            {
                return mImponibileDaPagare;
            }

            set
            {
                // The three amount setters use Decimal comparison, so a value that differs only in
                // scale, such as 5.50m after 5.5m, counts as unchanged and is not stored.
                if ((mImponibileDaPagare != value))
                {
                    RaiseNotifyPropertyChanging("ImponibileDaPagare");
                    mImponibileDaPagare = value;
                    RaiseNotifyPropertyChanged("ImponibileDaPagare");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "ImpostaDaPagare")]
        public Decimal ImpostaDaPagare
        {
            get
            {
                return mImpostaDaPagare;
            }

            set
            {
                if ((mImpostaDaPagare != value))
                {
                    RaiseNotifyPropertyChanging("ImpostaDaPagare");
                    mImpostaDaPagare = value;
                    RaiseNotifyPropertyChanged("ImpostaDaPagare");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "TotaleDaPagare")]
        public Decimal TotaleDaPagare
        {
            get
            {
                return mTotaleDaPagare;
            }

            set
            {
                if ((mTotaleDaPagare != value))
                {
                    RaiseNotifyPropertyChanging("TotaleDaPagare");
                    mTotaleDaPagare = value;
                    RaiseNotifyPropertyChanged("TotaleDaPagare");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "IdPrimaNotaChiusura")]
        public Int32 IdPrimaNotaChiusura
        {
            get
            {
                return mIdPrimaNotaChiusura;
            }

            set
            {
                if ((mIdPrimaNotaChiusura != value))
                {
                    RaiseNotifyPropertyChanging("IdPrimaNotaChiusura");
                    mIdPrimaNotaChiusura = value;
                    RaiseNotifyPropertyChanged("IdPrimaNotaChiusura");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "NumeroRiga")]
        public Int16 NumeroRiga
        {
            get
            {
                return mNumeroRiga;
            }

            set
            {
                if ((mNumeroRiga != value))
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "DataAppoggio")]
        public DateTime DataAppoggio
        {
            get
            {
                return mDataAppoggio;
            }

            set
            {
                if ((mDataAppoggio != value))
                {
                    RaiseNotifyPropertyChanging("DataAppoggio");
                    mDataAppoggio = value;
                    RaiseNotifyPropertyChanged("DataAppoggio");
                }
            }
        }
        #endregion Properties
    }


    /// <summary>
    /// Four-column row that reuses the column names RagioneSociale, DataDocumento, NumeroDocumento
    /// and IdPrimaNota, which RigaTemporaneoDocumenti also uses, with the same property types.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentiAggiornati : AbstractTempTableItem
    {

        #region Fields

        private String mRagioneSociale;

        private DateTime mDataDocumento;

        private String mNumeroDocumento;

        private Int32 mIdPrimaNota;
        #endregion Fields
        #region Properties

        [DataMemberAttribute(), ColumnAttribute(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }

            set
            {
                if ((mRagioneSociale != value))
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }

            set
            {
                if ((mDataDocumento != value))
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "NumeroDocumento")]
        public String NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }

            set
            {
                if ((mNumeroDocumento != value))
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Da questa campo è possibile leggere via codice la prima nota che deve essere aggiornata
        /// </summary>
        [DataMemberAttribute(), ColumnAttribute(Name = "IdPrimaNota")]
        public Int32 IdPrimaNota
        {
            get
            {
                return mIdPrimaNota;
            }

            set
            {
                if ((mIdPrimaNota != value))
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        #endregion Properties
    }

    /// <summary>
    /// Row linking a prima nota id to a message text and a MessageType classification. Nothing here
    /// enforces uniqueness, so several rows may carry the same IdPrimaNota, one per message.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErrori : AbstractTempTableItem
    {
        #region Fields

        private Int32 mIdPrimaNota;

        private String mMessaggio;

        private MessageType mTipoErrore;
        #endregion Fields
        #region Properties

        [DataMemberAttribute(), ColumnAttribute(Name = "IdPrimaNota")]
        public Int32 IdPrimaNota
        {
            get
            {
                return mIdPrimaNota;
            }

            set
            {
                if ((mIdPrimaNota != value))
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "Messaggio")]
        public String Messaggio
        {
            get
            {
                return mMessaggio;
            }

            set
            {
                if ((mMessaggio != value))
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }

        [DataMemberAttribute(), ColumnAttribute(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get
            {
                return mTipoErrore;
            }

            set
            {
                // MessageType values are compared with !=, so reassigning the same classification
                // raises no notification, just like the other columns.
                if ((mTipoErrore != value))
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        #endregion Properties
    }
}
