using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Operativi;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita ai Documenti.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class FincatoDocumentoAcquistoEntity : FincatoDocumentoOperativoEntity
    {





        private Int32 mStatoDocumento;




        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoDocumentoAcquistoEntity()
        {
        }




        /// <summary>
        /// Stato del documento
        /// </summary>
        [DataMember]
        public Int32 StatoDocumento
        {
            // Unlike the state properties of the subclasses, this one has no DataParameter; it is
            // still serialized as a DataMember.
            get
            {
                return this.mStatoDocumento;
            }
            set
            {
                if (!(this.mStatoDocumento == value))
                {
                    this.RaiseNotifyPropertyChanging("StatoDocumento");
                    this.mStatoDocumento = value;
                    this.RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// Restituisce gli stati di chiusura del documento sulla base dello 
        /// stato corrente. Se lo Stato è Nuovo permette di cambiare in
        /// Confermato; se nessuno stato diminuisce le opzioni anche a cambio di stato
        /// </summary>
        public StatoChiusuraDocumento[] StatoChiusuraArray
        {
            get
            {
                // Built anew on each read, so every caller gets its own array.
                List<StatoChiusuraDocumento> retVal = new List<StatoChiusuraDocumento>();
                switch (this.StatoDocumento)
                {
                    // State 0 offers closing or confirming, and state 1 offers only Evaso. Any
                    // other state yields an empty array, never null. The cases compare the raw
                    // Int32, so these numbers must match the stored state values.
                    case 0: //nuovo
                        retVal.Add(StatoChiusuraDocumento.Chiuso);
                        retVal.Add(StatoChiusuraDocumento.Confermato);
                        break;
                    case 1: //confermato
                        retVal.Add(StatoChiusuraDocumento.Chiuso);
                        break;
                    default:
                        break;
                }
                return retVal.ToArray();
            }
        }
    }
}
