/*
 * Manages the card for PrecompilazioneAttivitaTicketEntity, whose fields cover assignment to an
 * operator or group, ticket state and type, activity code and reply notes. Two flags drive the
 * form: AssegnaAttivitaAMeStesso locks the group and operator lookups, and
 * TestoAttivitaInRispostaTicket locks the reply notes. OnDataLoaded sets these locks from stored
 * values, while OnDataChanged also clears the matching entity fields when a flag turns on. The
 * operator lookup is narrowed by the currently chosen group.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	/// <summary>
	   /// MANAGER PrecompilazioneAttivitaTicket
	  /// </summary>
	public class PrecompilazioneAttivitaTicketManager : UIManagerBase
	{
	    protected CardCommand mServerCommand;  

		/// <summary>
		/// Recupero Entity
		/// </summary>
		public new  PrecompilazioneAttivitaTicketEntity Entity => mEntity as PrecompilazioneAttivitaTicketEntity;

        #region Controls
        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor Operatore { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor Gruppo { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor StatoTicket { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor TipologiaTicket { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor CodiceAttivitaTicket { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public ControlDescriptor NoteRisposta { get; protected set; }
        #endregion

        #region InitControls

        public override void OnInit()
        {
           mServerCommand = CreateCommand<CardCommand>();

           Operatore.ViewName = "OperatoriCalendario";
           // Operatore browses OperatoriCalendario through a filter keyed on GruppoAssegnazione,
           // so choosing the group first limits the operators offered.
           Operatore.BrowserFilter = Operatore_BrowserFilter;

           Gruppo.ViewName = "GruppiCRM";
           StatoTicket.ViewName = "StatiTicket";
           TipologiaTicket.ViewName = "TipologieTicket";
           CodiceAttivitaTicket.ViewName = "CodiciAttivitaTicket";

        }

        #endregion
		
		#region OnDataChanged

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Locks here come from stored values only; no field is cleared on load, so saved
            // assignments stay visible.
            if(Entity.AssegnaAttivitaAMeStesso == true)
            {
                Gruppo.IsReadOnly = true;
                Operatore.IsReadOnly = true;
            }
            else
            {
                Gruppo.IsReadOnly = false;
                Operatore.IsReadOnly = false;
            } 

            if( Entity.TestoAttivitaInRispostaTicket == true)
            {
                NoteRisposta.IsReadOnly = true;
            }
            else
            {
                NoteRisposta.IsReadOnly = false;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

            switch(e.Property)
            {
                case nameof(Entity.AssegnaAttivitaAMeStesso):
                    // Turning self-assignment on locks both lookups and empties
                    // OperatoreAssegnazione and GruppoAssegnazione; turning it off only unlocks
                    // them, so the values must be picked again.
                    if(Entity.AssegnaAttivitaAMeStesso == true)
                    {
                        Gruppo.IsReadOnly = true;
                        Operatore.IsReadOnly = true;
                        Entity.OperatoreAssegnazione = string.Empty;
                        Entity.GruppoAssegnazione = string.Empty;
                    }
                    else
                    {
                        Gruppo.IsReadOnly = false;
                        Operatore.IsReadOnly = false;
                    }
                    break;
                case nameof(Entity.TestoAttivitaInRispostaTicket):
                    // Same pattern for reply text: when the flag is on, NoteRisposta is locked and
                    // set to an empty string; when it is off, the field becomes editable again
                    // with no value restored.
                    if(Entity.TestoAttivitaInRispostaTicket == true)
                    {
                        NoteRisposta.IsReadOnly = true;
                        Entity.NoteRisposta = string.Empty;
                    }
                    else
                    {
                        NoteRisposta.IsReadOnly = false;
                    }
                    break;
            }
		}      
        #endregion

        #region Events

        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            // With no group chosen (null, empty or whitespace), the browser gets no extra
            // condition; otherwise it keeps only rows whose GruppoCrm equals GruppoAssegnazione.
            if (!string.IsNullOrWhiteSpace(Entity.GruppoAssegnazione))
            {
                arg.Filters.Add(new DataParameter("GruppoCrm", "GruppoCrm", "PRDOperai"
                    , DataType.String, Operator.Equal, Entity.GruppoAssegnazione));
            }
        }
        #endregion
    }
}
