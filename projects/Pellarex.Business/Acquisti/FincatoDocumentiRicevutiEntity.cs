using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita ai Documenti di Acquisto Ricevuti dal Fornitore.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class FincatoDocumentiRicevutiEntity : FincatoDocumentoAcquistoEntity
    {
        /// <summary>
        /// Campo di appoggio per la proprietà StatoRegistrazione.
        /// </summary>
        private Int32 mStatoRegistrazione;

        /// <summary>
        /// Campo di appoggio per la proprietà StatoMagazzino.
        /// </summary>
        private Int32 mStatoMagazzino;

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoDocumentiRicevutiEntity()
        {
            // Both states start as confirmed, and both take their value from the
            // StatoDocumentoMagazzino enum cast to Int32.
            StatoRegistrazione = (Int32)StatoDocumentoMagazzino.Confermato;
            StatoMagazzino = (Int32)StatoDocumentoMagazzino.Confermato;
            // Nessuno is what this abstract base sets. Subclass constructors run afterwards and
            // set the real type; a subclass that sets none keeps Nessuno.
            this.TipoDocumento = TipologiaDocumento.Nessuno;
        }

        /// <summary>
        /// Stato dell'aggiornamento civilistico
        /// </summary>
        ///         
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = KnownNames.StatoRegistrazione)]
        public Int32 StatoRegistrazione
        {
            // StatoRegistrazione and StatoMagazzino are published as location parameters under
            // KnownNames constants, while StatoDocumento from the base is not.
            get
            {
                return this.mStatoRegistrazione;
            }
            set
            {
                if (!(this.mStatoRegistrazione == value))
                {
                    this.RaiseNotifyPropertyChanging("StatoRegistrazione");
                    this.mStatoRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("StatoRegistrazione");
                }
            }
        }

        /// <summary>
        /// Stato dell'aggiornamento di magazzino
        /// </summary>
        ///         
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = KnownNames.StatoMagazzino)]
        public Int32 StatoMagazzino
        {
            get
            {
                return this.mStatoMagazzino;
            }
            set
            {
                if (!(this.mStatoMagazzino == value))
                {
                    this.RaiseNotifyPropertyChanging("StatoMagazzino");
                    this.mStatoMagazzino = value;
                    this.RaiseNotifyPropertyChanged("StatoMagazzino");
                }
            }
        }
    }
}
