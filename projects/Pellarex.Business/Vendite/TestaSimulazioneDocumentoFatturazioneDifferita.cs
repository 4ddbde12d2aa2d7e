/*
 * Extends the simulation header type with a registration date, serialized as a data member and
 * mapped to column DataRegistrazione. The setter notifies only on change, and DateTime inequality
 * compares ticks while ignoring Kind, so changing only the Kind raises nothing.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Vendite;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaSimulazioneDocumentoFatturazioneDifferita : TestaSimulazioneDocumento
    {
        private DateTime mDataRegistrazione;

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
    }
}
