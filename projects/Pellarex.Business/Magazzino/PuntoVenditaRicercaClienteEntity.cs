/*
 * Holds a selected id and name plus a list of RigaClientePV rows, all behind the
 * compare-then-notify setter. The constructor assigns an empty list so rows can be added as soon
 * as the object is built.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PuntoVenditaRicercaClienteEntity : AbstractCodeWindowEntity
    {
        /// <summary>
        /// IdAnagraficaSelezionata and RagioneSocialeSelezionata are set separately; nothing here
        /// checks that they match each other or a row in RigheClienti.
        /// </summary>
        private int mIdAnagraficaSelezionata;
        [DataMember]
        public int IdAnagraficaSelezionata
        {
            get
            {
                return mIdAnagraficaSelezionata;
            }
            set
            {
                if (mIdAnagraficaSelezionata != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagraficaSelezionata");
                    mIdAnagraficaSelezionata = value;
                    this.RaiseNotifyPropertyChanged("IdAnagraficaSelezionata");
                }
            }
        }

        private string mRagioneSocialeSelezionata;
        [DataMember]
        public string RagioneSocialeSelezionata
        {
            get
            {
                return mRagioneSocialeSelezionata;
            }
            set
            {
                if (mRagioneSocialeSelezionata != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeSelezionata");
                    mRagioneSocialeSelezionata = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeSelezionata");
                }
            }
        }

        /// <summary>
        /// The inequality is a reference check. Adding or removing rows in the existing list calls
        /// no notification; only assigning a different list instance does.
        /// </summary>
        private List<RigaClientePV> mRigheClienti;
        [DataMember]
        public List<RigaClientePV> RigheClienti
        {
            get
            {
                return mRigheClienti;
            }
            set
            {
                if (mRigheClienti != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheClienti");
                    mRigheClienti = value;
                    this.RaiseNotifyPropertyChanged("RigheClienti");
                }
            }
        }


        #region Inizializzazione
        /// <summary>
        /// Assigning through the property rather than the field means construction itself calls
        /// both notifications once, since the field starts null. DataContractSerializer skips
        /// constructors when deserializing, so a deserialized instance holds whatever list the
        /// payload carried, which can be null.
        /// </summary>
        public PuntoVenditaRicercaClienteEntity()
        {
            RigheClienti = new List<RigaClientePV>();
        }
        #endregion
    }
}
