/*
 * Defines the abstract temp-table row shared by customer and supplier product rows. It holds
 * article and party ids, shipping cost, minimum quantity, unit codes, last payment code, last
 * discounts, memo note, last currency, article type, document and row references, lot, serial and
 * five variants. Each setter compares with its backing field and, only on a real change, raises
 * Changing, assigns, then raises Changed with the property's name. All members serialize with
 * IsRequired false and EmitDefaultValue true, and column names equal property names. Nothing is
 * computed; values are stored as assigned.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Abstract: rows are created through subclasses such as RigaProdottiClienti and
    /// RigaProdottiFornitori, which inherit every member below.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaProdottiClientiFornitori : AbstractTempTableItem
    {
        #region Private
        /// <summary>
        /// Backing fields, one per property; numeric fields start at 0, the bool at false and
        /// strings at null until assigned.
        /// </summary>
        private string mCodArt;
        private int mIdAnagrafica;
        private decimal mCostoSped;
        private decimal mQtaMin;

        private string mCodUnMis;
        private string mCodUnMisBase;
        private string mUltCodPag;
        /// <summary>
        /// One declaration covers the six discount values: UltSconto, four percentage discounts and
        /// the value discount.
        /// </summary>
        private decimal mUltSconto, mPercUltimoSconto1, mPercUltimoSconto2, mPercUltimoSconto3, mPercUltimoSconto4, mUltScontoAValore;

        private int mIdMemoNote;
        private string mCodUltDivisa;
        private TipoArticolo mTipoArticolo;

        /// <summary>
        /// Document type is a plain int here, not the TipologiaDocumento enum used by
        /// DocumentoEntityBase.
        /// </summary>
        private int mTipoDocumento;
        private int mIdDocumento;
        private int mIdRiga;
        private string mRagioneSociale;
        private bool mGestisciMultipli;

        private string mCodLotto;
        private string mCodMatricola;

        /// <summary>
        /// Five independent variant slots; nothing here requires them to be filled in order.
        /// </summary>
        private string mVariante1;
        private string mVariante2;
        private string mVariante3;
        private string mVariante4;
        private string mVariante5;

        #endregion

        #region Properità

        /// <summary>
        /// Unlike Articolo on ProdottiClientiFornitoriEntity, CodArt carries no StringLenAttribute,
        /// though both map to a CodArt column.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodArt")]
        public string CodArt
        {
            get { return mCodArt; }
            set
            {
                // For example, setting CodArt from null to "A1" raises Changing while CodArt still
                // returns null, then Changed once it returns "A1"; assigning "A1" again raises
                // nothing. Every setter below keeps this order.
                if (mCodArt != value)
                {
                    RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        /// <summary>
        /// Spelled IDAnagrafica, with both letters upper case, in the property, the notification
        /// name and the column; bindings must use this exact spelling.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "IDAnagrafica")]
        public int IDAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Zero is the int default, so a row never assigned a party reports 0, and
                // assigning 0 to it raises nothing.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IDAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IDAnagrafica");
                }
            }
        }

        /// <summary>
        /// Decimal amounts start at 0 and are serialized even when 0, because EmitDefaultValue is
        /// true.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CostoSped")]
        public decimal CostoSped
        {
            get { return mCostoSped; }
            set
            {
                // Decimal comparison is by numeric value, so 10.0 replacing 10 raises no
                // notification and the field keeps 10.
                if (mCostoSped != value)
                {
                    RaiseNotifyPropertyChanging("CostoSped");
                    this.mCostoSped = value;
                    RaiseNotifyPropertyChanged("CostoSped");
                }
            }
        }

        /// <summary>
        /// QtaMin is stored as given; no check against negative or zero values happens here.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "QtaMin")]
        public decimal QtaMin
        {
            get { return mQtaMin; }
            set
            {
                if (mQtaMin != value)
                {
                    RaiseNotifyPropertyChanging("QtaMin");
                    this.mQtaMin = value;
                    RaiseNotifyPropertyChanged("QtaMin");
                }
            }
        }

        /// <summary>
        /// CodUnMis and CodUnMisBase are independent strings; this class performs no unit
        /// conversion between them.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodUnMis")]
        public string CodUnMis
        {
            get { return mCodUnMis; }
            set
            {
                if (mCodUnMis != value)
                {
                    RaiseNotifyPropertyChanging("CodUnMis");
                    this.mCodUnMis = value;
                    RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodUnMisBase")]
        public string CodUnMisBase
        {
            get { return mCodUnMisBase; }
            set
            {
                if (mCodUnMisBase != value)
                {
                    RaiseNotifyPropertyChanging("CodUnMisBase");
                    this.mCodUnMisBase = value;
                    RaiseNotifyPropertyChanged("CodUnMisBase");
                }
            }
        }

        /// <summary>
        /// String comparisons in these setters are by content and case-sensitive, so changing only
        /// letter case does raise a notification.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "UltCodPag")]
        public string UltCodPag
        {
            get { return mUltCodPag; }
            set
            {
                if (mUltCodPag != value)
                {
                    RaiseNotifyPropertyChanging("UltCodPag");
                    this.mUltCodPag = value;
                    RaiseNotifyPropertyChanged("UltCodPag");
                }
            }
        }

        /// <summary>
        /// UltSconto is not computed from PercUltimoSconto1 to PercUltimoSconto4 or
        /// UltScontoAValore; each of the six is set on its own and setting one leaves the others
        /// untouched.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "UltSconto")]
        public decimal UltSconto
        {
            get { return mUltSconto; }
            set
            {
                if (mUltSconto != value)
                {
                    RaiseNotifyPropertyChanging("UltSconto");
                    this.mUltSconto = value;
                    RaiseNotifyPropertyChanged("UltSconto");
                }
            }
        }

        /// <summary>
        /// Each of the four percentage discounts has its own field, notification name and column;
        /// the number suffix keeps them apart.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "PercUltimoSconto1")]
        public decimal PercUltimoSconto1
        {
            get { return mPercUltimoSconto1; }
            set
            {
                if (mPercUltimoSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("PercUltimoSconto1");
                    this.mPercUltimoSconto1 = value;
                    RaiseNotifyPropertyChanged("PercUltimoSconto1");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "PercUltimoSconto2")]
        public decimal PercUltimoSconto2
        {
            get { return mPercUltimoSconto2; }
            set
            {
                if (mPercUltimoSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("PercUltimoSconto2");
                    this.mPercUltimoSconto2 = value;
                    RaiseNotifyPropertyChanged("PercUltimoSconto2");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "PercUltimoSconto3")]
        public decimal PercUltimoSconto3
        {
            get { return mPercUltimoSconto3; }
            set
            {
                if (mPercUltimoSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("PercUltimoSconto3");
                    this.mPercUltimoSconto3 = value;
                    RaiseNotifyPropertyChanged("PercUltimoSconto3");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "PercUltimoSconto4")]
        public decimal PercUltimoSconto4
        {
            get { return mPercUltimoSconto4; }
            set
            {
                if (mPercUltimoSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("PercUltimoSconto4");
                    this.mPercUltimoSconto4 = value;
                    RaiseNotifyPropertyChanged("PercUltimoSconto4");
                }
            }
        }

        /// <summary>
        /// The value discount sits beside the percentages; setting it leaves them unchanged.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "UltScontoAValore")]
        public decimal UltScontoAValore
        {
            get { return mUltScontoAValore; }
            set
            {
                if (mUltScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("UltScontoAValore");
                    this.mUltScontoAValore = value;
                    RaiseNotifyPropertyChanged("UltScontoAValore");
                }
            }
        }

        /// <summary>
        /// IdMemoNote stays 0 until assigned; nothing in this class resolves the id.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "IdMemoNote")]
        public int IdMemoNote
        {
            get { return mIdMemoNote; }
            set
            {
                if (mIdMemoNote != value)
                {
                    RaiseNotifyPropertyChanging("IdMemoNote");
                    this.mIdMemoNote = value;
                    RaiseNotifyPropertyChanged("IdMemoNote");
                }
            }
        }

        /// <summary>
        /// CodUltDivisa is a free string; no currency lookup happens in this class.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodUltDivisa")]
        public string CodUltDivisa
        {
            get { return mCodUltDivisa; }
            set
            {
                if (mCodUltDivisa != value)
                {
                    RaiseNotifyPropertyChanging("CodUltDivisa");
                    this.mCodUltDivisa = value;
                    RaiseNotifyPropertyChanged("CodUltDivisa");
                }
            }
        }

        /// <summary>
        /// Unset, TipoArticolo holds the enum's zero value; enum != compares the underlying
        /// numbers.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "TipoArticolo")]
        public TipoArticolo TipoArticolo
        {
            get { return mTipoArticolo; }
            set
            {
                if (mTipoArticolo != value)
                {
                    RaiseNotifyPropertyChanging("TipoArticolo");
                    this.mTipoArticolo = value;
                    RaiseNotifyPropertyChanged("TipoArticolo");
                }
            }
        }

        #endregion

        /// <summary>
        /// These document-reference properties sit outside the region above but follow the same
        /// notify pattern.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "TipoDocumento")]
        public int TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // Int comparison: setting 0 on a new row raises nothing, since 0 is already the
                // default.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// IdDocumento and IdRiga are plain ints; nothing here checks that they match an existing
        /// document or row.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "IdDocumento")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // Assigning the same id again is a no-op, so repeated loads of one row stay
                // silent.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Carries no StringLenAttribute, unlike ArtCliente and ArtFornitore.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // A null and an empty RagioneSociale count as different, so switching between them
                // raises a notification.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// A bool default of false is serialized as well.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "GestisciMultipli")]
        public bool GestisciMultipli
        {
            get { return mGestisciMultipli; }
            set
            {
                // Assigning false to an unset row raises nothing, because false is already the
                // default.
                if (mGestisciMultipli != value)
                {
                    RaiseNotifyPropertyChanging("GestisciMultipli");
                    this.mGestisciMultipli = value;
                    RaiseNotifyPropertyChanged("GestisciMultipli");
                }
            }
        }

        /// <summary>
        /// CodLotto and CodMatricola are independent strings; setting one does not affect the
        /// other.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodLotto")]
        public string CodLotto
        {
            get { return mCodLotto; }
            set
            {
                if (mCodLotto != value)
                {
                    RaiseNotifyPropertyChanging("CodLotto");
                    this.mCodLotto = value;
                    RaiseNotifyPropertyChanged("CodLotto");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodMatricola")]
        public string CodMatricola
        {
            get { return mCodMatricola; }
            set
            {
                if (mCodMatricola != value)
                {
                    RaiseNotifyPropertyChanging("CodMatricola");
                    this.mCodMatricola = value;
                    RaiseNotifyPropertyChanged("CodMatricola");
                }
            }
        }

        /// <summary>
        /// Variante1 to Variante5 share identical code; the notification string must match the
        /// property name exactly, or listeners bound by name will not see the change.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "Variante1")]
        public string Variante1
        {
            get { return mVariante1; }
            set
            {
                if (mVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("Variante1");
                    this.mVariante1 = value;
                    RaiseNotifyPropertyChanged("Variante1");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "Variante2")]
        public string Variante2
        {
            get { return mVariante2; }
            set
            {
                if (mVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("Variante2");
                    this.mVariante2 = value;
                    RaiseNotifyPropertyChanged("Variante2");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "Variante3")]
        public string Variante3
        {
            get { return mVariante3; }
            set
            {
                if (mVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("Variante3");
                    this.mVariante3 = value;
                    RaiseNotifyPropertyChanged("Variante3");
                }
            }
        }

        /// <summary>
        /// Each variant setter repeats the change check, so assigning null to an unset variant
        /// raises nothing.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "Variante4")]
        public string Variante4
        {
            get { return mVariante4; }
            set
            {
                if (mVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("Variante4");
                    this.mVariante4 = value;
                    RaiseNotifyPropertyChanged("Variante4");
                }
            }
        }

        /// <summary>
        /// This is the last property of the shared row; RigaProdottiClienti and
        /// RigaProdottiFornitori add their own fields on top.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "Variante5")]
        public string Variante5
        {
            get { return mVariante5; }
            set
            {
                if (mVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("Variante5");
                    this.mVariante5 = value;
                    RaiseNotifyPropertyChanged("Variante5");
                }
            }
        }
    }
}
