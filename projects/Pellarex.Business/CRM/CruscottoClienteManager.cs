/*
 * Drives the customer dashboard screen on top of the shared counterparty dashboard. It sets up the
 * unpaid-bills grid, the linked-due-dates detail and the customer lookup, then hides containers
 * and discount columns based on the loaded entity. After a load, visibility flags decide which
 * sections are hidden. A customer change pulls currency and company name from the customer
 * registry. Actions open related dashboards or the card of an unpaid-bill document, and unknown
 * actions fall through to the base manager.
 */
namespace Pellarex.CRM
{
  using System.Collections.Generic;
  using Pellarex.Common;
  using Pellarex.Enum;
  using Pellarex.EstroAF;

  public class CruscottoClienteManager : CruscottoControparteManager
  {
    /// <summary>
    /// Set to true only while OnDataLoaded runs, around the base load and the visibility pass, and
    /// reset to false afterwards.
    /// </summary>
    private bool mFirstTime;

    /// <summary>
    /// Uses a direct cast, so a stored entity of another type fails here instead of yielding null
    /// as an as-cast would.
    /// </summary>
    public CruscottoClienteEntity Entity
    {
      get { return (CruscottoClienteEntity)this.mEntity; }
    }

    public ListViewControlDescriptor DettaglioEffettiInsoluti { get; set; }
    public CruscottoClienteManager()
    {
    }

    public override void OnInit()
    {
      // Base initialisation runs first, so the settings below are applied on top of it.
      base.OnInit();

      this.DettaglioEffettiInsoluti.AllowFilterBar = true;
      // Names the detail card to open from the documents-with-due-dates grid, and the callback
      // below supplies the entity that card opens with.
      this.DettaglioTesteDocumentiConScadenze.DetailItemName = "ScadenzeCollegate";
      this.DettaglioTesteDocumentiConScadenze.OnDetailGetEntity = this.DettaglioTesteDocumentiConScadenze_OnDetailGetEntity;
      this.IdAnagrafica.ViewName = "AnagraficaClienti";
    }

    protected override void OnDataLoaded()
    {
      this.mFirstTime = true;
      // The base load runs before the visibility pass, so ImpostaVisibilitaDynamic reads the
      // DictItemVisibility flags of the freshly loaded entity.
      base.OnDataLoaded();

      this.ImpostaVisibilitaDynamic();
      this.mFirstTime = false;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      if (e.Property == "IdAnagrafica")
      {
        // A new customer id refreshes the fields copied from the customer registry.
        this.OnDataChanged_IdAnagrafica();
      }
    }

    protected override MessageList OnBeforeAction(string action)
    {
      return base.OnBeforeAction(action);
    }

    protected override void OnAction(string action)
    {
      ParametriAperturaCruscottoGestioneAssistenza param;
      switch (action)
      {
        case "CMVisualizzaDocumentoEffettiInsoluti":
          this.VisualizzaDocumentoEffettiInsoluti();
          break;
        case "CruscottoGestioneAssistenza":
        case "CruscottoContratti":
          // Both dashboards receive the same parameters: the current customer and the period from
          // DataInizio to DataFine. Only the target view name differs.
          param = new ParametriAperturaCruscottoGestioneAssistenza();
          param.IdAnagrafica = this.Entity.IdAnagrafica;
          param.DataInizio = this.Entity.DataInizio;
          param.DataFine = this.Entity.DataFine;

          if (action == "CruscottoContratti")
          {
            this.ClientCommand.ShowDataView("CruscottoContratti", null, param, null);
            break;
          }

          this.ClientCommand.ShowDataView("CruscottoGestioneAssistenza", null, param, null);
          break;
        default:
          base.OnAction(action);
          break;
      }
    }

    /// <summary>
    /// Hides the four discount columns on three grids, then shows back the first
    /// NumeroScontiVendite of them. With NumeroScontiVendite = 2, Sconto1 and Sconto2 are visible
    /// and Sconto3 and Sconto4 stay hidden. With 0, all four stay hidden.
    /// </summary>
    protected override void ImpostaVisibilitaColonne()
    {
      base.ImpostaVisibilitaColonne();

      for (int i = 1; i <= 4; i++)
      {
        this.DettaglioTesteDocumentiConScadenzeSoloRighe.HiddenColumns.Add("Sconto" + i);
      }

      for (int i = 1; i <= 4; i++)
      {
        this.DettaglioDocumentiSoloRighe.HiddenColumns.Add("Sconto" + i);
      }

      for (int i = 1; i <= 4; i++)
      {
        this.DettaglioPrezziArticoli.HiddenColumns.Add("Sconto" + i);
      }

      // Re-shows only the discount columns the sales configuration uses, on each of the three
      // grids in turn.
      for (int i = 1; i <= this.Entity.NumeroScontiVendite; i++)
      {
        this.DettaglioTesteDocumentiConScadenzeSoloRighe.HiddenColumns.Remove("Sconto" + i);
      }

      for (int i = 1; i <= this.Entity.NumeroScontiVendite; i++)
      {
        this.DettaglioDocumentiSoloRighe.HiddenColumns.Remove("Sconto" + i);
      }

      for (int i = 1; i <= this.Entity.NumeroScontiVendite; i++)
      {
        this.DettaglioPrezziArticoli.HiddenColumns.Remove("Sconto" + i);
      }
    }

