/*
 * Holds the filters, a settings flag and four row collections for an entity whose GetEntityStates
 * names five states. Each property setter first compares the new value with the stored one. Only
 * when they differ does it raise the changing notification, store the value, then raise the
 * changed notification, so assigning the same value again raises nothing. The filter properties
 * carry the DataParameter group Filtri, which is also the name of the first state;
 * WarningBloccanti sits in group Impostazioni instead.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CancellazioneSollecitiEntity : AbstractWizardEntity
    {
        #region Override Methods

        #region Validation        
        /// <summary>
        /// Adds no messages to messageList, so any combination of filters passes this level of
        /// validation, including AllaDataSollecito earlier than DallaDataSollecito or every id left
        /// at 0.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion

        /// <summary>
        /// Builds a new list on every call, with five state names in a fixed order. The first,
        /// Filtri, is the same string as the DataParameter group on the filter properties below, so
        /// renaming only one of them breaks that match.
        /// </summary>
        protected override List<string> GetEntityStates() => new List<string>() { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };

        #endregion

        /// <summary>
        /// Until assigned, the backing fields keep their defaults: 0 for the ids and TipoSollecito,
        /// null for the strings and temp tables, DateTime.MinValue for both dates and false for
        /// WarningBloccanti.
        /// </summary>
        private int mIdAnagrafica;
        private int mIdAgente;
        private string mArea;
        private string mCategoriaCliente;
        /// <summary>
        /// The setters do not order the two dates; each one is stored on its own without reference
        /// to the other.
        /// </summary>
        private DateTime mDallaDataSollecito;
        private DateTime mAllaDataSollecito;
        private short mTipoSollecito;
        private int mIdSollecito;
        private bool mWarningBloccanti;
        /// <summary>
        /// Two of the four collections are TempTable1N and two are plain TempTable. Their setters
        /// compare old and new with != as it is defined for those types.
        /// </summary>
        private TempTable1N mRigheSollecitiEffettuati;
        private TempTable mRigheSollecitiDaEliminare;
        private TempTable mRigheSollecitiEliminati;
        private TempTable1N mEsitoNegativo;

        #region Public Properties

        ///<summary>
        /// Id Anagrafica
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
		public int IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}
			set
			{
				// The guard stops a repeated assignment from notifying: setting IdAnagrafica to 42
				// twice raises the pair of events only on the first call.
				if (this.mIdAnagrafica != value)
				{
					// Changing is raised before the field is written and Changed after it, so a
					// handler of the first still reads the old value and a handler of the second
					// reads the new one.
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
          ///<summary>
        /// Id Agente
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdAgente
		{
			get
			{
				return this.mIdAgente;
			}
			set
			{
				if (this.mIdAgente != value)
				{
					this.RaiseNotifyPropertyChanging("IdAgente");
					this.mIdAgente = value;
					this.RaiseNotifyPropertyChanged("IdAgente");
				}
			}
		}
          ///<summary>
        /// Area
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Area
		{
			get
			{
				return this.mArea;
			}
			set
			{
				// Strings compare by content here, so a different string instance with the same
				// characters raises nothing. Null and an empty string count as different values
				// and do raise the events.
				if (this.mArea != value)
				{
					this.RaiseNotifyPropertyChanging("Area");
					this.mArea = value;
					this.RaiseNotifyPropertyChanged("Area");
				}
			}
		}
          ///<summary>
        /// Categoria Cliente
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string CategoriaCliente
		{
			get
			{
				return this.mCategoriaCliente;
			}
			set
			{
				if (this.mCategoriaCliente != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaCliente");
					this.mCategoriaCliente = value;
					this.RaiseNotifyPropertyChanged("CategoriaCliente");
				}
			}
		}
          ///<summary>
        /// Dalla Data Sollecito
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DallaDataSollecito
		{
			get
			{
				return this.mDallaDataSollecito;
			}
			set
			{
				// DateTime equality compares ticks only, so a value that differs from the stored
				// one just in Kind counts as unchanged and is not stored.
				if (this.mDallaDataSollecito != value)
				{
					this.RaiseNotifyPropertyChanging("DallaDataSollecito");
					this.mDallaDataSollecito = value;
					this.RaiseNotifyPropertyChanged("DallaDataSollecito");
				}
			}
		}
          ///<summary>
        /// Alla Data Sollecito
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime AllaDataSollecito
		{
			get
			{
				return this.mAllaDataSollecito;
			}
			set
			{
				if (this.mAllaDataSollecito != value)
				{
					this.RaiseNotifyPropertyChanging("AllaDataSollecito");
					this.mAllaDataSollecito = value;
					this.RaiseNotifyPropertyChanged("AllaDataSollecito");
				}
			}
		}
          ///<summary>
        /// Tipo Sollecito
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public short TipoSollecito
		{
			get
			{
				return this.mTipoSollecito;
			}
			set
			{
				// Being a short, TipoSollecito only holds values from -32768 through 32767.
				if (this.mTipoSollecito != value)
				{
					this.RaiseNotifyPropertyChanging("TipoSollecito");
					this.mTipoSollecito = value;
					this.RaiseNotifyPropertyChanged("TipoSollecito");
				}
			}
		}
          ///<summary>
        /// Id Sollecito
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdSollecito
		{
			get
			{
				return this.mIdSollecito;
			}
			set
			{
				if (this.mIdSollecito != value)
				{
					this.RaiseNotifyPropertyChanging("IdSollecito");
					this.mIdSollecito = value;
					this.RaiseNotifyPropertyChanged("IdSollecito");
				}
			}
		}
          ///<summary>
        /// Warning bloccanti
        ///</summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool WarningBloccanti
		{
			get
			{
				return this.mWarningBloccanti;
			}
			set
			{
				if (this.mWarningBloccanti != value)
				{
					this.RaiseNotifyPropertyChanging("WarningBloccanti");
					this.mWarningBloccanti = value;
					this.RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}
        /// <summary>
        /// The collection properties carry DataMember but no DataParameter, unlike the filters
        /// above.
        /// </summary>
        [DataMember]
		public TempTable1N RigheSollecitiEffettuati
		{
			get
			{
				return this.mRigheSollecitiEffettuati;
			}
			set
			{
				if (this.mRigheSollecitiEffettuati != value)
				{
					this.RaiseNotifyPropertyChanging("RigheSollecitiEffettuati");
					this.mRigheSollecitiEffettuati = value;
					this.RaiseNotifyPropertyChanged("RigheSollecitiEffettuati");
				}
			}
		}
        [DataMember]
		public TempTable RigheSollecitiDaEliminare
		{
			get
			{
				return this.mRigheSollecitiDaEliminare;
			}
			set
			{
				if (this.mRigheSollecitiDaEliminare != value)
				{
					this.RaiseNotifyPropertyChanging("RigheSollecitiDaEliminare");
					this.mRigheSollecitiDaEliminare = value;
					this.RaiseNotifyPropertyChanged("RigheSollecitiDaEliminare");
				}
			}
		}
        [DataMember]
		public TempTable RigheSollecitiEliminati
		{
			get
			{
				return this.mRigheSollecitiEliminati;
			}
			set
			{
				if (this.mRigheSollecitiEliminati != value)
				{
					this.RaiseNotifyPropertyChanging("RigheSollecitiEliminati");
					this.mRigheSollecitiEliminati = value;
					this.RaiseNotifyPropertyChanged("RigheSollecitiEliminati");
				}
			}
		}
        [DataMember]
		public TempTable1N EsitoNegativo
		{
			get
			{
				return this.mEsitoNegativo;
			}
			set
			{
				if (this.mEsitoNegativo != value)
				{
					this.RaiseNotifyPropertyChanging("EsitoNegativo");
					this.mEsitoNegativo = value;
					this.RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
		}
        #endregion
    }
}
