/*
 * Manages the editing form for a distinta of bill collections or payments, keeping its number
 * consistent with the document type, date, class and fiscal year. OnInit creates the server
 * command used for numbering and fiscal-year lookups, and limits the class browser to the entity's
 * fiscal year. A change of class, or a call to ImpostaNumerazioneAutomatica, fetches a new number
 * from the server. After loading and after Insert or Modify, the class and number controls are
 * locked or unlocked according to the automatic numbering setting.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
	/// <summary>Shell del manager del modulo Distinte Incassi/Pagamenti effetti</summary>
	public class DistinteIncassiPagamentiEffettiManager : UIManagerBase
	{
		/// <summary>
		/// Created in OnInit; every numbering and fiscal-year lookup goes through it, so those
		/// lookups need OnInit to have run first.
		/// </summary>
		protected  ActiveCardCommand mServerCommand;

		#region Costruttore
		/// <inheritdoc />
		public  DistinteIncassiPagamentiEffettiManager()
		{
		}
		#endregion

		#region Properties
		/// <inheritdoc />
		 public new DistinteIncassiPagamentiEffettiEntity Entity => (DistinteIncassiPagamentiEffettiEntity)mEntity;

		/// <summary>Descrittore del controllo 'Classe'</summary>
		public CodeControlDescriptor ClasseNumerazione { get; protected set; }
		/// <summary>Descrittore del controllo 'Numero'</summary>
		public TextControlDescriptor Numero { get; protected set; }
		#endregion

		#region OnInit
		/// <inheritdoc />
		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<ActiveCardCommand>();

			this.ClasseNumerazione.BrowserFilter = this.ClasseNumerazione_BrowserFilter;
			this.ClasseNumerazione.ViewName = "NumerazioneDistinteIncassi";
		}

		/// <summary>
		/// Reads the fiscal year when the browser opens, so later changes to the entity's year are
		/// reflected.
		/// </summary>
		private void ClasseNumerazione_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.EsercizioDistintaEDI.CodiceEsercizio));
		}
		#endregion

		#region OnDataChanged
		/// <inheritdoc />
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case nameof(this.Entity.Classe):
					// The number depends on document type, date and the new class; an invalid
					// result leaves the previous NumeroDistinta in place.
					var tmpNumerazioneDocumento = this.mServerCommand.AlbeTor.GetNumerazioneDocumento(this.Entity.TipoDocumento, this.Entity.DataDistinta, TipoFamigliaDocumento.Distinte, TipoRegistro.Documenti, this.Entity.Classe);

					if (tmpNumerazioneDocumento.IsValid) this.Entity.NumeroDistinta = tmpNumerazioneDocumento.NumeroCompleto;
					break;
			}

			base.OnDataChanged(e);
		}

		#region Custom
		protected void ImpostaNumerazioneAutomatica()
		{
			// Stays 0 when there is no valid fiscal year, so renumbering runs whenever the
			// resolved year's code differs from this value.
			Int16 tmpCodiceEsercizio = 0;

			if (this.Entity.EsercizioDistintaEDI != null && this.Entity.EsercizioDistintaEDI.IsValid) tmpCodiceEsercizio = this.Entity.EsercizioDistintaEDI.CodiceEsercizio;

			// The year is looked up again when it is missing or invalid, or when DataDistinta
			// falls outside DataInizio..DataFine inclusive; for example, a year ending 31 December
			// with a date of 2 January triggers the lookup.
			if (this.Entity.EsercizioDistintaEDI == null || !this.Entity.EsercizioDistintaEDI.IsValid || this.Entity.DataDistinta.CompareTo(this.Entity.EsercizioDistintaEDI.DataInizio) < 0 || this.Entity.DataDistinta.CompareTo(this.Entity.EsercizioDistintaEDI.DataFine) > 0)
			{
				this.Entity.SetEsercizioDataDistinta(this.mServerCommand.AlbeTor.GetEsercizio(this.Entity.DataDistinta));
			}

			if (this.Entity.EsercizioDistintaEDI.CodiceEsercizio != tmpCodiceEsercizio)
			{
				// A blank class is sent as "0".
				var tmpNumerazioneDocumento = this.mServerCommand.AlbeTor.GetNumerazioneDocumento(this.Entity.TipoDocumento, this.Entity.DataDistinta, TipoFamigliaDocumento.Distinte, TipoRegistro.Documenti, string.IsNullOrWhiteSpace(this.Entity.Classe) ? 0.ToString() : this.Entity.Classe);

				if (!tmpNumerazioneDocumento.IsValid)
				{
					var tmpValidationMessages = new MessageList();
					tmpValidationMessages.Add(new MessageItem("Non è presente la numerazione per l'esercizio della data distinta", -1, MessageType.Error));

					this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), tmpValidationMessages);
				}

				// NumeroDistinta is assigned even when the numbering is invalid, after the user
				// has been warned.
				this.Entity.NumeroDistinta = tmpNumerazioneDocumento.NumeroCompleto;
			}
		}
		#endregion
		#endregion

		#region OnDataLoaded
		/// <inheritdoc />
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// With manual numbering the class is locked and the number is typed in; with automatic
			// numbering the number is read-only.
			if (!this.Entity.Impostazioni.NumerazioneAutomatica) this.ClasseNumerazione.IsReadOnly = true;
			this.Numero.IsReadOnly = this.Entity.Impostazioni.NumerazioneAutomatica;
		}
		#endregion

		#region OnAllowAction
		/// <inheritdoc />
		protected override bool OnAllowAction(string action)
		{
			// Duplicating a distinta is always refused, whatever the base class allows.
			if (action == "Duplicate") return false;

			return base.OnAllowAction(action);
		}
		#endregion

		#region OnAfterAction
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			switch (action)
			{
				case "Insert":
					// A new distinta can choose its class only under automatic numbering.
					this.ClasseNumerazione.IsReadOnly = !this.Entity.Impostazioni.NumerazioneAutomatica;
					break;
				case "Modify":
					// Once a distinta exists, its class can no longer change.
					this.ClasseNumerazione.IsReadOnly = true;
					break;
			}
		}
		#endregion
	}
}
