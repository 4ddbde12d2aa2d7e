/*
 * Edits configuration rules for an article's variant/option categories. Choosing an article loads
 * its categories from the server into mCategorieVariantiOpzioniArticolo and into
 * CodiciCategorieVariantiOpzioniArticolo, which holds the codes still free to pick. A code leaves
 * that list when used in a selection row and returns when the row is deleted. Each selection row
 * owns a master/slave RigheVincoli list. Master rows pair two categories, and slave rows pair
 * concrete variant values of those categories. Lookup filters restrict each picker to codes the
 * current rows allow, and grid handlers keep masters, slaves and free codes consistent on edit and
 * delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
	public class RegoleConfigurazioneManager : UIManagerBase
	{
		private ActiveCardCommand mServerCommand;
		/// <summary>
		/// Categories loaded for the current article. It starts empty, so an import before any
		/// article is chosen adds no rows.
		/// </summary>
		private List<CategoriaVarianteOpzione> mCategorieVariantiOpzioniArticolo;

		public CodeControlDescriptor Articolo { get; protected set; }

		public GridControlDescriptor Selezione { get; protected set; }
		public CodeControlDescriptor RigheSelezioneVariante_Codice { get; protected set; }

		public GridControlDescriptor RigheVincoliMaster { get; protected set; }
		public GridControlDescriptor RigheVincoliSlave { get; protected set; }

		public CodeControlDescriptor RigheVincoliMaster_CategoriaVarianteOpzione1 { get; protected set; }
		public CodeControlDescriptor RigheVincoliMaster_CategoriaVarianteOpzione2 { get; protected set; }

		public CodeControlDescriptor RigheVincoliSlave_VarianteOpzione1 { get; protected set; }
		public CodeControlDescriptor RigheVincoliSlave_VarianteOpzione2 { get; protected set; }

		public new RegoleConfigurazioneEntity Entity { get { return (RegoleConfigurazioneEntity)this.mEntity; } }

		public RegoleConfigurazioneManager()
		{
			mCategorieVariantiOpzioniArticolo = new List<CategoriaVarianteOpzione>();
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ActiveCardCommand>();
			
			Articolo.ViewName = "ArticoliVariantiOpzioni";

            Selezione.CurrentPositionChanged = Selezione_CurrentPositionChanged;
            Selezione.AfterDelete = Selezione_AfterDelete;
            Selezione.BeforeDelete = Selezione_BeforeDelete;
            RigheSelezioneVariante_Codice.ViewName = "CategorieVarianti";
			RigheSelezioneVariante_Codice.BrowserFilter = RigheSelezioneVariante_Codice_BrowserFilter;

            RigheVincoliMaster.BeforeDelete = RigheVincoliMaster_BeforeDelete;
			RigheVincoliMaster_CategoriaVarianteOpzione1.ViewName = "CategorieVarianti";
			RigheVincoliMaster_CategoriaVarianteOpzione1.BrowserFilter = RigheVincoliMaster_CategoriaVarianteOpzione1_BrowserFilter;
			RigheVincoliMaster_CategoriaVarianteOpzione2.ViewName = "CategorieVarianti";
			RigheVincoliMaster_CategoriaVarianteOpzione2.BrowserFilter = RigheVincoliMaster_CategoriaVarianteOpzione2_BrowserFilter;

			RigheVincoliSlave_VarianteOpzione1.ViewName = "AnagraficaVarianti2";
			RigheVincoliSlave_VarianteOpzione1.BrowserFilter = RigheVincoliSlave_VarianteOpzione1_BrowserFilter;
			RigheVincoliSlave_VarianteOpzione2.ViewName = "AnagraficaVarianti2";
			RigheVincoliSlave_VarianteOpzione2.BrowserFilter = RigheVincoliSlave_VarianteOpzione2_BrowserFilter;

			RigheVincoliSlave.BeforeDataEdit = RigheVincoloSlave_BeforeDataEdit;
			RigheVincoliSlave.AfterDelete = RigheVincoliSlave_AfterDelete;
		}

		/// <summary>
		/// Every other action is allowed outright, without consulting the base class.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			// Non permetto di fare il duplica
			if (action == UIActions.Command.Duplicate)
				return false;

			// Casi in cui non è permesso il comando di importazione delle categorie
			if (action == "CMImportaCategorieVariantiOpzioni" &&
				(((Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added) &&
				 (string.IsNullOrWhiteSpace(Entity.Articolo) || Entity.RigheSelezioneVariante.Count() > 0)) ||
				(Entity.EntityState == CardEntityState.None)))
				return false;

			return true;
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			if (action == UIActions.Command.Modify)
			{
				// Modify shows the constraints of the first selection row;
				// Selezione_CurrentPositionChanged later switches them as the user moves between
				// rows.
				Entity.RigheVincoli = Entity.RigheSelezioneVariante.FirstOrDefault().RigheVincoli;
			}
			else if (action == UIActions.Command.Insert)
			{
				// A new empty list whose slave rows belong to the master row with the same
				// RelationInfo; RigheVincoliMaster_BeforeDelete relies on that key.
				Entity.RigheVincoli = new ObservableList1N<RigaVincolo, RigaValore>(new List<RigaVincolo>(), new List<RigaValore>(), new PropertyRelation("RelationInfo", "RelationInfo", DataType.String));
			}
		}
		
        protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			if (e.Property == "Articolo")
			{
				CaricaCategorieVariantiOpzioniArticolo();
				// A constraint joins two categories, so exactly one category triggers the error;
				// zero categories shows nothing.
				if (mCategorieVariantiOpzioniArticolo.Count() == 1)
				{
					MessageList ml = new MessageList();
					ml.Add(new MessageItem("L'articolo gestisce solo una variante/opzione, impossibile specificare dei vincoli.", -1, MessageType.Error));
					ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), ml);
				}
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			switch (e.DataSlave)
			{
				case "RigheSelezioneVariante":
					if (e.Property == "Codice")
					{
						var riga = e.CurrentItem as RigaSelezioneVariante;
						// The chosen code is removed from the free list, so it cannot be picked
						// for a second row until Selezione_AfterDelete adds it back.
						Entity.SetRigaSelezioneVariante(riga);
						// A blank code gives a blank description instead of reading the last
						// lookup result.
						riga.Descrizione = !string.IsNullOrWhiteSpace(riga.Codice) ? RigheSelezioneVariante_Codice.LastBrowserResult.Description : string.Empty;
						Entity.CodiciCategorieVariantiOpzioniArticolo.Remove(riga.Codice);
					}
					break;
				case "RigheVincoli.Master":
					if (e.Property == "CodiceCategoriaVariante1" || e.Property == "CodiceCategoriaVariante2")
					{
						var riga = e.CurrentItem as RigaVincolo;
						Entity.SetRigaVincoloMaster(riga);
						if (e.Property == "CodiceCategoriaVariante1")
							riga.Descrizione1 = !string.IsNullOrWhiteSpace(riga.CodiceCategoriaVariante1) ? RigheVincoliMaster_CategoriaVarianteOpzione1.LastBrowserResult.Description : string.Empty;
						else
							riga.Descrizione2 = !string.IsNullOrWhiteSpace(riga.CodiceCategoriaVariante2) ? RigheVincoliMaster_CategoriaVarianteOpzione2.LastBrowserResult.Description : string.Empty;

						// Changing the second category clears the value rows of this constraint,
						// since their second values belonged to the previous category.
						if (e.Property == "CodiceCategoriaVariante2")
						{
							Entity.CancellaRigheValori(riga);
						}
					}
					break;
				case "RigheVincoli.Slave":
					if (e.Property == "IdVariante1" || e.Property == "Variante1" || e.Property == "IdVariante2" || e.Property == "Variante2")
					{
						var rigaSlave = e.CurrentItem as RigaValore;

						var rigaMaster = RigheVincoliMaster.CurrentItem as RigaVincolo;

						// Without a current master the value row cannot be linked, so both ids
						// fall back to 0.
						if (rigaMaster != null)
							Entity.SetRigaVincoloSlave(rigaSlave, rigaMaster.IdVincolo);
						else
						{
							rigaSlave.IdVariante1 = 0;
							rigaSlave.IdVariante2 = 0;
						}

						// Only IdVariante1 refreshes Descrizione1. The other three properties take
						// the else branch and refresh Descrizione2, which is blank when
						// IdVariante2 is 0 or less.
						if (e.Property == "IdVariante1")
							rigaSlave.Descrizione1 = rigaSlave.IdVariante1 > 0 ? RigheVincoliSlave_VarianteOpzione1.LastBrowserResult.Description : string.Empty;
						else
							rigaSlave.Descrizione2 = rigaSlave.IdVariante2 > 0 ? RigheVincoliSlave_VarianteOpzione2.LastBrowserResult.Description : string.Empty;
					}

                    break;
				default: break;
			}
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "CMImportaCategorieVariantiOpzioni":
					ImportaCategorieVariantiOpzioniArticolo();
					break;
			}
		}

		private void Selezione_CurrentPositionChanged(CurrentPositionArg arg)
		{
			RigaSelezioneVariante row = arg.CurrentItem as RigaSelezioneVariante;
			if (row != null)
				Entity.RigheVincoli = row.RigheVincoli;
		}

		private void Selezione_BeforeDelete(BeforeDeleteArg arg)
		{
			RigaSelezioneVariante riga = arg.CurrentItem as RigaSelezioneVariante;
			if (riga != null)
			{
				foreach (var descrizioneRiga in Entity.RigheSelezioneVariante)
				{
					// Looks in every selection row's constraints for one whose second category is
					// the code being deleted. If several match, the last one's message is the one
					// kept.
					RigaVincolo vincolo = descrizioneRiga.RigheVincoli.Master.Where(a => a.CodiceCategoriaVariante2 == riga.Codice).FirstOrDefault();
					if (vincolo != null)
					{
						arg.CancelMessage = new TextItem("Variante utilizzata nella relazione {0}-->{1}.", -1, descrizioneRiga.Codice, vincolo.CodiceCategoriaVariante2);
					}
                }
			}
		}

		private void Selezione_AfterDelete(AfterDeleteArg arg)
        {
			RigaSelezioneVariante row = arg.CurrentItem as RigaSelezioneVariante;
			if (row != null)
			{
				// Aggiungo la categoria all'elenco di quelle disponibili per la selezione
				Entity.CodiciCategorieVariantiOpzioniArticolo.Add(row.Codice);
			}
		}

        private void RigheVincoliMaster_BeforeDelete(BeforeDeleteArg arg)
        {
			var rigaMasterEliminata = arg.CurrentItem as RigaVincolo;
			// Works on UnfilteredSlave, so value rows of this constraint are removed even when the
			// current slave filter hides them.
			Entity.RigheVincoli.UnfilteredSlave.RemoveAll(a => a.RelationInfo == rigaMasterEliminata.RelationInfo);
		}

		private void RigheVincoliSlave_AfterDelete(AfterDeleteArg arg)
		{
			RigaValore rigaValoreSlave = arg.CurrentItem as RigaValore;

			if(rigaValoreSlave != null)
				Entity.RigheVincoli.UnfilteredSlave.Remove(rigaValoreSlave);
		}

		private void RigheVincoloSlave_BeforeDataEdit(BeforeDataEditArg arg)
		{
			var riga = RigheVincoliMaster.CurrentItem as RigaVincolo;

			switch (arg.Property)
			{
				case "IdVariante1":
				case "Variante1":
					// Value edits are blocked only when a current constraint exists and its
					// matching category is blank. With no current constraint, neither column is
					// blocked.
					if (riga == null || !string.IsNullOrWhiteSpace(riga.CodiceCategoriaVariante1))
						break;
					arg.CancelMessage = new TextItem("Inserire la prima categoria variante/opzione del vincolo");
					break;
				case "IdVariante2":
				case "Variante2":
					if (riga != null && string.IsNullOrWhiteSpace(riga.CodiceCategoriaVariante2))
						arg.CancelMessage = new TextItem("Inserire la seconda categoria variante/opzione del vincolo");
					break;
			}
		}

		private void RigheSelezioneVariante_Codice_BrowserFilter(BrowserFilterArg arg)
		{
			var categorieDisponibili = Entity.CodiciCategorieVariantiOpzioniArticolo.ToArray();
			// IN is built only with a non-empty list. Otherwise an equality filter on an empty
			// code is added instead, so nothing is offered.
			if (categorieDisponibili.Count() > 0)
				arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiTeste", DataType.String, Operator.In, categorieDisponibili));
			else
				arg.Filters.Add(new DataParameter("DummyExpr", "CodCategoriaVariante", "MAGVariantiTeste", DataType.String, Operator.Equal, string.Empty));
		}

		private void RigheVincoliMaster_CategoriaVarianteOpzione1_BrowserFilter(BrowserFilterArg arg)
		{
			var riga = Selezione.CurrentItem as RigaSelezioneVariante;
			if (riga != null)
				arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiTeste", DataType.String, Operator.Equal, riga.Codice));
		}

		private void RigheVincoliMaster_CategoriaVarianteOpzione2_BrowserFilter(BrowserFilterArg arg)
		{
			var rigaVincolo = RigheVincoliMaster.CurrentItem as RigaVincolo;
			var riga = Selezione.CurrentItem as RigaSelezioneVariante;
			// The array has one slot per selection row. A slot gets the row's code only if that
			// code differs from the current selection row's code and no other constraint (another
			// IdVincolo) already uses it as second category, so slots that fail stay null.
			// Example: rows A, B, C, current row A, B already second elsewhere gives {null, null,
			// C}.
			var codicArt = Entity.RigheSelezioneVariante.Count();
			if (codicArt > 0)
			{
				string[] listaCodici = new string[codicArt];
				for (int i = 0; i < codicArt; i++)
				{
					var code = Entity.RigheSelezioneVariante[i].Codice;
					//controllo se son in modifica il codice della stessa categoria da cui partiva il vincolo
					if (code != riga.Codice)
					{
						var numeroVincoli = Entity.RigheVincoli.Master.Where(a => a.CodiceCategoriaVariante2 == code && a.IdVincolo != rigaVincolo.IdVincolo).Count();
						if (numeroVincoli == 0)
							listaCodici[i] = code;
					}
				}
				// The filter is added only when a selection row is current; otherwise the picker
				// is unfiltered.
				if (riga != null)
					arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiTeste", DataType.String, Operator.In, listaCodici));
			}

		}

		private void RigheVincoliSlave_VarianteOpzione1_BrowserFilter(BrowserFilterArg arg)
		{
			var riga = RigheVincoliMaster.CurrentItem as RigaVincolo;

			if (riga != null)
				arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe", DataType.String, Operator.Equal, riga.CodiceCategoriaVariante1));
		}

		private void RigheVincoliSlave_VarianteOpzione2_BrowserFilter(BrowserFilterArg arg)
		{
			var riga = RigheVincoliMaster.CurrentItem as RigaVincolo;

			if (riga != null)
				arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe", DataType.String, Operator.Equal, riga.CodiceCategoriaVariante2));
		}

		private void CaricaCategorieVariantiOpzioniArticolo()
		{
			// Both lists are emptied first, so rows and free codes from a previous article never
			// mix with the new ones.
			Entity.RigheSelezioneVariante.Clear();
			Entity.CodiciCategorieVariantiOpzioniArticolo.Clear();
			// Every loaded code starts as free, since no selection row exists yet.
			mCategorieVariantiOpzioniArticolo = this.mServerCommand.AlbeTor.GetCategoreVariantiOpzioni(Entity.Articolo);

			foreach (var vo in mCategorieVariantiOpzioniArticolo)
				Entity.CodiciCategorieVariantiOpzioniArticolo.Add(vo.Codice);
		}

		private void ImportaCategorieVariantiOpzioniArticolo()
		{
			Entity.RigheSelezioneVariante.Clear();
			// Rows are numbered from 1 in load order. Each imported code is taken off the free
			// list, just as picking it by hand would do.
			int IdRiga = 1;
			foreach (var vo in mCategorieVariantiOpzioniArticolo)
			{
				RigaSelezioneVariante rigaSelezioneVariante = new RigaSelezioneVariante();
				rigaSelezioneVariante.Articolo = Entity.Articolo;
				rigaSelezioneVariante.IdRiga = IdRiga++;
				rigaSelezioneVariante.Codice = vo.Codice;
				rigaSelezioneVariante.Descrizione = vo.Descrizione;

				Entity.RigheSelezioneVariante.Add(rigaSelezioneVariante);

				Entity.CodiciCategorieVariantiOpzioniArticolo.Remove(vo.Codice);
			}
		}
	}
}
