/*
 * Keeps the criteria a user sets to narrow customer commitment rows, plus the table of rows those
 * criteria produce, as one bindable and serializable object. Each property wraps a private backing
 * field and raises the changing notification before the write and the changed notification after
 * it, so a listener on the first still reads the old value. No setter checks, trims or normalizes
 * its input; every value is stored exactly as given, and nothing here fills the table itself.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Filters and result table for editing customer order commitments. Properties tagged with the
    /// "Refresh" group are passed as refresh parameters. ArticoloDa and ArticoloA have no
    /// DataParameter, so they are not in that group, though they are still serialized. Every setter
    /// raises notifications only when the value changes.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModificheImpegniClientiEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Backing fields for the filter properties; each is written only through its property,
        /// which keeps the notifications in step with the stored value.
        /// </summary>
        private int mPriorita;
        private DateTime mDataPresuntaConsegna;
        private int mIdCliente;
        private string mNumeroDocumentoLike;
        private string mClasseOrdine;
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizioneLike;
        private string mFamiglia;
        private string mMarca;
        private string mModello;

        /// <summary>
        /// Starts null, so ImpegniClienti returns null until something assigns a table.
        /// </summary>
        private TempTable mImpegniClienti;

        #region Proprietà

        /// <summary>
        /// An int, so it defaults to 0 until set.
        /// </summary>
        [DataMember]
        [DataParameter(Group="Refresh", Name = "")]
        public int Priorita
        {
            get { return mPriorita; }
            set
            {
                // An equal value skips both notifications. Example: assigning 0 to a new entity
                // raises nothing, because the field already holds 0.
                if (mPriorita != value)
                {
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Has no dynamic default, so it stays at whatever was assigned and is never filled
        /// automatically.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged and raises no notification.
                if (mDataPresuntaConsegna != value)
                {
                    // Raised while mDataPresuntaConsegna still holds the previous date.
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// An int, so it defaults to 0 until a customer is chosen.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public int IdCliente
        {
            get { return mIdCliente; }
            set
            {
                // Example: changing IdCliente from 0 to 42 raises changing, stores 42, then raises
                // changed; assigning 42 again raises nothing.
                if (mIdCliente != value)
                {
                    RaiseNotifyPropertyChanging("IdCliente");
                    mIdCliente = value;
                    RaiseNotifyPropertyChanged("IdCliente");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public string NumeroDocumentoLike
        {
            get { return mNumeroDocumentoLike; }
            set
            {
                // String inequality is an ordinal value comparison, so null and an empty string
                // count as different, and switching between them raises both notifications.
                if (mNumeroDocumentoLike != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoLike");
                    mNumeroDocumentoLike = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoLike");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public string ClasseOrdine
        {
            get { return mClasseOrdine; }
            set
            {
                // Follows the same rule as NumeroDocumentoLike: a null-to-empty switch counts as a
                // change.
                if (mClasseOrdine != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine");
                    mClasseOrdine = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

        /// <summary>
        /// Limited to 50 characters, the same limit as ArticoloA.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                // The StringLen attribute does not act inside this setter, which stores a string
                // of any length unchanged.
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                // Nothing here compares ArticoloA with ArticoloDa, so a start code that sorts
                // after the end code is stored without complaint.
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public string DescrizioneLike
        {
            get { return mDescrizioneLike; }
            set
            {
                // Stored verbatim, with no wildcard handling or trimming applied at this level.
                if (mDescrizioneLike != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneLike");
                    mDescrizioneLike = value;
                    RaiseNotifyPropertyChanged("DescrizioneLike");
                }
            }
        }

        [DataMember]
        [DataParameter(Group="Refresh", Name = "")]
        public string Famiglia
        {
            get { return mFamiglia; }
            set
            {
                // Same change-only rule as the other string filters; whitespace differences count
                // as changes.
                if (mFamiglia != value) 
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        [DataMember]
        [DataParameter(Group="Refresh", Name = "")]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                // Only a real change in value raises the notifications, so rebinding an unchanged
                // Marca is silent.
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public string Modello
        {
            get { return mModello; }
            set
            {
                // The changing notification goes out before the field is written, so a listener
                // can still read the old Modello.
                if (mModello != value)
                {
                    RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        /// <summary>
        /// Holds the commitment rows. It is replaced as a whole object, and a notification fires
        /// only when the reference changes.
        /// </summary>
        [DataMember]
        public TempTable ImpegniClienti
        {
            get { return mImpegniClienti; }
            set
            {
                // Edits made inside the current table never pass through this setter, so they
                // raise no ImpegniClienti notification; only assigning a different table does.
                if (mImpegniClienti != value)
                {
                    RaiseNotifyPropertyChanging("ImpegniClienti");
                    mImpegniClienti = value;
                    RaiseNotifyPropertyChanged("ImpegniClienti");
                }
            }
        }

        #endregion
    }
}
