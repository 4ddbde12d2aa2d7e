/*
 * Holds an integer error id and a description text as an AbstractTempTableItem that can be
 * serialized through its DataContract. Its setters compare the new value with the stored field,
 * and only when they differ call the changing notification, write the field and then call the
 * changed notification.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Qualita {
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativoImpostaQualificazioneFornitori : AbstractTempTableItem
    {
        #region Properties

        private int mIdErrore;
        /// <summary>
        /// Tipo errore
        /// </summary>
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set
            {
                if (mIdErrore != value)
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }
        
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Because != on strings compares their text, reassigning equal text raises no
                // notifications, whereas moving between null and an empty string does.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

         #endregion Properties
    }   
}
