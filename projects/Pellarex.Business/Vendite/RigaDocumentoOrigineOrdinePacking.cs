/*
 * Holds an origin document row together with the packing document it relates to. The row data
 * covers source document and row ids, line type, priority, line number, document number and dates,
 * article, units, deposit, several quantity figures, flags, customer data and document type,
 * followed by the packing document's id, row id, number and registration date. It extends
 * Common.RigaDocumentoOrigine and adds members with the same guarded setter used by
 * PackingListCollo: equal values are ignored, and otherwise the changing notification is raised,
 * the field is stored and the changed notification is raised. No setter validates a value or
 * relates one property to another, so related values such as the quantities agree only if whoever
 * fills the object sets them together.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// This is the same contract namespace as PackingListCollo, so both types serialize their
    /// elements under one XML namespace.
    /// </summary>
    [DataContract(
    Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoOrigineOrdinePacking : Common.RigaDocumentoOrigine
    {
        #region Campi Data Contract

        #region Macro-Sezione: Riga Origine

        /// <summary>
        /// IdDocumento reads column IdDoc, which PackingListCollo exposes as a property named
        /// IdDoc, so code matching the two types by property name must allow for the different
        /// names.
        /// </summary>
        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Enum resolves to the Pellarex.Enum namespace. It is found in the enclosing Pellarex
        /// namespace before System, which comes in through the using directive.
        /// </summary>
        private Enum.TipoRigaDocumento mTipoRiga;
        /// <summary>
        /// TipoRiga uses the same enum type and column name as PackingListCollo.TipoRiga, so a
        /// value copied between the two needs no conversion.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga")]
        public Enum.TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Priorita is a short, so its range is -32768 to 32767. An int from a caller needs an
        /// explicit cast, which in an unchecked context wraps instead of failing: for example,
        /// 40000 becomes -25536.
        /// </summary>
        private short mPriorita;
        [DataMember]
        [Column(Name = "Priorita")]
        public short Priorita
        {
            get { return mPriorita; }
            set
            {
                if (mPriorita != value)
                {
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// IdRiga and NumeroRiga are separate values, and the setters do not keep them in step.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// NumeroRiga is this class's name for column NrRiga, which PackingListCollo exposes as
        /// NrRiga. The notification string is the property name NumeroRiga.
        /// </summary>
        private int mNumeroRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// NumeroDocumento is a string, so comparisons are by text: "10" and "010" differ, and
        /// swapping one for the other raises both notifications.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Both document dates are non-nullable, so an absent date reads as DateTime.MinValue.
        /// Equality ignores Kind, so the setter skips an assignment that changes only Kind.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        private DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Articolo maps to CodArt here as in PackingListCollo, and an equal string coming from
        /// another instance raises no notification.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// No length attribute is applied to Descrizione or the other strings here, unlike the text
        /// fields of GenerazineDocumentiDaPackingListDatiModificabili.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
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

        /// <summary>
        /// UnitaMisura maps to CodUnMis and UnitaMisuraBase to CodUnMisBase. This class converts
        /// neither between the two units nor between QuantitaNonFatturata and
        /// QuantitaNonFatturataBase.
        /// </summary>
        private string mUnitaMisura;
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        private string mUnitaMisuraBase;
        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return mUnitaMisuraBase; }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Here Deposito maps to a column named Deposito, while PackingListCollo maps its Deposito
        /// to CodDep1.
        /// </summary>
        private string mDeposito;
        [DataMember]
        [Column(Name = "Deposito")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Each quantity is an independent decimal. Assigning QuantitaRichiesta does not update
        /// QuantitaEvadibile, QuantitaNonEvadibile or the others, and no setter rejects negative
        /// values.
        /// </summary>
        private decimal mQuantitaRichiesta;
        [DataMember]
        [Column(Name = "QtaRichiesta")]
        public decimal QuantitaRichiesta
        {
            get { return mQuantitaRichiesta; }
            set
            {
                if (mQuantitaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRichiesta");
                    mQuantitaRichiesta = value;
                    RaiseNotifyPropertyChanged("QuantitaRichiesta");
                }
            }
        }

        /// <summary>
        /// Because != on decimals ignores scale, setting 5.00 when 5 is stored raises nothing and
        /// keeps 5, which can change how the value is later formatted as text.
        /// </summary>
        private decimal mQuantitaEvadibile;
        [DataMember]
        [Column(Name = "QtaEvadibile")]
        public decimal QuantitaEvadibile
        {
            get { return mQuantitaEvadibile; }
            set
            {
                if (mQuantitaEvadibile != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaEvadibile");
                    mQuantitaEvadibile = value;
                    RaiseNotifyPropertyChanged("QuantitaEvadibile");
                }
            }
        }

        private decimal mQuantitaNonEvadibile;
        [DataMember]
        [Column(Name = "QtaNonEvadibile")]
        public decimal QuantitaNonEvadibile
        {
            get { return mQuantitaNonEvadibile; }
            set
            {
                if (mQuantitaNonEvadibile != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaNonEvadibile");
                    mQuantitaNonEvadibile = value;
                    RaiseNotifyPropertyChanged("QuantitaNonEvadibile");
                }
            }
        }

        /// <summary>
        /// QuantitaNonFatturata and QuantitaNonFatturataBase are set separately, so a caller that
        /// updates one must update the other itself for them to agree.
        /// </summary>
        private decimal mQuantitaNonFatturata;
        [DataMember]
        [Column(Name = "QtaNonFatturata")]
        public decimal QuantitaNonFatturata
        {
            get { return mQuantitaNonFatturata; }
            set
            {
                if (mQuantitaNonFatturata != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaNonFatturata");
                    mQuantitaNonFatturata = value;
                    RaiseNotifyPropertyChanged("QuantitaNonFatturata");
                }
            }
        }

        private decimal mQuantitaNonFatturataBase;
        [DataMember]
        [Column(Name = "QtaNonFatturataBase")]
        public decimal QuantitaNonFatturataBase
        {
            get { return mQuantitaNonFatturataBase; }
            set
            {
                if (mQuantitaNonFatturataBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaNonFatturataBase");
                    mQuantitaNonFatturataBase = value;
                    RaiseNotifyPropertyChanged("QuantitaNonFatturataBase");
                }
            }
        }

        /// <summary>
        /// QuantitaNetta maps to column QtaNetta, and nothing in this class derives it from the
        /// other quantities.
        /// </summary>
        private decimal mQuantitaNetta;
        [DataMember]
        [Column(Name = "QtaNetta")]
        public decimal QuantitaNetta
        {
            get { return mQuantitaNetta; }
            set
            {
                if (mQuantitaNetta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaNetta");
                    mQuantitaNetta = value;
                    RaiseNotifyPropertyChanged("QuantitaNetta");
                }
            }
        }

        /// <summary>
        /// ForzaChiusuraRiga defaults to false, and only an actual flip between false and true
        /// raises the notifications.
        /// </summary>
        private bool mForzaChiusuraRiga;
        [DataMember]
        [Column(Name = "ForzaChiusuraRiga")]
        public bool ForzaChiusuraRiga
        {
            get { return mForzaChiusuraRiga; }
            set
            {
                if (mForzaChiusuraRiga != value)
                {
                    RaiseNotifyPropertyChanging("ForzaChiusuraRiga");
                    mForzaChiusuraRiga = value;
                    RaiseNotifyPropertyChanged("ForzaChiusuraRiga");
                }
            }
        }

        /// <summary>
        /// Like the other dates, DataPresuntaConsegna cannot hold null, so code testing for a
        /// missing delivery date has to compare with DateTime.MinValue or another agreed value.
        /// </summary>
        private DateTime mDataPresuntaConsegna;
        [DataMember]
        [Column(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// RagioneSociale is stored as given next to IdAnagrafica, and neither is looked up from
        /// the other, so they can disagree if they are filled from different sources.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// IdAnagrafica shares its column name with the property of the same name on
        /// GenerazineDocumentiDaPackingListDatiModificabili, where it is a plain auto-property
        /// without notifications.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The two Gestito flags and NumeroVarianti are independent, so setting GestitoVarianti to
        /// false leaves NumeroVarianti unchanged.
        /// </summary>
        private bool mGestitoDettagliOrUbicazioni;
        [DataMember]
        [Column(Name = "GestitoDettagliOrUbicazioni")]
        public bool GestitoDettagliOrUbicazioni
        {
            get { return mGestitoDettagliOrUbicazioni; }
            set
            {
                if (mGestitoDettagliOrUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("GestitoDettagliOrUbicazioni");
                    mGestitoDettagliOrUbicazioni = value;
                    RaiseNotifyPropertyChanged("GestitoDettagliOrUbicazioni");
                }
            }
        }

        private bool mGestitoVarianti;
        [DataMember]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// NumeroVarianti is a short like Priorita, so the same range and cast rules apply.
        /// </summary>
        private short mNumeroVarianti;
        [DataMember]
        [Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        /// <summary>
        /// This is the same type as TipoDocumento on
        /// GenerazineDocumentiDaPackingListDatiModificabili, which names it through using
        /// Pellarex.Enum.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// Enum != compares underlying values, so the setter accepts any value of the underlying
        /// type, including one not defined in the enum, and ignores a value equal to the stored
        /// one.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        #endregion


        /// <summary>
        /// The properties from here on sit outside the Riga Origine region and describe the packing
        /// document. Their columns IdDocPacking, IdRigaPacking, NumeroDocumentoPacking and
        /// DataRegistrazionePacking carry the Packing suffix, and the last two match columns in
        /// PackingListCollo.
        /// </summary>
        private int mIdDocPacking;
        [DataMember]
        [Column(Name = "IdDocPacking")]
        public int IdDocPacking
        {
            get { return mIdDocPacking; }
            set
            {
                if (mIdDocPacking != value)
                {
                    RaiseNotifyPropertyChanging("IdDocPacking");
                    mIdDocPacking = value;
                    RaiseNotifyPropertyChanged("IdDocPacking");
                }
            }
        }

        /// <summary>
        /// When left unset, IdRigaPacking and IdDocPacking both read 0.
        /// </summary>
        private int mIdRigaPacking;
        [DataMember]
        [Column(Name = "IdRigaPacking")]
        public int IdRigaPacking
        {
            get { return mIdRigaPacking; }
            set
            {
                if (mIdRigaPacking != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaPacking");
                    mIdRigaPacking = value;
                    RaiseNotifyPropertyChanged("IdRigaPacking");
                }
            }
        }

        /// <summary>
        /// The comparison is by string value, so null and empty differ, and moving between them
        /// raises both notifications.
        /// </summary>
        private string mNumeroDocumentoPacking;
        [DataMember]
        [Column(Name = "NumeroDocumentoPacking")]
        public string NumeroDocumentoPacking
        {
            get { return mNumeroDocumentoPacking; }
            set
            {
                if (mNumeroDocumentoPacking != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoPacking");
                    mNumeroDocumentoPacking = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoPacking");
                }
            }
        }


        /// <summary>
        /// The packing registration date is independent of DataRegistrazione above, and each is set
        /// and notified separately.
        /// </summary>
        private DateTime mDataRegistrazionePacking;
        [DataMember]
        [Column(Name = "DataRegistrazionePacking")]
        public DateTime DataRegistrazionePacking
        {
            get { return mDataRegistrazionePacking; }
            set
            {
                if (mDataRegistrazionePacking != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazionePacking");
                    mDataRegistrazionePacking = value;
                    RaiseNotifyPropertyChanged("DataRegistrazionePacking");
                }
            }
        }


        #endregion
    }
}
