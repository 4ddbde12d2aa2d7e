/*
 * Manages the editing form for a purchase-side delivery document received from a customer, on top
 * of DocumentoAcquistoManager. It supplies the customer registry view, the print item and a typed
 * row factory, then adjusts the inherited field descriptors at init and after each data load. The
 * document number is requested only when the Bollettario changes on a new document. The row types
 * offered follow the property's ContoLavoro flag and are recomputed whenever CodProprieta changes.
 * On save, warehouse movements are requested only when the rows include warehouse lines.
 */
#region Using

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Pellarex.Enum;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.EstroAF.Factories;
using Pellarex.Vendite;

#endregion

namespace Pellarex.Acquisti
{
	/// <summary>Manager for 'DDTRicevutoDaClienteManager' View
	/// <para>type: Document</para>
	/// </summary>
	/// <conceptualSchemaGenerator Id="4cb632d2-4f07-4edb-a42a-459c2c78ebc3" Sign="310e1f005ffd2f1f1d325fb1b9cec3cdd8e86499" TimeStamp="11-11-2021 10:41:44" />
	public class DDTRicevutoDaClienteManager : DocumentoAcquistoManager
	{
		/// <summary>Costruttore</summary>
		public DDTRicevutoDaClienteManager()
			: base()
		{
		}

		/// <summary>Get Riferimento alla proprietÓ documento</summary>
		protected override string GetViewNameProprietaDocumento => "ProprietaDdtRicevutiDaCliente";

		/// <summary>NomeVista Anagrafica</summary>
		/// <conceptualSchemaGenerator Id="463fa638-b675-4e9a-8862-2df9244abf12" Sign="00eac67ad0e78e716847e663c75d1b19ab20b8c4" TimeStamp="11-11-2021 10:41:44" />
		protected override string GetViewNameAnagrafica => "AnagraficaClienti";

		/// <summary>NomeVista Stampa</summary>
		/// <conceptualSchemaGenerator Id="04291807-9f99-4649-a870-985902789bb8" Sign="338fc9c685cae283310b6ac2809f3ac2ace96f58" TimeStamp="11-11-2021 10:41:44" />
		protected override string GetItemNameStampa => "RptStampaDDTRicevutiDaCliente";

		/// <summary>Nuova riga tipizzata</summary>
		/// <conceptualSchemaGenerator Id="5175bbf0-e118-4978-8cbf-d63acf1fd1f9" Sign="95a8d6164ac10724e9b1c70857bc441a21776b3d" TimeStamp="11-11-2021 10:41:44" />
		protected override RigaDocumentoAcquisto CreateRiga()
		{
			// Every row added through the base manager has this concrete type, so rows can be cast
			// to RigaDocumentoDDTRicevutoDaCliente.
			return new RigaDocumentoDDTRicevutoDaCliente();
		}

		/// <summary>Ottiene l'entitÓ specifica del manager</summary>
		/// <conceptualSchemaGenerator Id="e3f58f8e-ef57-480a-85b6-8a570508627e" Sign="6c78a42923ff00fac690c333c10e33057f26a2e6" TimeStamp="11-11-2021 10:41:44" />
		public new DDTRicevutoDaClienteEntity Entity => (DDTRicevutoDaClienteEntity)mEntity;

		/// <summary>Controllo codice CodBollettario</summary>
		/// <conceptualSchemaGenerator Id="50a406db-abf9-4ea2-8c06-a5e73a8b8f97" Sign="e899a3bfc6fd1b11bd0c4fa1283924d5188fff16" TimeStamp="11-11-2021 10:41:44" />
		public CodeControlDescriptor CodBollettario { get; protected set; }

