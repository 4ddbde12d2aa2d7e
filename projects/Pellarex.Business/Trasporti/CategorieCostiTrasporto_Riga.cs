/*
 * Describes one row of a transport cost table as a data-contract entity: a parent id, row
 * identifiers, a province, a postal-code range held as strings, a cost category code, a percentage
 * and a fixed surcharge, a transport cost and a note. It adds no validation of its own. Each
 * property only stores its value, and when the value actually changes it raises a changing
 * notification before the assignment and a changed notification after it.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di tipo Entity e di tabella CategorieCostiTrasporto_Riga
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieCostiTrasporto_Riga : AbstractUpdatableEntity
    {
        #region Class Variables
        /// <summary>
        /// Backing fields. Until set, the Int32 and Decimal fields are 0 and the strings are null,
        /// so a new row has an empty postal-code range and a zero cost.
        /// </summary>
        private Int32 mIdCategoriaVettori;
        private Int32 mIdRiga;
        private Int32 mNrRiga;
        private String mProvincia;
        private String mCapDa;
        private String mCapA;
        private String mCodCatCosto;
        private Decimal mPercMaggiorazione;
        private Decimal mMaggiorazione;
        private Decimal mCostoTrasporto;
        private String mNota;
        #endregion

        #region Properties
        /// <summary>
        /// Il nuovo campo IdCategoriaVettori
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCategoriaVettori")]
        public Int32 IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            // Assigning the stored value returns without notifications, so listeners see events
            // only for real changes; for example, setting 5 twice raises a single changing/changed
            // pair.
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo IdRiga
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            // IdRiga and NrRiga are separate Int32 columns, and neither setter checks for
            // duplicates or ranges.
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
        /// Il nuovo campo NrRiga
        /// </summary>
        [DataMember()]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Provincia
        /// </summary>
        [DataMember()]
        [Column(Name = "Provincia")]
        public String Provincia
        {
            // Stored exactly as given, with no trimming or case change, so two values that differ
            // only in case still count as a change and raise notifications.
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo CapDa
        /// </summary>
        [DataMember()]
        [Column(Name = "CapDa")]
        public String CapDa
        {
            // CapDa and CapA are stored as strings, with no check that they form an ascending
            // range or contain only digits. Null is accepted as well.
            get { return mCapDa; }
            set
            {
                if (mCapDa != value)
                {
                    RaiseNotifyPropertyChanging("CapDa");
                    mCapDa = value;
                    RaiseNotifyPropertyChanged("CapDa");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo CapA
        /// </summary>
        [DataMember()]
        [Column(Name = "CapA")]
        public String CapA
        {
            get { return mCapA; }
            set
            {
                if (mCapA != value)
                {
                    RaiseNotifyPropertyChanging("CapA");
                    mCapA = value;
                    RaiseNotifyPropertyChanged("CapA");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo CodCatCosto
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCatCosto")]
        public String CodCatCosto
        {
            // Plain string copy of a category code. The setter does not check that a category with
            // this code exists.
            get { return mCodCatCosto; }
            set
            {
                if (mCodCatCosto != value)
                {
                    RaiseNotifyPropertyChanging("CodCatCosto");
                    mCodCatCosto = value;
                    RaiseNotifyPropertyChanged("CodCatCosto");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo PercMaggiorazione
        /// </summary>
        [DataMember()]
        [Column(Name = "PercMaggiorazione")]
        public Decimal PercMaggiorazione
        {
            // PercMaggiorazione and Maggiorazione are independent Decimal fields; nothing here
            // combines them with CostoTrasporto or checks their sign.
            get { return mPercMaggiorazione; }
            set
            {
                if (mPercMaggiorazione != value)
                {
                    RaiseNotifyPropertyChanging("PercMaggiorazione");
                    mPercMaggiorazione = value;
                    RaiseNotifyPropertyChanged("PercMaggiorazione");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Maggiorazione
        /// </summary>
        [DataMember()]
        [Column(Name = "Maggiorazione")]
        public Decimal Maggiorazione
        {
            get { return mMaggiorazione; }
            set
            {
                if (mMaggiorazione != value)
                {
                    RaiseNotifyPropertyChanging("Maggiorazione");
                    mMaggiorazione = value;
                    RaiseNotifyPropertyChanged("Maggiorazione");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo CostoTrasporto
        /// </summary>
        [DataMember()]
        [Column(Name = "Costo")]
        public Decimal CostoTrasporto
        {
            // The property is named CostoTrasporto but maps to the column "Costo", while its
            // notifications use the property name "CostoTrasporto".
            get { return mCostoTrasporto; }
            set
            {
                if (mCostoTrasporto != value)
                {
                    RaiseNotifyPropertyChanging("CostoTrasporto");
                    mCostoTrasporto = value;
                    RaiseNotifyPropertyChanged("CostoTrasporto");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Nota
        /// </summary>
        [DataMember()]
        [Column(Name = "Nota")]
        public String Nota
        {
            // Free text. Null and the empty string are different values here, so changing one to
            // the other raises notifications.
            get { return mNota; }
            set
            {
                if (mNota != value)
                {
                    RaiseNotifyPropertyChanging("Nota");
                    mNota = value;
                    RaiseNotifyPropertyChanged("Nota");
                }
            }
        }
        #endregion
    }
}
