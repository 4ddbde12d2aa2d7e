/*
 * Defines a serializable modal entity that pairs a product code, its description and a row type
 * with a list of RigaAssociazioneNote rows. It also defines that row type, which carries a
 * document row id, a selection marker, a row type and a description. Each field-backed property
 * calls RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged only when the new value differs
 * from the stored one. IdRigaDocumento is an auto-property and raises nothing.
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
	/// Declares RigaAssociazioneNote to the data-contract serializer as a known type for this
	/// contract, next to the list that holds such rows.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(RigaAssociazioneNote))]
	public class AssociazioneNoteEntity : AbstractModalEntity
    {
		#region Dichiarazioni variabili

        private String mProdotto;
        private String mDescrizione;
        private TipoRigaDocumento mTipoRiga;
        /// <summary>
        /// Null until assigned, because the empty constructor creates no list.
        /// </summary>
        private ObservableList<RigaAssociazioneNote> mRigheAssociazioneElementi;
        #endregion

		#region Proprietà

        [DataMember]
        public string Prodotto
        {
            get { return this.mProdotto; }
            set
            {
                if (this.mProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("Prodotto");
                    this.mProdotto = value;
                    this.RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        [DataMember]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        public TipoRigaDocumento TipoRiga
        {
            get { return this.mTipoRiga; }
            set
            {
                if (this.mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    this.mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }
        [DataMember]
        public ObservableList<RigaAssociazioneNote> RigheAssociazioneElementi
        {
            get { return this.mRigheAssociazioneElementi; }
            set
            {
                // Reassigning the list notifies. Adding or removing rows inside it does not pass
                // through this setter.
                if (this.mRigheAssociazioneElementi != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheAssociazioneElementi");
                    this.mRigheAssociazioneElementi = value;
                    this.RaiseNotifyPropertyChanged("RigheAssociazioneElementi");
                }
            }
        }
        #endregion

		#region Costruttori

		public AssociazioneNoteEntity()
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

    /// <summary>
    /// Uses the same contract namespace as AssociazioneNoteEntity, so the entity and its rows
    /// serialize under one XML namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAssociazioneNote : AbstractUpdatableEntity
    {
        #region Dichiarazioni variabili
        /// <summary>
        /// Typed as TempTableColumnIsSelected rather than bool. The setter's != therefore follows
        /// whatever equality that type defines.
        /// </summary>
        private TempTableColumnIsSelected mIsSelected;
        #endregion
        #region Proprietà
        /// <summary>
        /// A plain auto-property that defaults to 0; assigning it raises no notification.
        /// </summary>
        [DataMember]
        public int IdRigaDocumento { get; set; }

        private TipoRigaDocumento mTipoRiga;
        private String mDescrizione;
        #endregion
        #region Proprietà

        [DataMember]
        public TempTableColumnIsSelected IsSelected
        {
            get { return this.mIsSelected; }
            set
            {
                if (this.mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsSelected");
                    this.mIsSelected = value;
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        [DataMember]
        public TipoRigaDocumento TipoRiga
        {
            get { return this.mTipoRiga; }
            set
            {
                if (this.mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    this.mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }
        [DataMember]
        public String Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
        #region Costruttori
        public RigaAssociazioneNote()
        {
        }
        #endregion
    }
}
