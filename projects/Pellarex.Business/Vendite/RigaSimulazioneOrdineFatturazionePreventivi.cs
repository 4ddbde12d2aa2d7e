/*
 * Carries one simulated document row as seventeen DataContract properties, each mapped by
 * ColumnAttribute, several to column names that differ from the property name. Every setter
 * follows one pattern: compare with the backing field and, only on a difference, call
 * RaiseNotifyPropertyChanging with the property name, assign, then call
 * RaiseNotifyPropertyChanged. No property reads or changes another, so related values such as
 * quantity, unit value and taxable amount are kept consistent only by whoever sets them.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.entitycontracts.example/entity")]
    public class RigaSimulazioneOrdineFatturazionePreventivi : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields start at their type defaults (0, null, 0m, DateTime.MinValue and the zero
        /// value of TipoRigaDocumento), so a setter given that same default on a fresh item returns
        /// without notifying.
        /// </summary>
        private int mIdDocumento;
        private int mIdRiga;
        private int mIdRigaPianoFatturazione;
        private int mNumeroRiga;
        private Pellarex.Enum.TipoRigaDocumento mTipoRiga;
        private String mArticolo;
        private String mDescrizione;
        private String mUnitaMisura;
        private decimal mQuantita;
        private decimal mValoreUnitario;
        private decimal mImponibile;
        private DateTime mDataPresuntaConsegna;
        private int mIdDocRelationInfo;
        private int mIdRigaElaborazione;
        private String mCommessa;
        private String mSottoCommessa;
        /// <summary>
        /// mCodIva backs AliquotaIva; the field name follows the column, the property name does
        /// not.
        /// </summary>
        private String mCodIva;

        /// <summary>
        /// ColumnAttribute maps IdDocumento to the column IdDoc, not to a column named after the
        /// property.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    // The name passed to both notify calls is a literal, not derived from the
                    // property, so a renamed property keeps raising the old name unless this
                    // string changes too; the same holds in every setter.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRiga")]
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
        /// The column name is shortened to IdRigaPianoFatt.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRigaPianoFatt")]
        public int IdRigaPianoFatturazione
        {
            get { return mIdRigaPianoFatturazione; }
            set
            {
                if (mIdRigaPianoFatturazione != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaPianoFatturazione");
                    mIdRigaPianoFatturazione = value;
                    RaiseNotifyPropertyChanged("IdRigaPianoFatturazione");
                }
            }
        }
        
        /// <summary>
        /// Mapped to column NrRiga; there is no range check, so 0 or negative row numbers are
        /// stored as given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "NrRiga")]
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
        /// TipoRigaDocumento is compared by its underlying value, and the setter accepts any value
        /// of that type, including ones with no named member.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoRiga")]
        public Pellarex.Enum.TipoRigaDocumento TipoRiga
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
        /// StringLenAttribute(50) declares the length for CodArt, but the setter itself stores
        /// longer strings without trimming or checking them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodArt")]
        [StringLenAttribute(50)]
        public String Articolo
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
        /// Declares a length of 1024, the widest string in this item; the setter does not check it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Descrizione")]
        [StringLenAttribute(1024)]
        public String Descrizione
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
        /// Maps to CodUnMis with a declared length of 10 characters, again not checked by the
        /// setter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodUnMis")]
        [StringLenAttribute(10)]
        public String UnitaMisura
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
        
        /// <summary>
        /// Decimal != ignores scale: changing Quantita from 1.0m to 1.00m compares equal, so no
        /// event fires and the stored value keeps the scale of 1.0m.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Qta")]
        public decimal Quantita
        {
            get { return mQuantita; }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }
        
        /// <summary>
        /// Only the value is stored; setting ValoreUnitario does not touch Quantita or Imponibile.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }
        
        /// <summary>
        /// Imponibile is stored on its own: after setting Quantita to 3 and ValoreUnitario to 2.5
        /// it still holds whatever was last assigned, not 7.5, so callers must set it themselves.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Imponibile")]
        public decimal Imponibile
        {
            get { return mImponibile; }
            set
            {
                if (mImponibile != value)
                {
                    RaiseNotifyPropertyChanging("Imponibile");
                    mImponibile = value;
                    RaiseNotifyPropertyChanged("Imponibile");
                }
            }
        }
        
        /// <summary>
        /// DateTime != compares ticks only, so a value that differs from the stored one only in
        /// Kind (Local versus Utc at the same ticks) is not stored and raises nothing.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "DataPresuntaConsegna")]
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
        /// The same IdDocRelationInfo column appears on the other outcome items in this namespace.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        
        /// <summary>
        /// Maps to a column of the same name; like the other ids it is a plain int whose default 0
        /// is also an assignable value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione
        {
            get { return mIdRigaElaborazione; }
            set
            {
                if (mIdRigaElaborazione != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaElaborazione");
                    mIdRigaElaborazione = value;
                    RaiseNotifyPropertyChanged("IdRigaElaborazione");
                }
            }
        }
        
        /// <summary>
        /// Commessa and SottoCommessa map to CodCommessa and CodSottoCommessa and, unlike Articolo,
        /// declare no StringLenAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCommessa")]
        public String Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodSottoCommessa")]
        public String SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        
        /// <summary>
        /// ColumnAttribute maps AliquotaIva to CodIva, yet the setter raises notifications under
        /// AliquotaIva, the property name, not the column or the field name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodIva")]
        public String AliquotaIva
        {
            get { return mCodIva; }
            set
            {
                if (mCodIva != value)
                {
                    RaiseNotifyPropertyChanging("AliquotaIva");
                    mCodIva = value;
                    RaiseNotifyPropertyChanged("AliquotaIva");
                }
            }
        }
    }
}
