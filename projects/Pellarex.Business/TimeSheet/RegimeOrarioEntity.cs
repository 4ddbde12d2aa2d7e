/*
 * Holds one hours-regime record as a card entity with three persisted fields: a decimal
 * multiplier, a code and a description. Each setter compares the incoming value with the stored
 * one. Only when they differ does it call RaiseNotifyPropertyChanging, write the field, then call
 * RaiseNotifyPropertyChanged. The validation hook adds no messages.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;



namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Entity che mantiene i codici dei regimi orari
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RegimeOrarioEntity: AbstractCardEntity
    {
        #region Constructors

        /// <summary>
        /// Inizializza una nuova istanza della <see cref="T:RegimeOrarioEntity"/> class.
        /// </summary>
        public RegimeOrarioEntity()
        {
        }
        #endregion

        #region Private Members
        private decimal mMoltiplicatore;
        private string mRegimeOrario;
        private string mDescrizione;
        #endregion

        #region Public Properties
        [DataMember]
        [Column(Name = "Moltiplicatore")]
        public decimal Moltiplicatore
        {
            get
            {
                return mMoltiplicatore;
            }
            set
            {
                // Decimal equality ignores scale, so setting 1.50 over a stored 1.5 counts as no
                // change: no notification fires and the field keeps the old scale.
                if (mMoltiplicatore != value)
                {
                    RaiseNotifyPropertyChanging("Moltiplicatore");
                    mMoltiplicatore = value;
                    RaiseNotifyPropertyChanged("Moltiplicatore");
                }
            }
        }

        /// <summary>
        /// The column is CodRegimeOrario, but both the notification strings and the serialized
        /// member use the property name RegimeOrario.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegimeOrario")]
        public string RegimeOrario
        {
            get
            {
                return mRegimeOrario;
            }
            set
            {
                if (mRegimeOrario != value)
                {
                    RaiseNotifyPropertyChanging("RegimeOrario");
                    mRegimeOrario = value;
                    RaiseNotifyPropertyChanged("RegimeOrario");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion

        #region Protected Methods
		/// <summary>
		/// Empty override: this entity adds nothing to messageList whatever its fields hold, for
		/// example a null code or a zero multiplier.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{

		}
		#endregion

	}
}
