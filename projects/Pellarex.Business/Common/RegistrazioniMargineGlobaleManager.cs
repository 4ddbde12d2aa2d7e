/*
 * Manages the grid of global margin registrations attached to a VAT register entry. The editable
 * rows live in RegistrazioniModificate. "CancellaRigenera" rebuilds them from
 * RegistrazioniGenerate and clears the Manuali flag. Any grid edit or row deletion sets Manuali
 * again. "Ok" first validates every row, then returns the entity as the result, while "Cancel"
 * discards the rows. Sales registers need a VAT code for scorporo on each row; purchase registers
 * hide that column.
 */
using System;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

using Pellarex.Enum;


namespace Pellarex.Common
{
	public class RegistrazioniMargineGlobaleManager : UIManagerBase
	{
		#region Fields
		/// <summary>
		/// Created in OnInit and used only to reach AlbeTor for VAT rate lookups during
		/// regeneration.
		/// </summary>
		protected ModalCommand mServerCommand;
		#endregion

		#region Properties
		public GridControlDescriptor RegistrazioniMargineGlobale { get;set; }
		public CodeControlDescriptor CodIvaScorporo { get; set; }
		public RegistrazioniMargineGlobaleEntity Entity
		{
			get
			{
				return mEntity as RegistrazioniMargineGlobaleEntity;
			}
		}
		#endregion

		#region Constructors
		public RegistrazioniMargineGlobaleManager() : base()
		{
			
		}
		#endregion

		#region [ UIManagerBase Implementations ]

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();

			base.OnInit();

			CodIvaScorporo.ViewName = "AliquoteIva";
			CodIvaScorporo.BrowserFilter = CodIvaScorporo_BrowserFilter;

			RegistrazioniMargineGlobale.AfterDelete = Registrazioni_AfterDelete;
		}

		/// <summary>
		/// Deleting a row counts as a manual change, just as edits do in OnDataSlaveChanged.
		/// </summary>
		private void Registrazioni_AfterDelete(AfterDeleteArg obj)
		{
			Entity.Manuali = true;
		}

		private void CodIvaScorporo_BrowserFilter(BrowserFilterArg arg)
		{
			// The forced pattern ORs the two parameters named below, so a rate qualifies if its
			// end of validity is on or after the first row's DataCompetenzaIva, or if it has none.
			// The two parameters are added only when at least one row exists.
			if (Entity.AbilitaGestioneDateValidita == true)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

				if (Entity.RegistrazioniModificate != null && Entity.RegistrazioniModificate.Count() > 0)
				{
					arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.RegistrazioniModificate.FirstOrDefault().DataCompetenzaIva));

					arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
				}
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			if (Entity.TipoRegistroIva == TipoRegistro.Acquisti)
			{
				RegistrazioniMargineGlobale.HiddenColumns.Add("CodIvaScorporo");
			}

			RegistrazioniMargineGlobale.IsReadOnly = Entity.GrigliaIsReadOnly;
		}

		protected override MessageList OnBeforeAction(string action)
		{
			base.OnBeforeAction(action);

			MessageList messages = new MessageList();

			if (action == "Ok")
			{

				// Each check adds at most one message, however many rows fail it. For example,
				// with three rows, two missing a description and one with quantity 0, two messages
				// are returned.
				if (Entity.TipoRegistroIva == TipoRegistro.Vendite)
				{
					if (Entity.RegistrazioniModificate.Where(a => string.IsNullOrWhiteSpace(a.CodIvaScorporo)).Count() != 0)
						messages.Add(new MessageItem("Inserire un codice iva per lo scorporo su tutte le righe"));
				}

				if (Entity.RegistrazioniModificate.Where(a => string.IsNullOrWhiteSpace(a.Descrizione)).Count() != 0)
					messages.Add(new MessageItem("Inserire una descrizione su tutte le righe"));

				if (Entity.RegistrazioniModificate.Where(a => a.Quantita == 0).Count() != 0)
					messages.Add(new MessageItem("Inserire una quantità su tutte le righe"));
			}

			return messages;

		}

		protected override bool OnAllowAction(string action)
		{
			base.OnAllowAction(action);

			// Regeneration is blocked when the grid is read-only; every other action is allowed
			// here.
			if (action == "CancellaRigenera" && Entity.GrigliaIsReadOnly == true)
				return false;

			return true;
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Ok":
					Confirm();
					break;
				case "Cancel":
					Entity.RegistrazioniModificate = null;
					break;
				case "CancellaRigenera":

					RegistrazioniMargineGlobale reg = new RegistrazioniMargineGlobale();

					// A new list replaces the current rows, so every manual edit is discarded.
					Entity.RegistrazioniModificate = new ObservableList<RegistrazioniMargineGlobale>();

					foreach (var riga in Entity.RegistrazioniGenerate)
					{
						reg = new RegistrazioniMargineGlobale();

						// Each generated row maps Qta, TotaleVB and NumeroRiga to the matching
						// fields, and takes its competence date from the entity header.
						reg.Quantita = riga.Qta;
						reg.ImportoTotale = riga.TotaleVB;
						reg.IdRiga = riga.NumeroRiga;
						reg.DataCompetenzaIva = Entity.DataCompetenzaIva;
						reg.Descrizione = riga.Descrizione;


						if (Entity.TipoRegistroIva == TipoRegistro.Vendite)
						{
							// For sales, the scorporo code is the CodIvaScorporoBeniUsati of the
							// generated row's VAT rate.
							reg.CodIvaScorporo = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, riga.CodiceIva).CodIvaScorporoBeniUsati;
						}

						Entity.RegistrazioniModificate.Add(reg);

					}

					Entity.Manuali = false;

					break;
			}

			base.OnAction(action);
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			Entity.Manuali = true;
		}

		#endregion

		#region Methods
		private void Confirm()
		{
			// The entity itself becomes the result, so the caller receives the edited
			// RegistrazioniModificate and the Manuali flag.
			Entity.Result = Entity;
		}
		#endregion
	}
}