		/// <summary>OnInit</summary>
		/// <conceptualSchemaGenerator Id="e7562f63-f790-4cc5-a169-0ca056157804" Sign="1155e8150cf439a9cb176b86a8a3aa42bb4c3c85" TimeStamp="11-11-2021 10:41:44" />
		public override void OnInit()
		{
			// Base initialization runs first, so the assignments below override whatever it set on
			// these descriptors.
			base.OnInit();
			// The filter limits the bollettario browser to the year of the registration date; see
			// CodBollettarioDescriptor_BrowserFilter.
			this.CodBollettario.BrowserFilter = this.CodBollettarioDescriptor_BrowserFilter;
			this.CodBollettario.ViewName = "CodBollettariAcquisto";
			// Bank lookup uses the customer banks view, since the counterparty here is a customer.
			this.IdBanca.ViewName = "BancheClienti";
			this.ContoClienteFornitore.Description = "Conto Clienti";
		}

		/// <summary>OnDataLoaded</summary>
		/// <conceptualSchemaGenerator Id="52a3244a-a2ff-4648-8d92-ffd76213c596" Sign="033bff606f289211864b55c45bfb1907e3112246" TimeStamp="11-11-2021 10:41:44" />
		protected override void OnDataLoaded()
		{
			// Base load runs first, so the read-only and hidden settings below are applied on top
			// of its defaults.
			base.OnDataLoaded();

			this.ImpostaVisibilitaCampiDDTRicevutoDaCliente();
			// Once a number is assigned the bollettario is locked, so the numbering series cannot
			// change under an existing number.
			this.CodBollettario.IsReadOnly = this.Entity.NumerazioneGiaAssegnata;
		}

		// Movimenti di magazzino dei prodotti per DDT Ricevuto
		protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			var p = base.ImpostaOperazioniDocumentiParamEntity();
			// The operation does not number the document; a new document gets its number from
			// GetNumeroDocumento when the Bollettario changes.
			p.NumeraDocumento = false;
			p.RegistraDocumento = true;
			p.StampaDocumento = false;
			// Warehouse registration is requested only when RigheMagazzinoPresenti reports
			// warehouse rows, so a document without them posts no movements.
			p.RegistraMagazzino = this.RigheMagazzinoPresenti();
			p.AggiornaValoriMagazzino = true;
			return p;
		}

