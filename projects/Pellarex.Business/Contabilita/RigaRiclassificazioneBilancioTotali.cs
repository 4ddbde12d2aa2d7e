/*
 * A serializable two-field row for a temporary table, pairing a row number with a description.
 * Both properties map to a column and use the same pattern: they return early on an unchanged
 * value, otherwise they notify before and after writing.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaRiclassificazioneBilancioTotali : AbstractTempTableItem
    {
        #region Private

        private Int16 mIdRiga;
        private String mDescrizione;
        #endregion
        
        #region Public

        /// <summary>
        /// IdRiga is a 16-bit value, so the range is −32768 to 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int16 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga == value)
                    return;
                RaiseNotifyPropertyChanging("IdRiga");
                mIdRiga = value;
                RaiseNotifyPropertyChanged("IdRiga");
            }
        }

        /// <summary>
        /// The setter stores the value as given, with no padding, trimming or null check.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione == value)
                    return;
                RaiseNotifyPropertyChanging("Descrizione");
                mDescrizione = value;
                RaiseNotifyPropertyChanged("Descrizione");
            }
        }

        #endregion
    }
}
