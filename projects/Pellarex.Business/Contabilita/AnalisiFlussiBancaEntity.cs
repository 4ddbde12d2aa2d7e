/*
 * Carries the parameters for a bank flow analysis: a required start date, a cut-off date for
 * excluding documents from the cash flow, a file path and a warning flag, all serialized as data
 * members. OnIsValid reports an error when the start date is unset. SetParametriAziendaContabili
 * copies the cut-off date from the company accounting parameters, overwriting any value set
 * earlier. The three field-backed properties raise change notifications around each real change,
 * while WarningBanchePrincipali is an auto-property and raises none.
 */
#region Using directives
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

#endregion

namespace Pellarex.Contabilita
{
    #region Class AnalisiFlussiBancaEntity
    /// <summary>
    /// Classe di tipo AbstractActionViewEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiFlussiBancaEntity : AbstractActionViewEntity
    {
        #region Constructors

        /// <summary>
        /// Inizializza una nuova istanza della classe AnalisiFlussiBancaEntity.
        /// </summary>
        public AnalisiFlussiBancaEntity()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Override per la gestione delle regole di validazione dell'entità.
        /// </summary>
        /// <param name="messageList">Lista dei messaggi di errore.</param>
        protected override void OnIsValid(MessageList messageList)
        {
			#region + Controlli +

			// Only the start date is checked; when DBHelper.IsNullDate reports it unset, one error
			// tagged with the DaDataElaborazione key is added.
			if (DBHelper.IsNullDate(DaDataElaborazione))
				 messageList.Add(new MessageItem("Impostare la data di inizio elaborazione", -1, MessageType.Error, "DaDataElaborazione"));


			#endregion
        }

        /// <summary>
        /// Copies one value from the company parameters; aziendaContabili is dereferenced without a
        /// check, so passing null throws a NullReferenceException.
        /// </summary>
        public void SetParametriAziendaContabili(ParametriAziendaContabili aziendaContabili)
        {
            // The assignment goes through the property setter, so notifications are raised only
            // when the copied date differs from the current one.
            EscludiDaCashFlowDocPrimaDi = aziendaContabili.EscludiDaCashFlowDocPrimaDi;
        }

        #endregion

        #region Properties

        

        /// <summary>
        /// Ottiene o imposta la data di inizio per l'elaborazione delle scadenze.
        /// </summary>
        [DataMember]
		[Required]
		public DateTime DaDataElaborazione
        {
			get { return mDaDataElaborazione; }
            set
            {
				// Setter pattern shared by the field-backed properties: an equal value returns
				// silently, otherwise the changing notification is raised before the field changes
				// and the changed notification after it.
				if (mDaDataElaborazione != value)
                {
                    RaiseNotifyPropertyChanging("DaDataElaborazione");
					mDaDataElaborazione = value;
                    RaiseNotifyPropertyChanged("DaDataElaborazione");
				}
            }
        }
        [DataMember]
        public DateTime EscludiDaCashFlowDocPrimaDi
        {
            get { return mEscludiDaCashFlowDocPrimaDi; }
            set 
            {
                if (mEscludiDaCashFlowDocPrimaDi != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaCashFlowDocPrimaDi");
                    mEscludiDaCashFlowDocPrimaDi = value;
                    RaiseNotifyPropertyChanged("EscludiDaCashFlowDocPrimaDi");
                }
            }
        }
        /// <summary>
        /// PercorsoFile is compared with the string != operator, which compares by value, so
        /// reassigning an equal path raises no notifications.
        /// </summary>
        [DataMember]
        public string PercorsoFile
        {
            get { return mPercorsoFile; }
            set 
            {
                if (mPercorsoFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoFile");
                    mPercorsoFile = value;
                    RaiseNotifyPropertyChanged("PercorsoFile");
                }
            }
        }
        /// <summary>
        /// Auto-property: unlike the others it raises no change notification when assigned.
        /// </summary>
        [DataMember]
        public bool WarningBanchePrincipali { get; set; }
        #endregion

        #region Private fields

        /// <summary>
        /// Backing fields; the DateTime fields hold DateTime.MinValue and mPercorsoFile holds null
        /// until assigned.
        /// </summary>
        private DateTime mDaDataElaborazione;
        private DateTime mEscludiDaCashFlowDocPrimaDi;
        private string mPercorsoFile;
        #endregion
    }

    #endregion
}
