/*
 * Temp-table row holding one Descrizione column value, carried through the data contract, whose
 * setter notifies listeners around each change.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    [Serializable()]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailEsitoPositivo : AbstractTempTableItem       
    {
        #region PRIVATE MEMBERS

        private string mDescrizione;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Get or set the property Descrizione.
        /// This property is NOT NULLABLE.
        /// Type of this field is Descrizione.
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Assigning an equal value raises nothing; a real change raises Changing before
                // the field is written and Changed after it, so handlers see the old value first.
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
    }
}
