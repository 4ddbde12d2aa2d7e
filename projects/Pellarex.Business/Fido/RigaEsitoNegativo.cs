/*
 * One row of a temporary table that records a problem for an anagrafica id, with a numeric error
 * id, its text and a MessageType. Properties map to columns of the same name and raise the
 * changing and changed notifications only on a real change. TestaEsitoNegativo carries the same
 * IdAnagrafica column, so it is the field both row kinds share.
 */
using Pellarex.Entity;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Fido
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativo : AbstractTempTableItem
    {
        /// <summary>
        /// The id is stored on every row, so several rows can carry the same IdAnagrafica, each
        /// with its own error.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private int mIdErrore;
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get
            {
                return this.mIdErrore;
            }
            set
            {
                if (this.mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    this.mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        /// <summary>
        /// Null and empty are distinct values here: going from null to an empty string counts as a
        /// change and raises both notifications.
        /// </summary>
        private string mErrore;
        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            get
            {
                return this.mErrore;
            }
            set
            {
                if (this.mErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("Errore");
                    this.mErrore = value;
                    this.RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        /// <summary>
        /// Compared by enum value, so setting the same MessageType again raises nothing.
        /// </summary>
        private MessageType mTipoErrore;
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get
            {
                return this.mTipoErrore;
            }
            set
            {
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }


    }
}