    /// <summary>
    /// After the base reset, also sets every customer-specific detail list listed here on the
    /// entity to null.
    /// </summary>
    protected override void AzzeraTmpDynamic()
    {
      base.AzzeraTmpDynamic();
      this.Entity.DettaglioDDTEmessi = null;
      this.Entity.DettaglioDDTEmessiRighe = null;
      this.Entity.DettaglioDDTRicevutiCliente = null;
      this.Entity.DettaglioDDTRicevutiClienteRighe = null;
      this.Entity.DettaglioEffettiInsoluti = null;
      this.Entity.DettaglioFattureEmesse = null;
      this.Entity.DettaglioFattureEmesseRighe = null;
      this.Entity.DettaglioNoteCreditoEmesse = null;
      this.Entity.DettaglioNoteCreditoEmesseRighe = null;
      this.Entity.DettaglioOfferteVendita = null;
      this.Entity.DettaglioOfferteVenditaRighe = null;
      this.Entity.DettaglioOrdiniCliente = null;
      this.Entity.DettaglioOrdiniClienteRighe = null;
      this.Entity.DettaglioRicevuteFiscali = null;
      this.Entity.DettaglioRicevuteFiscaliRighe = null;
      this.Entity.DettaglioSolleciti = null;
      this.Entity.DettaglioPNDocumentoFatture = null;
      this.Entity.DettaglioPNDocumentoNoteCredito = null;
    }

