/*
 * Manages a modal form for fixed-asset data attached to a calling document. OnInit binds the
 * lookups to their views and filters. OnDataLoaded warns when amortisation is already final, sets
 * read-only states from the entity and from the calling document's state, and applies the civil
 * and fiscal/financial amortisation rules. OnDataChanged keeps dependent values in step: subclass
 * with class; useful-life start, end and duration with each other; and category, class and
 * amortisation type with the chosen registry entry. Ok returns the entity.
 */
#region using

using System.Linq;

using Pellarex.Enum;
using Pellarex.Cespiti;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

#endregion

namespace Pellarex.Common
{
	#region DatiCespitiManager
	public class DatiCespitiManager : UIManagerBase
	{
		#region Fields

		/// <summary>
		/// Created in OnInit; its AlbeTor feeds the category and asset registry lookups in
		/// OnDataChanged.
		/// </summary>
		protected ModalCommand mServerCommand;

		#endregion // Fields

		#region Properties
		public ControlDescriptor APercentuale { get; protected set; }
		public ControlDescriptor AVitaUtile { get; protected set; }
		public CodeControlDescriptor SottoClasse { get; protected set; }
		public CodeControlDescriptor AnagraficaCespite { get; protected set; }
		public ControlDescriptor DatiAnagrafici { get; protected set; }
		public ControlDescriptor DatiFinanziario { get; protected set; }
		public ControlDescriptor DatiFiscale { get; protected set; }
		public CodeControlDescriptor CausaleCespite { get; protected set; }
		public CodeControlDescriptor CespiteInAmm { get; protected set; }

		public DatiCespitiEntity Entity { get { return (DatiCespitiEntity)mEntity; } }
		#endregion // Properties

		#region DatiCespitiManager
		public DatiCespitiManager()
		{
		}
		#endregion//DatiCespitiManager

		#region OnInit
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();

			SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
			SottoClasse.ViewName = "SottoClasseCespiti";

			AnagraficaCespite.BrowserFilter = AnagraficaCespite_BrowserFilter;
			AnagraficaCespite.ViewName = "AnagraficaCespiti";

			CausaleCespite.BrowserFilter = CausaleContabile_BrowserFilter;
			CausaleCespite.ViewName = "CausaliCespiti";

			CespiteInAmm.ViewName = "CespitiInAmm";
			CespiteInAmm.BrowserFilter = CespitiInAmm_BrowserFilter;
		}
		#endregion // OnInit

		#region OnDataLoaded
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			if (Entity.AmmortamentoEffettuato)
				ProponiMessaggio();

			//Proprietà di sola lettura degli oggetti in maschera
			SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
			DatiAnagrafici.IsReadOnly = Entity.DatiAnagraficiNonModificabili;

			// When the calling document is Modified and an asset code is already set, the registry
			// choice is locked; otherwise it follows DatiAnagraficiNonModificabili.
			if (!string.IsNullOrEmpty(Entity.CodiceCespite) && Entity.EntityStateDocChiamante == CardEntityState.Modified)
				AnagraficaCespite.IsReadOnly = true;
			else
				AnagraficaCespite.IsReadOnly = Entity.DatiAnagraficiNonModificabili;

