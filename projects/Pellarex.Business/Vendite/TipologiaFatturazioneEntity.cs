/*
 * Describes an invoicing typology as a card entity with three serialized, column-mapped values:
 * the CodTipologia code, a description marked Required, and the TipologiaDocumento used for
 * invoicing. Each setter raises the changing and changed notifications only when the new value
 * differs from the stored one. Its OnIsValid override has an empty body and does not call the base
 * implementation, so it adds no messages of its own.
 */
using System.Runtime.Serialization;
using System.Data.SqlTypes;
using Pellarex.Enum;
using Pellarex.EstroAF;



namespace Pellarex.Vendite
{
	/// <summary>
    /// Entity Class per L'entity [TipologiaFatturazione]
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaFatturazioneEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields start null and at the enum's value 0 until a setter assigns them.
        /// </summary>
        private string mTipologia;
		private string mDescrizione;
		private TipologiaDocumento mTipologiaDocumentoFatturazione;

        #region Proprieta

        #region Tipologia

		[DataMember]
		[Column(Name = "CodTipologia")]
        public string Tipologia
        {
			get
			{
				return mTipologia; 
			}
			set
			{
				if (this.mTipologia != value)
				{
					this.RaiseNotifyPropertyChanging("Tipologia");
					mTipologia = value;
					this.RaiseNotifyPropertyChanged("Tipologia");
				};
			}

        }
        #endregion

        #region Descrizione

		/// <summary>
		/// The Required attribute, titled Descrizione, is the only constraint declared here; the
		/// setter itself accepts null and the empty string.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
               }
            }

        }
        #endregion

        #region TipologiaDocumentoFatturazione

        /// <summary>
        /// DataMember has no Name, so the property name is the wire name and renaming the property
        /// changes the serialized format.
        /// </summary>
        [DataMember]
        [Column(Name = "TipologiaDocumentoFatturazione")]
        public TipologiaDocumento TipologiaDocumentoFatturazione
        {
            get
            {
                return mTipologiaDocumentoFatturazione;
            }
            set
            {
                if (this.mTipologiaDocumentoFatturazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaDocumentoFatturazione");
                    mTipologiaDocumentoFatturazione = value;
                    this.RaiseNotifyPropertyChanged("TipologiaDocumentoFatturazione");
                }
            }

        }
        #endregion
        #endregion

        /// <summary>
		/// Verifica della correttezza delle impostazioni nella proprietà
		/// </summary>
		/// <param name="messageList"></param>
		protected override void OnIsValid(MessageList messageList)
		{

		}


		
    }
}
