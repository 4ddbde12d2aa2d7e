/*
 * Drives the form that prints the warehouse journal on the registers (RegistriBollati) for a
 * chosen year and period. From the loaded register state it decides whether a final (Definitiva)
 * run is allowed, which fields are editable and whether substitute conservation can be switched
 * on. OnInit and OnDataLoaded set the starting locks, and OnDataChanged recomputes them when
 * Periodo, Anno, TipoElaborazione or IntestaBollato change. OnBeforeAction asks the user to
 * confirm a final run before Export, Preview or PreviewNew. DecidiAbilitazioneStampaDefinitiva and
 * ModificaTipoElaborazione are the shared helpers that keep Elaborazione, IntestaBollato and
 * NumerazionePagina consistent with the entity.
 */
namespace Pellarex.Magazzino
{
	using System.Collections.Generic;
	using Pellarex.EstroAF;
	using Pellarex.Enum;
	using Pellarex.Contabilita;

	public class GiornaleMagazzinoManager : UIManagerBase
	{
		/// <summary>
		/// Created in OnInit. ImpostaRegistriBollati passes its AlbeTor to the register lookup, so
		/// that lookup must not run before OnInit.
		/// </summary>
		protected ReportCommand mServerCommand;

		public GiornaleMagazzinoEntity Entity
		{
			get { return (GiornaleMagazzinoEntity)mEntity; }
		}

		public GiornaleMagazzinoManager() : base()
		{

		}

		public ComboControlDescriptor Periodo { get; protected set; }
		public CodeControlDescriptor Magazzino { get; protected set; }

		public ControlDescriptor IntestaBollato { get; protected set; }
		public ControlDescriptor NumerazionePagina { get; protected set; }

		public RadiolistControlDescriptor Elaborazione { get; protected set; }

		public ControlDescriptor Righe { get; protected set; }

        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }

        public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ReportCommand>();