			// Passing false only sets which percentage and useful-life fields are editable on
			// load; the stored values are not recalculated.
			GestisciAmmortamentoCivilistico(false);
			GestisciAmmortamentoFiscaleFinanziario();
			GestisciCampiInModifica();
		}
		#endregion // OnDataLoaded

		#region OnDataChanged
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "Classe":
					SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
					// Any class change empties the subclass, since the subclass browser filters on
					// the class.
					Entity.Sottoclasse = string.Empty;
					break;
				case "AbilitaAmmortamentoCivilistico":
					GestisciAmmortamentoCivilistico(true);
					break;
				case "DataInizioVitaUtile":
					//calcolo per obbligatorietà De
					if (!DBHelper.IsNullDate(Entity.DataInizioVitaUtile))
					{
						// Useful life counts both ends: a start on day 1 with a duration of 10
						// ends on day 10 (start plus 9 days). A duration of 0 makes the end equal
						// the start.
						Entity.DataFineVitaUtile = Entity.DurataVitaUtile == 0
							? Entity.DataInizioVitaUtile
							: Entity.DataInizioVitaUtile.AddDays(Entity.DurataVitaUtile - 1);
					}
					break;
				case "DurataVitaUtile":
					//calcolo per obbligatorietà Di 
					if (Entity.DurataVitaUtile != 0 && !DBHelper.IsNullDate(Entity.DataInizioVitaUtile))
						Entity.DataFineVitaUtile = Entity.DataInizioVitaUtile.AddDays(Entity.DurataVitaUtile - 1);
					break;
				case "DataFineVitaUtile":
					//calcolo per obbligatorietà Di 
					if (!DBHelper.IsNullDate(Entity.DataInizioVitaUtile) && !DBHelper.IsNullDate(Entity.DataFineVitaUtile))
						Entity.DurataVitaUtile = (short)(Entity.DataFineVitaUtile.Subtract(Entity.DataInizioVitaUtile).Days + 1);
					break;
				case "Categoria":
					// A blank category resets to an empty CategorieCespiti. The subclass lock and
					// the civil amortisation fields are then recomputed, with values refreshed.
					if (string.IsNullOrWhiteSpace(Entity.Categoria))
						Entity.SetCategoriaCespiti(new CategorieCespiti(), true);
					else
						Entity.SetCategoriaCespiti(AlbeTorCommon.GetCategorieCespiti(mServerCommand.AlbeTor, Entity.Categoria), true);
					SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
					GestisciAmmortamentoCivilistico(true);
					break;
				case "AnagraficaCespite":
					if (string.IsNullOrWhiteSpace(Entity.AnagraficaCespite))
						Entity.Descrizione = string.Empty;
					else
					{
						AnagraficaCespiti itemAnagrafica = AlbeTorCespiti.GetAnagraficaCespiti(mServerCommand.AlbeTor, Entity.AnagraficaCespite);

						// Registry fields are copied only when the entry is valid, but the
						// amortisation rules are reapplied and CodiceCespite is cleared in either
						// case.
						if (itemAnagrafica.IsValid)
						{
							Entity.Descrizione = itemAnagrafica.Descrizione;
							Entity.Categoria = itemAnagrafica.Categoria;
							Entity.TipoAmmortamento = itemAnagrafica.TipoAmmortamento;
							if (!string.IsNullOrWhiteSpace(Entity.Categoria))
								Entity.SetCategoriaCespiti(AlbeTorCommon.GetCategorieCespiti(mServerCommand.AlbeTor, Entity.Categoria), true);
							Entity.Classe = itemAnagrafica.ClasseCespite;
							Entity.Sottoclasse = itemAnagrafica.SottoClasseCespite;
							Entity.ManutenzioneOrdinaria = itemAnagrafica.ManutenzioneOrdinaria;
							SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
						}
						GestisciAmmortamentoCivilistico(true);
						GestisciAmmortamentoFiscaleFinanziario();
						Entity.CodiceCespite = string.Empty;
					}
					break;
				case "CausaleCespite":
					//così nel caso di modifica di cespiti imputati dopo aver cambiato la causale questa occorrenza viene allineata
					//per il resto non serve perchè è parte della chiave
					GestisciCampiInModifica();
					break;
			}
		}
		#endregion // OnDataChanged

		#region OnAction
		protected override void OnAction(string action)
		{
			base.OnAction(action);

			switch (action)
			{
				case "Ok":
					Entity.Result = Entity;
					break;
			}
		}
		#endregion // OnAction

		#region Private
		private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
		{
			// Filters subclasses by the current class even when it is blank; in that case the
			// subclass field is read-only anyway.
			arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
		}

		private void AnagraficaCespite_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.Categoria))
				arg.Filters.Add(new DataParameter("CodCategoria", "CodCategoria", null, DataType.String, Operator.Equal, Entity.Categoria));
		}

		private void CausaleContabile_BrowserFilter(BrowserFilterArg arg)
		{
			// Causals are listed if they either have acquisition quantity 1 or affect historical
			// cost with sign Credito.
			arg.Filters.ForceWherePattern = "QtaAcquisizione OR OpeCostoStorico";

			arg.Filters.Add(new DataParameter("QtaAcquisizione", "QtaAcquisizione", null, DataType.Int, Operator.Equal, 1));
			arg.Filters.Add(new DataParameter("OpeCostoStorico", "OpeCostoStorico", null, DataType.Int, Operator.Equal, Segno.Credito));
		}

		private void CespitiInAmm_BrowserFilter(BrowserFilterArg arg)
		{
			// Matches CodCespite against the chosen registry code with Like rather than Equal.
			arg.Filters.Add(new DataParameter("Cespite", "CodCespite", null, DataType.String, Operator.Like, Entity.AnagraficaCespite));
		}

		private void GestisciCampiInModifica()
		{
			// If the calling document is neither Modified nor Added, the causal stays editable,
			// and the in-amortisation asset is locked and cleared when the causal is one of
			// CausaliCespiti. Otherwise a set registry code locks both fields.
			if (Entity.EntityStateDocChiamante != CardEntityState.Modified && Entity.EntityStateDocChiamante != CardEntityState.Added)
			{
				CausaleCespite.IsReadOnly = false;
				Entity.CausaleOpeCostoStoricoAcq = Entity.CausaliCespiti.Any(x => x.CodCausale == Entity.CausaleCespite);

				if (Entity.CausaleOpeCostoStoricoAcq)
				{
					CespiteInAmm.IsReadOnly = true;
					Entity.CodiceCespite = string.Empty;
				}
				else
					CespiteInAmm.IsReadOnly = false;
			}
			else
			{
				//se passato cespite valorizzato non ci vuole passano modifiche alla tipologia e del cespicte stesso
				if (!string.IsNullOrWhiteSpace(Entity.AnagraficaCespite))
				{
					CausaleCespite.IsReadOnly = true;
					CespiteInAmm.IsReadOnly = true;
				}
				else
					CespiteInAmm.IsReadOnly = false;
			}
		}

		#region Ammortamenti
		private void GestisciAmmortamentoCivilistico(bool aggiornaValori)
		{
			if (Entity.AbilitaAmmortamentoCivilistico)
			{
				// Exactly one of the two inputs is editable: a category managed by useful life
				// enables the useful-life fields and locks the percentage, and the reverse holds
				// otherwise.
				APercentuale.IsReadOnly = Entity.CategoriaCespiteEDI.GestitoAVitaUtile;
				AVitaUtile.IsReadOnly = !Entity.CategoriaCespiteEDI.GestitoAVitaUtile;
			}
			else
			{
				APercentuale.IsReadOnly = true;
				AVitaUtile.IsReadOnly = true;
			}

			if (aggiornaValori)
			{
				if (Entity.AbilitaAmmortamentoCivilistico)
					Entity.CalcolaDatiAmmortamentoCivilistico();
				else
				{
					//cancella i dati condizionali alla percentuale/vitaUtile
					Entity.DataInizioVitaUtile = DBHelper.NullDateValue;
					Entity.DataFineVitaUtile = DBHelper.NullDateValue;
					Entity.DurataVitaUtile = 0;
				}
			}
		}

		private void GestisciAmmortamentoFiscaleFinanziario()
		{
			//abilita la maschera condizionale
			DatiFinanziario.IsReadOnly = (Entity.TipoAmmortamento != TipoAmmortamentoFiscaleFinanziario.Entrambi);
			DatiFiscale.IsReadOnly = false;
		}
		#endregion // Ammortamenti
		/// <summary>
		/// Called from OnDataLoaded when AmmortamentoEffettuato is set; it shows an error-type
		/// dialog titled "Attenzione".
		/// </summary>
		private void ProponiMessaggio()
		{
			MessageList messaggi = new MessageList();
			messaggi.Add(new MessageItem("Ammortamento effettuato in definitivo per tale periodo. Impossibile inserire o modificare le informazioni sul cespite", -1, MessageType.Error));
			ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messaggi);
		}
		#endregion // Private
	}
	#endregion // DatiCespitiManager
}
