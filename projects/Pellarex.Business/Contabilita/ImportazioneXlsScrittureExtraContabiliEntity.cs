/*
 * Extends ImportazioneXlsEntity with a notifying NomeTabella property and a list of
 * RigheScrittureExtraContabili rows, both serialized as data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ImportazioneXlsScrittureExtraContabiliEntity : ImportazioneXlsEntity
    {

        private String mNomeTabella;

        [DataMember]

        public String NomeTabella
        {
            get { return mNomeTabella; }
            set
            {
                if (mNomeTabella != value)
                {
                    RaiseNotifyPropertyChanging("NomeTabella");
                    mNomeTabella = value;
                    RaiseNotifyPropertyChanged("NomeTabella");
                }
            }
        }

        /// <summary>
        /// An auto-property with no initializer: it stays null until assigned, and setting it
        /// raises no notification.
        /// </summary>
        [DataMember]
        public List<RigheScrittureExtraContabili > ScrittureExtraContabili { get; set; }

    }
}