		/// <summary>OnDataChanged</summary>
		/// <param name="e">Argomenti dell'evento DataChanged</param>
		/// <conceptualSchemaGenerator Id="bd5e0eb1-94cf-4538-af95-018b52c3964a" Sign="d7afa6765cb2caa80153ad80bac336d3b97d8188" TimeStamp="11-11-2021 10:41:44" />
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// For a document that is already saved (not Added), a Bollettario change does not
				// request a new number.
				case "Bollettario":
					// Codnsidero solo il cambio di Bollettario generato in automatico
					// per evitare na doppia richiesta al cambio dell'anno.
					if (this.Entity.EntityState == CardEntityState.Added)
						this.GetNumeroDocumento();
					break;
			}
		}

		/// <conceptualSchemaGenerator Id="0cb5fdeb-4a62-479e-90fc-5d2042a018c2" Sign="965078cbfec47bb49613cdddb6f745e9c98a3cf1" TimeStamp="11-11-2021 10:41:44" />
		protected override void OnDataChanged_CodProprieta(DataChangedEventArgs e)
		{
			base.OnDataChanged_CodProprieta(e);

			// Row-type visibility depends on the property, so it is recomputed each time the
			// property code changes.
			this.ImpostaVisibilitaColonneMagazzinoSulleRighe();
		}

		/// <summary>Mostra o nasconde i tipi riga in base al conto lavoro della proprietà documento</summary>
		protected override void ImpostaVisibilitaColonneMagazzinoSulleRighe()
		{
			base.ImpostaVisibilitaColonneMagazzinoSulleRighe();

			// The ContoLavoro flag picks between two sets of row types; each branch both adds and
			// removes, so switching the property back and forth leaves only the matching set
			// visible.
			if (this.Entity.ProprietaAcquistoEDI.ContoLavoro)
			{
				// With ContoLavoro, item, service and cost rows are hidden and the three
				// ContoLavoro row types are shown.
				this.RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Articolo);
				this.RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Servizio);
				this.RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Costo);
				this.RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.MateriaPrimaContoLavoro);
				this.RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.ProdottoContoLavoro);
				this.RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.LavorazioneContoLavoro);
			}
			else
			{
				// Without ContoLavoro, item and service rows are shown; Costo stays hidden in both
				// branches.
				this.RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.Articolo);
				this.RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.Servizio);
				this.RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Costo);
				this.RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.MateriaPrimaContoLavoro);
				this.RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.ProdottoContoLavoro);
				this.RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.LavorazioneContoLavoro);
			}
		}

		/// <summary>Imposta i filtri a DB per GetDefaultNextValue della Tabella NumeriDocumenti</summary>
		/// <param name="filters">Parametri per filtrare il database sui valori di GetDefaultNextValue</param>
		/// <conceptualSchemaGenerator Id="4797b3ea-b227-4bee-bb31-f4e7861a4dc5" Sign="cd8aeab6645770e9dec334e289c91420190dc458" TimeStamp="11-11-2021 10:41:44" />
		private void CodBollettarioDescriptor_BrowserFilter(BrowserFilterArg filters)
		{
			// With an entity the year comes from its registration date, otherwise from the
			// application date; a registration date in year N yields the filter Anno = N.
			if (this.Entity != null)
				filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, this.Entity.DataRegistrazione.Year));
			else
				filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
		}


		/// <summary>Modifica la visibilitÓ di campi specifici del documento</summary>
		/// <conceptualSchemaGenerator Id="9fb4c319-8bfd-471f-8956-3060f9a51b58" Sign="4401b019ffc55a7fafc6835a6bee4422d55b2cc5" TimeStamp="11-11-2021 10:41:44" />
		private void ImpostaVisibilitaCampiDDTRicevutoDaCliente()
		{
			// Order-related dates and status are read-only on this document.
			this.DataEvasione.IsReadOnly = true;
			this.DataEvasioneRichiesta.IsReadOnly = true;
			this.StatoOrdine.IsReadOnly = true;

			// Options are hidden by entity property name via nameof, so a renamed property stays
			// in step with these lists.
			this.OperazioniDocumento.HiddenValues.Add(nameof(this.Entity.Registrato));
			this.OperazioniDocumento.HiddenValues.Add(nameof(this.Entity.Emesso));

			// Follow-up invoice and accompanying-document options are hidden.
			this.OpzioniContabili.HiddenValues.Add(nameof(this.Entity.SegueFattura));
			this.OpzioniContabili.HiddenValues.Add(nameof(this.Entity.Accompagnatoria));

			// Manual and modified maturity options are hidden.
			this.OpzioniScadenze.HiddenValues.Add(nameof(this.Entity.ScadenzeManuali));
			this.OpzioniScadenze.HiddenValues.Add(nameof(this.Entity.ScadenzeModificate));

			// All Intrastat options are hidden; the Intra reason code is also made read-only
			// below.
			this.OpzioniIntrastat.HiddenValues.Add(nameof(this.Entity.Intrastat));
			this.OpzioniIntrastat.HiddenValues.Add(nameof(this.Entity.NoIntraBis));
			this.OpzioniIntrastat.HiddenValues.Add(nameof(this.Entity.NoIntraQuater));

			// Reverse charge, deferred VAT and self-invoice options are hidden as well.
			this.OpzioniContabili.HiddenValues.Add(nameof(Entity.ReverseCharge));
			this.OpzioniContabili.HiddenValues.Add(nameof(Entity.IvaEsigibilitaDifferita));
			this.OpzioniContabili.HiddenValues.Add(nameof(Entity.GeneraAutofattura));

			// Intra reason, both bank fields and the invoice address can be seen but not edited.
			this.CodCausaleIntra.IsReadOnly = true;
			this.IdBanca.IsReadOnly = true;
			this.IdBancaDitta.IsReadOnly = true;
			this.idIndirizzoFattura.IsReadOnly = true;

			this.RigheDocumento_TipoRiga.HiddenValues.Add("5");
		}
	}
}
