/*
 * Holds the state of a modal entity for a single document: its id, type, number and date, plus a
 * list of RigaLista rows and the row currently selected. All of it is exchanged through
 * data-contract serialization. Every property except RestituisciNome is backed by a private field.
 * When such a property is assigned a different value, it calls RaiseNotifyPropertyChanging before
 * the write and RaiseNotifyPropertyChanged after it. Assigning an equal value skips both calls.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Operativi
{
	/// <summary>
	/// The explicit contract namespace is part of the serialized type identity, so both ends of an
	/// exchange must declare the same namespace for this type to be matched.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AllegatoPDFEntity : AbstractModalEntity
    {
		#region Dichiarazioni variabili

        private Int32 mIdDocumento;
        private TipologiaDocumento mTipoDocumento;
        private String mNumeroDocumento;
        private DateTime mDataDocumento;
        /// <summary>
        /// Starts null, because neither the constructor nor an initializer creates the list; assign
        /// one before adding rows.
        /// </summary>
        private ObservableList<RigaLista> mListaPeldero;
        private RigaLista mRigaSelezionata;
        #endregion

		#region Proprietà

        [DataMember]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        [DataMember]
        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        [DataMember]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        [DataMember]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        [DataMember]
        public ObservableList<RigaLista> ListaPeldero
        {
            get { return this.mListaPeldero; }
            set
            {
                // The != check skips both notifications when the same list is assigned again.
                // Adding or removing rows inside the list never passes through this setter.
                if (this.mListaPeldero != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaPeldero");
                    this.mListaPeldero = value;
                    this.RaiseNotifyPropertyChanged("ListaPeldero");
                }
            }
        }
        [DataMember]
        public RigaLista RigaSelezionata
        {
            get { return this.mRigaSelezionata; }
            set
            {
                if (this.mRigaSelezionata != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaSelezionata");
                    this.mRigaSelezionata = value;
                    this.RaiseNotifyPropertyChanged("RigaSelezionata");
                }
            }
        }
        /// <summary>
        /// An auto-property, so unlike the other members, assigning it raises no change
        /// notification.
        /// </summary>
        [DataMember]
        public bool RestituisciNome { get; set; }
		#endregion

		#region Costruttori

		/// <summary>
		/// Leaves every field at its default: 0 for the id, null for the strings, list and selected
		/// row, DateTime.MinValue for the date and the value 0 for the enum.
		/// </summary>
		public AllegatoPDFEntity()
        {
        }
		#endregion

		#region Metodi

		// Metodi per la convalida

		/// <summary>
		/// Base method for validation.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
		#endregion
	}
}
