/*
 * Drives a recalculation form where check boxes choose which data to recompute, and each choice
 * unlocks its own parameter fields. OnInit points the lookup fields at the Esercizi and
 * CategorieCespiti views. OnDataLoaded sets the read-only states from the loaded flags, and
 * OnDataChanged keeps those states in step as flags are toggled, filling in or zeroing the
 * matching parameters. Execute passes through CheckDati, which asks for confirmation when the
 * selected Esercizio is closed, and then runs on the server.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
	public class RicalcoloDatiManager: UIManagerBase
	{
		protected ActionViewCommand mServerCommand;
		
		public RicalcoloDatiManager() : base()
		{
		}
		

		public CodeControlDescriptor EsercizioRicalcoloSaldi  { get; protected set; }

		public CodeControlDescriptor EsercizioRicalcoloQuoteCespiti  { get; protected set; }

		public CodeControlDescriptor CategoriaCespiti  { get; protected set; }

		public ControlDescriptor AnnoRicalcoloPlafond  { get; protected set; }

		public CodeControlDescriptor EsercizioRicalcoloDatiLibroInventari { get; protected set; }

		public RicalcoloDatiEntity Entity { get { return mEntity as RicalcoloDatiEntity; } }

		public override void OnInit()
    {
			base.OnInit();

			this.mServerCommand = this.CreateCommand<ActionViewCommand>();

			this.EsercizioRicalcoloSaldi.ViewName = "Esercizi";
			this.EsercizioRicalcoloQuoteCespiti.ViewName = "Esercizi";
			this.EsercizioRicalcoloDatiLibroInventari.ViewName = "Esercizi";
			this.CategoriaCespiti.ViewName = "CategorieCespiti";
    }

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// The balance Esercizio stays editable when either of the two balance flags is set.
			this.EsercizioRicalcoloSaldi.IsReadOnly = !this.Entity.RicalcoloSaldi && !this.Entity.RicalcoloSaldiDivisa;
			this.AnnoRicalcoloPlafond.IsReadOnly = !this.Entity.RicalcoloPlafond;
			this.EsercizioRicalcoloQuoteCespiti.IsReadOnly = !this.Entity.RicalcoloQuoteCespiti;
			this.CategoriaCespiti.IsReadOnly = !this.Entity.RicalcoloQuoteCespiti;
			this.EsercizioRicalcoloDatiLibroInventari.IsReadOnly = !this.Entity.RicalcoloDatiLibroInventari;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case "RicalcoloSaldi":
				case "RicalcoloSaldiDivisa":
				{
					if (this.Entity.RicalcoloSaldi || this.Entity.RicalcoloSaldiDivisa)
					{
						this.EsercizioRicalcoloSaldi.IsReadOnly = false;

						// Zero means that no Esercizio has been chosen, so it defaults to
						// EsercizioDataApplicazione; a value already entered is kept.
						if (this.Entity.EsercizioRicalcoloSaldi == 0)
						{
							this.Entity.EsercizioRicalcoloSaldi = this.Entity.EsercizioDataApplicazione;
						}

						// EsercizioChiuso is recomputed on every enable, so CheckDati checks the
						// Esercizio actually selected.
						this.Entity.EsercizioChiuso = this.EsercizioChiuso(this.Entity.EsercizioRicalcoloSaldi);
					}
					else
					{
						this.EsercizioRicalcoloSaldi.IsReadOnly = true;

						// Disabling resets the Esercizio to 0 and clears the closed flag.
						this.Entity.EsercizioRicalcoloSaldi = 0;
						this.Entity.EsercizioChiuso = false;
					}
				
					break;
				}
				case "RicalcoloPlafond":
				{
					if (this.Entity.RicalcoloPlafond)
					{
						this.AnnoRicalcoloPlafond.IsReadOnly = false;

						// Unlike the balance Esercizio, any previous year is overwritten with the
						// year of the application date each time the flag is enabled.
						this.Entity.AnnoRicalcoloPlafond = (short)UserContext.Current.DataApplicazione.Year;
					}
					else
					{
						this.AnnoRicalcoloPlafond.IsReadOnly = true;

						this.Entity.AnnoRicalcoloPlafond = 0;
					}
				
					break;
				}
				case "RicalcoloQuoteCespiti":
				{
					if (this.Entity.RicalcoloQuoteCespiti)
					{
						this.EsercizioRicalcoloQuoteCespiti.IsReadOnly = false;
						this.CategoriaCespiti.IsReadOnly = false;

						// This is always overwritten with EsercizioDataApplicazione on enable, and
						// set back to 0 on disable.
						this.Entity.EsercizioRicalcoloQuoteCespiti = this.Entity.EsercizioDataApplicazione;
					}
					else
					{
						this.EsercizioRicalcoloQuoteCespiti.IsReadOnly = true;
						this.CategoriaCespiti.IsReadOnly = true;

						this.Entity.EsercizioRicalcoloQuoteCespiti = 0;
					}
				
					break;
				}
				case "EsercizioRicalcoloSaldi":
				{
					// A zero Esercizio is skipped and leaves EsercizioChiuso unchanged, because
					// there is nothing to look up.
					if (this.Entity.EsercizioRicalcoloSaldi != 0)
					{
						this.Entity.EsercizioChiuso = this.EsercizioChiuso(this.Entity.EsercizioRicalcoloSaldi);
					}

					break;
				}
				case "RicalcoloDatiLibroInventari" :
				{
					this.EsercizioRicalcoloDatiLibroInventari.IsReadOnly = !this.Entity.RicalcoloDatiLibroInventari;
					// Enabling sets the Esercizio to EsercizioPrecedente, and disabling resets it
					// to 0.
					if (this.Entity.RicalcoloDatiLibroInventari)
						this.Entity.EsercizioRicalcoloLibroInventari = this.Entity.EsercizioPrecedente;
					else
						this.Entity.EsercizioRicalcoloLibroInventari = 0;
					break;
				}
			}
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Execute":
				{
					// The whole entity, with its flags and parameters, is sent to the server only
					// after OnBeforeAction has returned for Execute.
					this.mServerCommand.ExecuteAction("Execute", this.Entity);

					break;
				}
			}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			switch (action)
			{
				case "Execute":
				{
					// For Execute the base validation is not called; only CheckDati's messages are
					// returned.
					return this.CheckDati();
				}
				default:
				{
					return base.OnBeforeAction(action);
				}
			}
		}

		private MessageList CheckDati()
		{
			MessageList lErrori = new MessageList();

			// The prompt appears only when a balance recalculation is requested and the chosen
			// Esercizio is closed.
			if (this.Entity.RicalcoloSaldi || this.Entity.RicalcoloSaldiDivisa)
			{
				if (this.Entity.EsercizioChiuso)
				{
					// Answering No adds an error to the returned list, and answering Yes leaves
					// the list empty.
					if (this.ClientCommand.ShowUserMessage(new TextItem("L'esercizio per cui si vuole effettuare il ricalcolo risulta chiuso. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
					{
						lErrori.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
					}
				}
			}

			return lErrori;
		}

		private bool EsercizioChiuso(short esercizioRicalcolo)
		{
			// The closed flag comes from the Esercizio record fetched by
			// AlbeTorCommon.GetEsercizio through the server command's AlbeTor.
			return AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, esercizioRicalcolo).EsercizioChiuso;
		}
	}
}
