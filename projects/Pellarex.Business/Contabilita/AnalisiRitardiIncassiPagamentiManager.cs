/*
 * Drives an analysis of delays in collections or payments, switched by TipoAnalisiRitardo. After
 * load, and whenever the type changes, three helpers bring the screen into line with the type:
 * AbilitaFiltriCosto sets which cost controls are read-only, VisualizzazioneRighe shows or hides
 * the CostiRitardo column, and AssegnaViewName picks the clients or suppliers lookup view.
 * "Refresh" runs the server "Execute" action and shows the results container. The row selected in
 * RigheMese can then open either a detail modal or the deadlines dashboard, both filled from this
 * entity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	public class AnalisiRitardiIncassiPagamentiManager : UIManagerBase
	{
		protected DataViewCommand mServerCommand;

		new public AnalisiRitardiIncassiPagamentiEntity Entity { get { return (AnalisiRitardiIncassiPagamentiEntity)mEntity; } }

		public ListViewControlDescriptor RigheMese { get; protected set; }
		public ListViewControlDescriptor RigheRagioneSociale { get; protected set; }
		public ControlDescriptor OpzioniCosto { get; protected set; }
		public ControlDescriptor VisualizzaCosto { get; protected set; }
		public CodeControlDescriptor IdAnagrafica { get; protected set; }
		public ListBoxControlDescriptor ListaConti { get; protected set; }

		public AnalisiRitardiIncassiPagamentiManager()
		{

		}

		public override void OnInit()
		{
			base.OnInit();

			this.mServerCommand = base.CreateCommand<DataViewCommand>();
			// This is only a starting value; AssegnaViewName overwrites it from the analysis type
			// once data loads.
			IdAnagrafica.ViewName = "AnagraficaClienti";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			AbilitaFiltriCosto();
			VisualizzazioneRighe();
			AssegnaViewName();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case nameof(Entity.TipoAnalisiRitardo):
					// The cost filter does not apply to payments, so it is switched off and its
					// amount reset to zero.
					if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoPagamenti)
					{
						Entity.ApplicaFiltroCosto = false;
						Entity.CostoRitardo = decimal.Zero;
					}

					// faccio il clear dell' id anagrafica per renderla vuota (0) quando passo da clienti a fornitori
					Entity.IdAnagrafica = 0;

					// aggiorno la lista dei conti
					AggiornaListaConti();

					// These are the same three refreshes OnDataLoaded runs, so the screen matches
					// the new type without a reload.
					AbilitaFiltriCosto();
					VisualizzazioneRighe();
					AssegnaViewName();

					break;

				case nameof(Entity.ApplicaFiltroCosto):
					// The cost field is editable only while the filter is on, and switching the
					// filter off resets the amount to zero.
					VisualizzaCosto.IsReadOnly = !Entity.ApplicaFiltroCosto;
					if (!Entity.ApplicaFiltroCosto)
					{
						Entity.CostoRitardo = decimal.Zero;
					}
					break;
			}
		}

		private void AggiornaListaConti()
		{
			// Each call builds a new list from the source: client accounts for RitardoIncassi,
			// supplier accounts for any other type.
			if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
			{
				Entity.ContiClientiElenco = new ObservableList<RigaContiCliente>(Entity.ListaContiCliente);
				return;
			}

			Entity.ContiClientiElenco = new ObservableList<RigaContiCliente>(Entity.ListaContiFornitore);
		}

		protected override void OnAction(string action)
		{
			// The row always comes from RigheMese and may be null; both detail helpers do nothing
			// without a row.
			RigaRisultatiAnalisi riga = RigheMese.CurrentItem as RigaRisultatiAnalisi;

			switch (action)
			{
				case "Refresh":
					// The results container is shown whatever the server call returns.
					mServerCommand.ExecuteAction("Execute", Entity);
					base.DynamicContainers.Show("Risultati");
					break;

				case "VisualizzaDettaglio":
					VisualizzaDettaglio(riga);
					break;

				case "CruscottoScadenze":
					VisualizzaCruscottoScadenze(riga);
					break;

				default:
					break;
			}
		}

		private void VisualizzaCruscottoScadenze(RigaRisultatiAnalisi riga)
		{
			if (riga != null)
			{
				var cruscottoparams = mServerCommand.GetEntity<CruscottoScadenzeEntity>("CruscottoScadenze");
				cruscottoparams.IdAnagrafica = riga.IdAnagrafica;
				// RitardoIncassi maps to the clients dashboard; any other type maps to suppliers.
				cruscottoparams.TipoAnagrafica = Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi ? TipoAnagraficaCruscotto.Clienti : TipoAnagraficaCruscotto.Fornitori;

				cruscottoparams.DataDocumentoDal = Entity.DaDataDocumento;
				cruscottoparams.DataDocumentoAl = Entity.ADataDocumento;
				// Only the document date range is carried over; both due-date bounds are set to
				// the null date.
				cruscottoparams.DataScadenzaDal = DBHelper.NullDateValue;
				cruscottoparams.DataScadenzaAl = DBHelper.NullDateValue;

				// The account code is looked up only for a real party; with IdAnagrafica 0,
				// CodConto keeps whatever GetEntity returned.
				if (cruscottoparams.IdAnagrafica != 0)
				{
					if (cruscottoparams.TipoAnagrafica == TipoAnagraficaCruscotto.Clienti)
					{
						cruscottoparams.CodConto = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, cruscottoparams.IdAnagrafica).Conto;
					}
					else
					{
						cruscottoparams.CodConto = AlbeTorCommon.GetAnagraficaFornitore(mServerCommand.AlbeTor, cruscottoparams.IdAnagrafica).Conto;
					}
				}

				base.ClientCommand.ShowDataView("CruscottoScadenze", cruscottoparams);
			}
		}

		private void VisualizzaDettaglio(RigaRisultatiAnalisi riga)
		{
			if (riga != null)
			{
				// The same parameter object is used to load the detail entity and is passed to the
				// modal, built from the row's party, month and year plus the current type, the
				// detail table name and the passive rate.
				AnalisiRitardiDettaglioParamEntity parameters = new AnalisiRitardiDettaglioParamEntity(riga.IdAnagrafica, riga.Mese, riga.Anno, this.Entity.TipoAnalisiRitardo, this.Entity.RigheDettaglio.TableName, this.Entity.PercentualeTassoPassivo);
				var dettaglioEntity = mServerCommand.GetEntity<AnalisiRitardiDettaglioEntity>("AnalisiRitardiIncPagDettaglio", parameters);
				base.ClientCommand.ShowModal("AnalisiRitardiIncPagDettaglio", dettaglioEntity, null, parameters);
			}
		}

		private void AbilitaFiltriCosto()
		{
			// Cost options are locked for payments, and the cost value is editable only while the
			// filter is applied.
			OpzioniCosto.IsReadOnly = (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoPagamenti);
			VisualizzaCosto.IsReadOnly = !Entity.ApplicaFiltroCosto;
		}

		private void VisualizzazioneRighe()
		{
			if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
			{
				// Collections show the CostiRitardo column in both lists; every other type hides
				// it.
				RigheRagioneSociale.HiddenColumns.Remove(nameof(RigaRisultatiAnalisi.CostiRitardo));
				RigheMese.HiddenColumns.Remove(nameof(RigaRisultatiAnalisi.CostiRitardo));
				return;
			}
			RigheRagioneSociale.HiddenColumns.Add(nameof(RigaRisultatiAnalisi.CostiRitardo));
			RigheMese.HiddenColumns.Add(nameof(RigaRisultatiAnalisi.CostiRitardo));
		}

		private void AssegnaViewName()
		{
			if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
			{
				IdAnagrafica.ViewName = "AnagraficaClienti"; // assegna Filtro = ViewName
				return;
			}

			IdAnagrafica.ViewName = "AnagraficaFornitori";
		}
	}
}
