/*
 * Manages a family's attribute rows. When a row's category changes, its descriptive fields are
 * filled from the attribute that AlbeTorCommon returns, or reset when the category is cleared.
 * Once the family is in use, Obbligatorio cannot be edited on any row. Rows counted at load time
 * cannot change category or be deleted. OnDataLoaded records that count in mNrRighe, and both grid
 * handlers compare NrRiga against it.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	public class FamigliaAttributiManager : UIManagerBase
	{
		/// <summary>
		/// Number of rows present at load, recorded only when the family is in use. Otherwise it
		/// keeps its previous value, which the handlers ignore because they check
		/// FamigliaUtilizzata first.
		/// </summary>
		private int mNrRighe;

		private CardCommand mServerCommand;

		/// <summary>
		/// Ritorna l'entità di riferimento
		/// </summary>
		public FamigliaAttributiEntity Entity
		{
			get
			{
				return mEntity as FamigliaAttributiEntity;
			}
		}

		/// <summary>
		/// Elenco delle righe
		/// </summary>
		public GridControlDescriptor RigheFamigliaAttributi { get; protected set; }

		/// <summary>
		/// Categoria attributo che appartiene ad una famiglia
		/// </summary>
		public CodeControlDescriptor CodiceCategoriaAttributo { get; protected set; }

		/// <summary>
		/// Costruisce una nuova istanza della classe FamigliaAttributiManager
		/// </summary>
		public FamigliaAttributiManager()
			: base()
		{

		}

		/// <inheritdoc/>
		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();
			CodiceCategoriaAttributo.ViewName = "AnagraficaAttributi";
			RigheFamigliaAttributi.BeforeDataEdit = new Action<BeforeDataEditArg>(RigheFamigliaAttributi_BeforeDataEdit);
			RigheFamigliaAttributi.BeforeDelete = RigheFamigliaAttributi_BeforeDelete;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			if (Entity.FamigliaUtilizzata)
			{
				// Example: with 4 rows loaded, mNrRighe is 4, and a row with NrRiga 5 passes both
				// the edit and delete checks.
				mNrRighe = Entity.RigheFamigliaAttributi.Count;
			}
		}

		/// <inheritdoc/>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			if (e.Property == nameof(RigaFamigliaAttributi.CategoriaAttributo))
			{
				var riga = e.CurrentItem as RigaFamigliaAttributi;
				if (!string.IsNullOrWhiteSpace(riga.CategoriaAttributo))
				{
					// Copies Descrizione, TipoDato, Tabellato and ViewName from the attribute and
					// leaves Obbligatorio unchanged. Clearing the category resets all five fields
					// to defaults instead.
					var x = AlbeTorCommon.GetAttributo(mServerCommand.AlbeTor, riga.CategoriaAttributo);
					riga.Descrizione = x.Descrizione;
					riga.TipoDato = x.TipoDato;
					riga.Tabellato = x.Tabellato;
					riga.ViewName = x.ViewName;
				}
				else
				{
					riga.Descrizione = "";
					riga.TipoDato = TipoDatoAttributo.String;
					riga.Tabellato = false;
					riga.Obbligatorio = false;
					riga.ViewName = "";
				}
			}
		}

		private void RigheFamigliaAttributi_BeforeDataEdit(BeforeDataEditArg e)
		{
			var riga = e.CurrentItem as RigaFamigliaAttributi;
			switch (e.Property)
			{
				case "Obbligatorio":
					// Both checks run in turn. When both apply, the family-in-use message
					// overwrites the boolean one.
					if (riga.TipoDato == TipoDatoAttributo.Boolean)
						e.CancelMessage = new TextItem("Un attributo booleano non può essere obbligatorio");
					if (Entity.FamigliaUtilizzata)
						e.CancelMessage = new TextItem("Impossibile modificare, famiglia associata ad almeno un articolo");
					break;
				case "CategoriaAttributo":
					// Blocks only the original rows, so rows added after load can still change
					// category.
					if (Entity.FamigliaUtilizzata && riga.NrRiga <= mNrRighe)
					{
						e.CancelMessage = new TextItem("Attributo non modificabile: famiglia associata ad almeno un articolo");
					}
					break;
			}
		}

		private void RigheFamigliaAttributi_BeforeDelete(BeforeDeleteArg e)
		{
			var riga = e.CurrentItem as RigaFamigliaAttributi;
			if (Entity.FamigliaUtilizzata && riga.NrRiga <= mNrRighe)
			{
				e.CancelMessage = new TextItem("Impossibile cancellare la riga, famiglia associata ad almeno un articolo");
			}
		}
	}
}
