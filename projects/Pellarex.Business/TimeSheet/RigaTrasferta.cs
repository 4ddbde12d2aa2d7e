/*
 * Holds one row of a travel record: a worker code, the key of the record it belongs to, a row id,
 * a row number and a required description. Every setter compares the new value with the stored one
 * first. Only when they differ does it raise the changing notification, store the value and raise
 * the changed notification, so assigning an equal value raises no events. TrasferteEntity keeps
 * these rows in RigheTrasferta. Its validation reads Operaio to require at least one filled row
 * and to warn about repeated workers.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.TimeSheet
{
    // <summary>
    /// Dati relativi ad un operaio del personale viaggiante che figura in una trasferta.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaTrasferta : AbstractUpdatableEntity
    {
        #region + VARIABILI PRIVATE +

        /// <summary>
        /// Same name and column as TrasferteEntity.IdTrasferta, the record this row is listed
        /// under.
        /// </summary>
        private int mIdTrasferta;
        private int mIdRiga;
        private int mNrRiga;
        /// <summary>
        /// A null or empty value makes the row count as not filled in TrasferteEntity.OnIsValid,
        /// and equal values across rows trigger its duplicate warning.
        /// </summary>
        private string mOperaio;
        private string mDescrizione;

        #endregion

        #region + VARIABILI PUBBLICHE +

        [DataMember(), Column("IdTrasferta")]
        public int IdTrasferta
        {
            get
            {
                return mIdTrasferta;
            }
            set
            {
                if (mIdTrasferta != value)
                {
                    RaiseNotifyPropertyChanging("IdTrasferta");
                    mIdTrasferta = value;
                    RaiseNotifyPropertyChanged("IdTrasferta");
                }
            }
        }

        [DataMember(), Column("IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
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

        [DataMember(), Column("NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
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
        /// The property is named Operaio but maps to the CodOperaio column, and its notifications
        /// use the property name.
        /// </summary>
        [DataMember(), Column("CodOperaio")]
        public string Operaio
        {
            get
            {
                return mOperaio;
            }
            set
            {
                // String != compares by value, so null and the empty string count as different and
                // switching between them raises both notifications.
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging("Operaio");
                    mOperaio = value;
                    RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        /// <summary>
        /// Descrizione is the only member of the row marked Required.
        /// </summary>
        [DataMember(), Column("Descrizione"), Required()]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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

        #endregion

    }
}
