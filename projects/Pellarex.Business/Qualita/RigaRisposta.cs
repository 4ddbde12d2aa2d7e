/*
 * Represents one answer row of a response as a sealed, updatable data-contract entity holding a
 * response code, row id and number, description, score, traffic-light type, a flag for blocking
 * report closure and a unit of measure. Each setter uses the same guard: if the new value equals
 * the field nothing happens. Otherwise it calls RaiseNotifyPropertyChanging, stores the value and
 * calls RaiseNotifyPropertyChanged with the property name. RispostaEntity keeps these rows in
 * RigheRisposta, and its validation only checks that at least one row exists.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Entità che gestisce la riga della risposta
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaRisposta : AbstractUpdatableEntity
    {
        #region private member
        /// <summary>
        /// Backing fields, read and written only by the matching property accessors so that every
        /// change passes through the guard.
        /// </summary>
        private string mCodRisposta;
        private int mIdRiga;
        private int mNrRiga;
        private string mDescrizione;
        /// <summary>
        /// Stored as given: nothing in this class limits it to the PunteggioMassimo of a
        /// RispostaEntity.
        /// </summary>
        private int mPunteggio;
        private TipoSemaforo mTipoSemaforo;
        private bool mBloccaChiusura;
        private string mCodUnMis;
        #endregion
        #region public information
        #region properties
        /// <summary>
        /// Identificativo della testata (Risposta)
        /// </summary>
        [DataMember]
        [Column(Name = "CodRisposta")]
        public string CodRisposta
        {
            get
            {
                return this.mCodRisposta;
            }
            set
            {
                // String inequality compares contents case-sensitively, so "ab" replacing "AB"
                // raises both notifications, while an equal string in a different instance raises
                // none.
                if (this.mCodRisposta != value)
                {
                    base.RaiseNotifyPropertyChanging("CodRisposta");
                    this.mCodRisposta = value;
                    base.RaiseNotifyPropertyChanged("CodRisposta");
                }
            }
        }

        /// <summary>
        /// Identificativo della Riga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (this.mIdRiga != value)
                {
                    base.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    base.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Numero della riga 
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return this.mNrRiga;
            }
            set
            {
                if (this.mNrRiga != value)
                {
                    base.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    base.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Descrizione di riga
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    base.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    base.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Peso della riga
        /// </summary>
        [DataMember]
        [Column(Name = "Punteggio")]
        public int Punteggio
        {
            get
            {
                return this.mPunteggio;
            }
            set
            {
                if (this.mPunteggio != value)
                {
                    base.RaiseNotifyPropertyChanging("Punteggio");
                    this.mPunteggio = value;
                    base.RaiseNotifyPropertyChanged("Punteggio");
                }
            }
        }

        /// <summary>
        /// Semaforo di riga 
        /// </summary>
        [DataMember]
        [Column(Name = "Semaforo")]
        public TipoSemaforo TipoSemaforo
        {
            get
            {
                return this.mTipoSemaforo;
            }
            set
            {
                if (this.mTipoSemaforo != value)
                {
                    // The property is TipoSemaforo but its column is Semaforo; notifications carry
                    // the property name.
                    base.RaiseNotifyPropertyChanging("TipoSemaforo");
                    this.mTipoSemaforo = value;
                    base.RaiseNotifyPropertyChanged("TipoSemaforo");
                }
            }
        }

        /// <summary>
        /// Indica se la riga blocca la chiusura del rapporto
        /// </summary>
        [DataMember]
        [Column(Name = "BloccaChiusura")]
        public bool BloccaChiusura
        {
            get
            {
                return this.mBloccaChiusura;
            }
            set
            {
                if (this.mBloccaChiusura != value)
                {
                    base.RaiseNotifyPropertyChanging("BloccaChiusura");
                    this.mBloccaChiusura = value;
                    base.RaiseNotifyPropertyChanged("BloccaChiusura");
                }
            }
        }
        /// <summary>
        /// Unità di misura di riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get
            {
                return this.mCodUnMis;
            }
            set
            {
                if (this.mCodUnMis != value)
                {
                    // These calls go through this rather than base as in the other setters; the
                    // class is sealed and overrides neither method, so both forms reach the same
                    // inherited methods.
                    this.RaiseNotifyPropertyChanging("CodUnMis");
                    this.mCodUnMis = value;
                    this.RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }
        #endregion
        #endregion
    }
}
