/*
 * Adapts the shared sales-document manager to issued invoices. It sets the customer lookup, locks
 * fields and numbering that no longer apply, and shows the prepaid-service row column only for
 * prepaid types other than material-prepaid and service orders. Actions pass through four stages:
 * OnAllowAction gates each command, OnBeforeAction returns the Intrastat pre-check, OnAction
 * dispatches to importers and dialogs, and OnAfterAction locks the Accompagnatoria option after a
 * DDT import. Column visibility is computed the same way on load and on a property-code change, so
 * both branches must be kept identical.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Vendite;

public class FatturaEmessaBaseManager : DocumentoVenditaManager
{
    protected override string GetViewNameAnagrafica => "AnagraficaClienti";

    public EstroAF.ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }

    public EstroAF.CodeControlDescriptor RigheDocumento_ServizioPrepagato { get; protected set; }

    public FatturaEmessaBaseManager()
    {
    }

    public override void OnInit()
    {
        base.OnInit();

        // The prepaid-service column browses services, and the attached filter narrows the choice
        // to services of the Detratto type.
        RigheDocumento_ServizioPrepagato.ViewName = "AnagraficaServizi";
        RigheDocumento_ServizioPrepagato.BrowserFilter = RigheDocumento_ServizioPrepagato_BrowserFilter;

    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();

        ImpostaVisibilitaCampiFatturaEmessa();

        //impedisco modifiche alla numerazione già assegnata
        SezionaleIva.IsReadOnly = Entity.NumerazioneGiaAssegnata;

        // Material-prepaid documents and service orders hide the prepaid-service column, and every
        // other type shows it again, so reloading a document of a different type restores the
        // column.
        if ((Entity.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.OrdineMaterialePrepagato) || (Entity.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.OrdineServizi))
        {
            RigheDocumento.HiddenColumns.Add(nameof(RigaDocumentoFatturaEmessa.ServizioPrepagato));
        }
        else
        {
            if (RigheDocumento.HiddenColumns.Contains(nameof(RigaDocumentoFatturaEmessa.ServizioPrepagato)))
                RigheDocumento.HiddenColumns.Remove(nameof(RigaDocumentoFatturaEmessa.ServizioPrepagato));
        }
    }

    /// <summary>
    /// Only Intrastat gets a pre-check, and its messages are returned in place of the base result,
    /// so base checks do not run for that action.
    /// </summary>
    protected override MessageList OnBeforeAction(string action)
    {
        switch (action)
        {
            case "Intrastat":
                return VerificaApriIntrastat();
        }

        return base.OnBeforeAction(action);
    }

    protected override void OnAction(string action)
    {
        // Base action handling runs first, then the invoice-specific commands below.
        base.OnAction(action);

        switch (action)
        {
            case "CastellettoIva":
                ApriCastellettoIva();
                break;

            case "ImportatoreOrdiniDaCliente":
                // Every importer receives its own view name and the document type it pulls from,
                // always with false as the third argument.
                ApriImportatore("ImportatoreOrdiniDaCliente", TipologiaDocumento.OrdineDaCliente, false);
                break;

            case "ImportatoreDDTEmessi":
                ApriImportatore("ImportatoreDDTEmessi", TipologiaDocumento.DDTEmesso, false);
                break;


            case "ImportatoreFattureEmesseProvvisorie":
                ApriImportatore("ImportatoreFattureEmesseProvvisorie", TipologiaDocumento.FatturaEmessaProvvisoria, false);
                break;

            case "ImportatoreNoteCreditoEmesse":
                ApriImportatore("ImportatoreNoteCreditoEmesse", TipologiaDocumento.NotaDiCreditoEmessa, false);
                break;

            case "Intrastat":
                ApriIntrastat();
                break;

            case "CMGeneraRigheDetratto":                
                            InserisciRigheDetratto();
                break;
        }
    }

    protected override void OnAfterAction(string action)
    {
        // Once a header-imported document holds evasion details linked to issued DDTs, the
        // Accompagnatoria accounting option is made read-only.
        if (action == "ImportatoreDDTEmessi")
        {
            if (Entity.TestaImportata)
            {
                if (Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == TipologiaDocumento.DDTEmesso).Count() > 0)
                {
                    OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
                }
            }
        }
        base.OnAfterAction(action);
    }

    protected override bool OnAllowAction(string action)
    {
        switch (action)
        {
            case "ImportatoreFattureEmesseProvvisorie":
                // Provisional invoices can be imported only into a document that is not itself
                // provisional and whose header was not already imported.
                return base.OnAllowAction(action) && !Entity.TestaImportata && !Entity.Provvisoria;

            case "ImportatoreOrdiniDaCliente":
                return base.OnAllowAction(action) && EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.OrdiniCliente);

            case "ImportatoreDDTEmessi":

                // A DDT import is allowed on a non-accompanying invoice, or on an accompanying one
                // only when the EDI sales properties permit it.
                return base.OnAllowAction(action) && (!Entity.Accompagnatoria || Entity.ProprietaVenditaEDI.PermettiImportazioneDDTInFatturaAccompagnatoria);

            // This case and the SK row-type cases ignore base.OnAllowAction. Every condition must
            // hold, so a modified issued invoice with OrdineServiziPrepagati whose only serviced
            // row is deleted returns false.
            case "CMGeneraRigheDetratto":
                if (Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa &&
                    (Entity.EntityState == EstroAF.CardEntityState.Modified || Entity.EntityState == EstroAF.CardEntityState.Added))

                    if (Entity.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.OrdineServiziConDetratto ||
                        Entity.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.OrdineServiziPrepagati)
                        if (Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.State != EstroAF.EntityState.Deleted && !string.IsNullOrWhiteSpace(a.ServizioPrepagato)).ToList().Count > 0)
                            return true;
                return false;

            // Omaggio rows are offered only on material-prepaid documents being edited or added.
            case "SKTipoRigaOmaggio":
                if (Entity.EntityState == EstroAF.CardEntityState.Modified || Entity.EntityState == EstroAF.CardEntityState.Added)
                    if (Entity.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.OrdineMaterialePrepagato)
                        return true;
                return false;

            case "SKTipoRigaArticolo":
                // Articolo rows are offered for every prepaid type except service orders.
                if (Entity.EntityState == EstroAF.CardEntityState.Modified || Entity.EntityState == EstroAF.CardEntityState.Added)
                    if (Entity.TipoDocumentoPrepagati != Enum.TipoOrdinePrepagati.OrdineServizi)
                        return true;
                return false;

            case "AllegaPDF":
                // Attaching a PDF also requires the document-management licence module.
                return base.OnAllowAction(action) && EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.GestioneDocumentale);

            default:
                return base.OnAllowAction(action);
        }
    }

    protected override void RigheDocumento_BeforeDataEdit(EstroAF.BeforeDataEditArg args)
    {
        // Rows flagged IsServizioDetratto accept edits only to Iva. Any other property is
        // cancelled with a message, returning before the base handler runs.
        if (args.CurrentItem is RigaDocumentoVendita rd)
        {
            EstroAF.TextItem msg = new EstroAF.TextItem("Riga non editabile");

            if (rd.IsServizioDetratto && args.Property != "Iva")
            {
                args.CancelMessage = msg;
                return;
            }
        }

        base.RigheDocumento_BeforeDataEdit(args);
    }

    protected override Common.OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
    {
        // Saving an issued invoice numbers and registers it, but neither prints it nor updates
        // warehouse values.
        var res = base.ImpostaOperazioniDocumentiParamEntity();

        res.NumeraDocumento = true;
        res.RegistraDocumento = true;
        res.StampaDocumento = false;

        res.AggiornaValoriMagazzino = false;
        // Warehouse registration needs a warehouse causale, warehouse rows and an accompanying
        // invoice, and no DDT-imported rows unless EDI allows them. For example, with DDT rows and
        // permission off, the result is false.
        res.RegistraMagazzino = !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) && RigheMagazzinoPresenti()
                                  && (!RigheImportateDDT() || Entity.ProprietaVenditaEDI.PermettiImportazioneDDTInFatturaAccompagnatoria)
                                  && Entity.Accompagnatoria;
                                  return res;
    }

    protected override void OnDataChanged_CodProprieta(EstroAF.DataChangedEventArgs e)
    {
        base.OnDataChanged_CodProprieta(e);

        // Kept identical to the check in OnDataLoaded, because a new property code can change the
        // prepaid type.
        if ((Entity.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.OrdineMaterialePrepagato) || (Entity.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.OrdineServizi))
        {
            RigheDocumento.HiddenColumns.Add(nameof(RigaDocumentoFatturaEmessa.ServizioPrepagato));
        }
        else
        {
            if (RigheDocumento.HiddenColumns.Contains(nameof(RigaDocumentoFatturaEmessa.ServizioPrepagato)))
                RigheDocumento.HiddenColumns.Remove(nameof(RigaDocumentoFatturaEmessa.ServizioPrepagato));
        }

        // Row type and product view are recomputed after the column change, so they follow the new
        // property.
        ImpostaTipoRiga();
        ImpostaViewNameProdotto(null);
    }

    #region metodi
    private void RigheDocumento_ServizioPrepagato_BrowserFilter(EstroAF.BrowserFilterArg filters)
    {
        // Adds an integer equality condition on TipoServizioPrepagato against the Detratto value.
        filters.Filters.Add(new EstroAF.DataParameter("TipoServizioPrepagato",
                                                      "TipoServizioPrepagato",
                                                      null,
                                                      EstroAF.DataType.Int,
                                                      EstroAF.Operator.Equal,
                                                      (int)Enum.TipoServizioPrepagato.Detratto));
    }


    private void ImpostaVisibilitaCampiFatturaEmessa()
    {
        // Order and DDT fields do not apply to an invoice and stay locked.
        CodTipologiaFat.IsReadOnly = true;
        DataEvasione.IsReadOnly = true;
        DataEvasioneRichiesta.IsReadOnly = true;
        StatoOrdine.IsReadOnly = true;
        Priorita.IsReadOnly = true;
        OpzioniDDT.IsReadOnly = true;
        // Read-only accounting options are reset on every load, so subclasses and OnAfterAction
        // must add theirs again afterwards.
        OpzioniContabili.ReadonlyValues.Clear();
        // PA checks are editable only when the settings mark the customer as a public body.
        ControlliPA.IsReadOnly = !Entity.Impostazioni.IsEntePubblico;


    }

    #endregion metodi


}