			// Header and page numbering start locked. Only a final run unlocks the header, and
			// only an enabled header unlocks numbering.
			IntestaBollato.IsReadOnly = true;
			NumerazionePagina.IsReadOnly = true;
			this.Magazzino.ViewName = "Magazzini";
            // The conservation checkbox is editable only when the module license is enabled.
            // DecidiAbilitazioneStampaDefinitiva applies this rule again on every recomputation
            // and may lock it further.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
        }

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Period value 0 is hidden from the combo. OnDataChanged also ignores a Periodo of 0,
			// so no register lookup runs for it.
			Periodo.HiddenValues.Add(0);

			// The initial locks follow the final-print flag of the registers loaded with the
			// entity.
			DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
		}

		protected override MessageList OnBeforeAction(string action)
		{
			switch (action)
			{
				case "Export":
				case "Preview":
					return CheckDati();
                case "PreviewNew":
                        ConservazioneSostitutiva.IsReadOnly = true; //impedisce di modificare il check prima di uscire dalla maschera.
					return CheckDati();
			}
			return base.OnBeforeAction(action);
		}

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviewNew":
                    // PreviewNew and Conservation exclude each other:
                    // AbilitaConservazioneSostitutiva allows exactly one of them.
                    return !Entity.AbilitaConservazioneSostitutiva;
                case "Conservation":
                    return Entity.AbilitaConservazioneSostitutiva;
            }
            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case "Periodo":
					if (Entity.Periodo == 0)
					{
						return;
					}
					// Reloads the registers first, then reads AbilitaStampaDefinitiva from them.
					// In the reverse order the locks would follow the previous period's registers.
					ImpostaRegistriBollati();
					DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
					break;
				case "Anno":
					// The cast assumes OldValue is boxed as a short. An unchanged year causes no
					// reload.
					if (Entity.Anno == (short)e.OldValue)
					{
						return;
					}
					ImpostaRegistriBollati();
					DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
					break;
				case "TipoElaborazione":
					ModificaTipoElaborazione(Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva);
					break;
				case "IntestaBollato":
					if (Entity.IntestaBollato)
					{
						NumerazionePagina.IsReadOnly = false;
						// Enabling the header unlocks page numbering. Any period-validity messages
						// are only shown as a warning, and the change is kept.
						MessageList lMessageList = Entity.ControllaValiditaPeriodo();
						if (!lMessageList.IsEmpty)
						{
							ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), lMessageList);
						}
					}
					else
					{
						NumerazionePagina.IsReadOnly = true;
						// Disabling the header locks numbering again and resets the starting page
						// to 0.
						Entity.NumeroPaginaIniziale = 0;
					}
					break;
				default:
					base.OnDataChanged(e);
					break;
			}
		}

        //Logica per chiamare AlbeTorContabilita
        private void ImpostaRegistriBollati()
        {
            // Fetches the registers for Entity.Anno and Entity.Periodo through the server
            // command's AlbeTor and hands them to the entity.
            RegistriBollati lRegistri = AlbeTorContabilita.GetRegistriBollatiGiornaleMagazzino(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, true);
            Entity.SetRegistriBollati(lRegistri);
        }

        private MessageList CheckDati()
        {
            // Only a final run is checked. Each unmet condition (previous period not printed in
            // final mode, header not enabled) asks Yes/No, and each No adds an abort message, so
            // answering No twice yields two messages. The list is what OnBeforeAction returns for
            // the action.
            MessageList lMessageList = new MessageList();
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                if (!Entity.RegistriBollatiEDI.GiornaleMagazzinoStampatoPrecedente)
                {
                    UserMessageResult lResponse = ClientCommand.ShowUserMessage(new TextItem("Il Giornale di Magazzino del periodo precedente non è stato ancora stampato in definitivo. Effettuare comunque la stampa?"), UserMessageButton.YesNo);
                    if (lResponse == UserMessageResult.No)
                    {
                        lMessageList.Add(new MessageItem("Operazione interrotta dall'utente"));
                    }
                }
                if (!Entity.IntestaBollato)
                {
                    UserMessageResult lResponse = ClientCommand.ShowUserMessage(new TextItem("Non è stata abilitata l'intestazione del bollato. Effettuare comunque la stampa?"), UserMessageButton.YesNo);
                    if (lResponse == UserMessageResult.No)
                    {
                        lMessageList.Add(new MessageItem("Operazione interrotta dall'utente"));
                    }
                }
                // The final-run reminder appears only when the user confirmed every prompt or no
                // prompt was needed.
                if (lMessageList.IsEmpty)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Si sta lanciando la stampa in modalità definitiva. Il periodo verrà reso definitivo. Si ricorda di procedere alla stampa su carta premendo il pulsante Stampa dall'anteprima dei dati"));
                }
            }
            return lMessageList;
        }

        /// <summary>
        /// For a non-final run the header is forced off and both header and numbering are locked.
        /// For a final run only the header is unlocked, and numbering keeps whatever state the
        /// IntestaBollato handler gave it.
        /// </summary>
        private void ModificaTipoElaborazione(bool definitiva)
        {
            if (definitiva)
            {
                IntestaBollato.IsReadOnly = false;
            }
            else
            {
                IntestaBollato.IsReadOnly = true;
                Entity.IntestaBollato = false;
                NumerazionePagina.IsReadOnly = true;
            }
        }

        protected void DecidiAbilitazioneStampaDefinitiva(bool periodoDefinitivo)
        {
            // Starts from no locked radio values, so option 1 ends up locked only through the
            // branch below.
            Elaborazione.ReadonlyValues.Clear();

            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
            if (!periodoDefinitivo)
            {
                // A period without final printing forces Simulazione, locks option 1 and switches
                // conservation off.
                Entity.TipoElaborazione = TipoElaborazioneBollati.Simulazione;
                Elaborazione.ReadonlyValues.Add(1);

                Entity.AbilitaConservazioneSostitutiva = false;
                ConservazioneSostitutiva.IsReadOnly = true;
            }
            else //ripristina
            {
                Elaborazione.ReadonlyValues.Remove(1);
            }

            // With a final-capable period the field locks follow the current TipoElaborazione,
            // otherwise the non-final locks apply. Example: AbilitaStampaDefinitiva false leaves
            // Simulazione selected, IntestaBollato false, header and numbering read-only, and
            // conservation off and locked.
            if (periodoDefinitivo)
            {
                ModificaTipoElaborazione(Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva);
            }
            else
            {
                ModificaTipoElaborazione(false);
            }
        }
    }
}