    /// <summary>
    /// Maps each false visibility flag to the containers it hides. The method only adds to
    /// HiddenContainers and never removes from it.
    /// </summary>
    private void ImpostaVisibilitaDynamic()
    {
      // Posted and provisional document journal entries each hide two containers, one for issued
      // invoices and one for issued credit notes.
      if (this.Entity.DictItemVisibility["PrimeNoteDocumenti"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("PNDocumentoFE");
        this.DynamicContainers.HiddenContainers.Add("PNDocumentoNCE");
      }

      if (this.Entity.DictItemVisibility["PrimeNoteContabili"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("PNContabili");
      }

      if (this.Entity.DictItemVisibility["PrimeNoteDocumentiProvv"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("PNDocumentoFEProvv");
        this.DynamicContainers.HiddenContainers.Add("PNDocumentoNCEProvv");
      }

      if (this.Entity.DictItemVisibility["PrimeNoteContabiliProvv"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("PNContabiliProvv");
      }

      if (this.Entity.DictItemVisibility["DistintaEffetti"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("Effetti");
      }

      if (this.Entity.DictItemVisibility["GenerazioneSolleciti"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("Solleciti");
      }

      // The due-date containers are hidden only when all eight document and journal flags are
      // false. If any one of them is true, both stay visible.
      if ((this.Entity.DictItemVisibility["PrimeNoteDocumenti"] == false) &&
          (this.Entity.DictItemVisibility["PrimeNoteContabili"] == false) &&
          (this.Entity.DictItemVisibility["PrimeNoteDocumentiProvv"] == false) &&
          (this.Entity.DictItemVisibility["PrimeNoteContabiliProvv"] == false) &&
          (this.Entity.DictItemVisibility["OrdiniCliente"] == false) &&
          (this.Entity.DictItemVisibility["FattureEmesse"] == false) &&
          (this.Entity.DictItemVisibility["NoteAccreditoEmesse"] == false) &&
          (this.Entity.DictItemVisibility["RicevuteFiscali"] == false))
      {
        this.DynamicContainers.HiddenContainers.Add("Scadenze");
        this.DynamicContainers.HiddenContainers.Add("ScadenzeProvvisorie");
      }

      if (this.Entity.DictItemVisibility["OfferteVendita"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("OfferteVendita");
      }

      if (this.Entity.DictItemVisibility["OrdiniCliente"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("OrdiniCliente");
      }

      if (this.Entity.DictItemVisibility["DdtEmessi"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("DDTEmessi");
      }

      if (this.Entity.DictItemVisibility["FattureEmesse"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("FattureEmesse");
      }

      if (this.Entity.DictItemVisibility["NoteAccreditoEmesse"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("NoteCreditoEmesse");
      }

      if (this.Entity.DictItemVisibility["RicevuteFiscali"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("RicevuteFiscali");
      }

      if (this.Entity.DictItemVisibility["DdtRicevutiDaCliente"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("DDTRicevutiCliente");
      }

      // Price and customer-item containers are hidden only when all eleven flags are false: the
      // eight above plus stock movements, issued delivery notes and delivery notes received from
      // the customer.
      if ((this.Entity.DictItemVisibility["PrimeNoteDocumenti"] == false) &&
          (this.Entity.DictItemVisibility["PrimeNoteContabili"] == false) &&
          (this.Entity.DictItemVisibility["PrimeNoteDocumentiProvv"] == false) &&
          (this.Entity.DictItemVisibility["PrimeNoteContabiliProvv"] == false) &&
          (this.Entity.DictItemVisibility["OrdiniCliente"] == false) &&
          (this.Entity.DictItemVisibility["FattureEmesse"] == false) &&
          (this.Entity.DictItemVisibility["NoteAccreditoEmesse"] == false) &&
          (this.Entity.DictItemVisibility["RicevuteFiscali"] == false) &&
          (this.Entity.DictItemVisibility["MovimentiMagazzino"] == false) &&
          (this.Entity.DictItemVisibility["DdtEmessi"] == false) &&
          (this.Entity.DictItemVisibility["DdtRicevutiDaCliente"] == false))
      {
        this.DynamicContainers.HiddenContainers.Add("PrezziArticoli");
        this.DynamicContainers.HiddenContainers.Add("ArticoliCliente");
      }

      if (this.Entity.DictItemVisibility["MovimentiMagazzino"] == false)
      {
        this.DynamicContainers.HiddenContainers.Add("MovimentiMagazzino");
      }
    }

    /// <summary>
    /// Looks up the customer registry record for the new IdAnagrafica and copies its currency and
    /// company name onto the dashboard entity.
    /// </summary>
    private void OnDataChanged_IdAnagrafica()
    {
      var entity = AlbeTorCommon.GetAnagraficaCliente(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
      this.Entity.Divisa = entity.Divisa;
      this.Entity.RagioneSociale = entity.RagioneSociale;
    }

    /// <summary>
    /// Opens the card of the selected unpaid-bill row, with the item name derived from its document
    /// type. Only collection lists, payroll documents and provisional due dates open a card. Other
    /// types, or no selected row, do nothing.
    /// </summary>
    private void VisualizzaDocumentoEffettiInsoluti()
    {
      var m = this.DettaglioEffettiInsoluti.CurrentItem as TestaEffettiInsolutiCruscottoCliente;
      if (m != null)
      {
        if (m.TipoDocumento == TipologiaDocumento.DistintaIncassi)
        {
          this.ClientCommand.ShowActiveCard(ItemName.GetItemName(TipologiaDocumento.DistintaIncassi), m.IdDocumento);
        }
        else if (m.TipoDocumento == TipologiaDocumento.PagheFD)
        {
          this.ClientCommand.ShowActiveCard(ItemName.GetItemName(TipologiaDocumento.PagheFD), m.IdDocumento);
        }
        else if (m.TipoDocumento == TipologiaDocumento.ScadenzeProvvisorie)
        {
          this.ClientCommand.ShowActiveCard(ItemName.GetItemName(TipologiaDocumento.ScadenzeProvvisorie), m.IdDocumento);
        }
      }
    }

    /// <summary>
    /// Builds the linked due-dates entity for the selected document row, from its IdDocumento and
    /// the passive-cycle document family. It loads the entity through the server command and hands
    /// it to the detail card being opened.
    /// </summary>
    private void DettaglioTesteDocumentiConScadenze_OnDetailGetEntity(OpenDetailArg arg)
    {
      var param = new ScadenzeCollegateParamEntity((this.DettaglioTesteDocumentiConScadenze.CurrentItem as TestaDocumentoCommonCruscottoControparte).IdDocumento, TipoFamigliaDocumento.CicloPassivo);
      var entity = this.mServerCommand.GetEntity<ScadenzeCollegateEntity>("ScadenzeCollegate", param);
      arg.InputEntity = entity;
    }
  }
}
