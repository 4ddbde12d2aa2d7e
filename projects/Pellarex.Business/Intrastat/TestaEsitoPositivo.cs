/*
 * Holds the five values of one outcome header, each mapped to a column by its Column attribute and
 * exposed to data-contract serialization by DataMember. Every property keeps its value in a
 * private field. Its setter calls the inherited RaiseNotifyPropertyChanging before the assignment
 * and RaiseNotifyPropertyChanged after it, both with the property name, so listeners see the old
 * value first and the new one second. No setter checks ranges or lengths.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// Header of an accepted outcome. Every setter raises events only when the value changes.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoPositivo : AbstractTempTableItem
    {
        /// <summary>
        /// TipoElenco is an int here, while TestaDatiIntrastat types it as the TipoElencoIntrastat
        /// enum.
        /// </summary>
        int mTipoElenco;
        int mNumeroElenco;
        /// <summary>
        /// Sezione is a string here, while SezioniIntrastat stores Sezione as a short.
        /// </summary>
        string mSezione;
        /// <summary>
        /// NumeroRighe is a plain int, so nothing ties it to an actual count of rows, and zero or
        /// negative values are stored as given.
        /// </summary>
        int mNumeroRighe;
        decimal mAmmontare;

        /// <summary>
        /// DataMember without a Name uses the property name, so renaming a property changes the
        /// serialized name, while the Column name keeps the stored column.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoElenco")]
        public int TipoElenco
        {
            get { return mTipoElenco; }
            set
            {
                if (mTipoElenco != value)
                {
                    RaiseNotifyPropertyChanging("TipoElenco");
                    mTipoElenco = value;
                    RaiseNotifyPropertyChanged("TipoElenco");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroElenco")]
        public int NumeroElenco
        {
            get { return mNumeroElenco; }
            set
            {
                if (mNumeroElenco != value)
                {
                    RaiseNotifyPropertyChanging("NumeroElenco");
                    // Any int is accepted here, including zero, which is also the value before the
                    // first assignment.
                    mNumeroElenco = value;
                    RaiseNotifyPropertyChanged("NumeroElenco");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Sezione")]
        public string Sezione
        {
            get { return mSezione; }
            set
            {
                if (mSezione != value)
                {
                    RaiseNotifyPropertyChanging("Sezione");
                    // A null value is accepted and stored as it is.
                    mSezione = value;
                    RaiseNotifyPropertyChanged("Sezione");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroRighe")]
        public int NumeroRighe
        {
            get { return mNumeroRighe; }
            set
            {
                if (mNumeroRighe != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRighe");
                    mNumeroRighe = value;
                    RaiseNotifyPropertyChanged("NumeroRighe");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Ammontare")]
        public decimal Ammontare
        {
            get { return mAmmontare; }
            set
            {
                // Decimal equality ignores scale, so replacing 100.0m with 100.00m raises no
                // event.
                if (mAmmontare != value)
                {
                    RaiseNotifyPropertyChanging("Ammontare");
                    mAmmontare = value;
                    RaiseNotifyPropertyChanged("Ammontare");
                }
            }
        }
    }
}
