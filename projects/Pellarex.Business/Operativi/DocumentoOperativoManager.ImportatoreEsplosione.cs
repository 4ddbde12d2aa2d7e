/*
 * Drives the operative document editor: it sets which header fields are read-only for new and
 * edited documents and sets number formats from the document currency. It recomputes totals behind
 * a re-entry guard and stops property changes once real rows exist. It also opens the import,
 * notes-file and file or clipboard row-import dialogs, and fills the shared mParametriDistinta
 * object before loading a bill-of-materials explosion entity for a row. Rows picked in the
 * multiple-product dialog go through ImportaRigheDaFileAsync, which removes the row with id 0,
 * recomputes totals and runs server post-processing. ImpostaDocumentoInModifica must run before
 * ControlloRigheDocumentoProprieta, because it stores the property code that the check restores.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Scadenziario;
using Pellarex.Terzisti;
using Pellarex.Enum;
using Pellarex.Importatore;
using System;
using Pellarex.Qualita;

namespace Pellarex.Operativi
{
  public partial class DocumentoOperativoManager : UIManagerBase
  {
    /// <summary>
    /// The default payment is applied only when due dates are automatic, so manually entered due
    /// dates are kept. Totals are then recomputed without the check flag.
    /// </summary>
    protected void VerificaCondizionePagamento()
    {
      if (!this.Entity.ScadenzeManuali)
        this.SetDefaultPagamento();
      this.CalcolaTotali(false);
    }

    /// <summary>
    /// For a new document the property code stays editable while totals and stamp, collection and
    /// shipping charges are locked. Both Intrastat exclusion options are added to the read-only
    /// values.
    /// </summary>
    protected virtual void ImpostaNuovoDocumento()
    {
      this.CodProprieta.IsReadOnly = false;
      this.TotaliDocumento.IsReadOnly = true;
      this.SpeseBolli.IsReadOnly = true;
      this.SpeseIncasso.IsReadOnly = true;
      this.SpeseSpedizione.IsReadOnly = true;
      this.Acconto.IsReadOnly = false;
      // With a currency set, ImpostaCambio decides whether the exchange-rate field is editable.
      // Without one the rate stays locked.
      if (!string.IsNullOrWhiteSpace(this.Entity.Divisa))
        this.ImpostaCambio();
      else
        this.Fixing.IsReadOnly = true;
      this.Imballaggio.IsReadOnly = this.Entity.CodaDocumento.ImballaggioAutomatico;
      this.OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
      this.OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
      this.CodCausaleIntra.IsReadOnly = true;
      // Deposit-in-cash stays locked while VAT is payable on a deferred basis.
      this.AccontoInCassa.IsReadOnly = this.Entity.IvaEsigibilitaDifferita;
      this.ImpostaAbilitazioneCondizionePagamento();
      this.ImpostaAbilitazioneControparte();
    }

    /// <summary>
    /// For an existing document the property code is locked, and the stamp and collection charges
    /// open only when the document tail charges them.
    /// </summary>
    protected virtual void ImpostaDocumentoInModifica()
    {
      this.CodProprieta.IsReadOnly = true;
      this.TotaliDocumento.IsReadOnly = true;
      this.SpeseBolli.IsReadOnly = !this.Entity.CodaDocumento.AddebitaBolli;
      this.SpeseIncasso.IsReadOnly = !this.Entity.CodaDocumento.AddebitaSpeseIncasso;
      this.AbilitazioneSpeseSpedizione();
      // Acconto is first tied to AccontoInCassa. The automatic due-date closing check further down
      // runs later, so it can lock Acconto again even when AccontoInCassa is set.
      this.Acconto.IsReadOnly = !this.Entity.AccontoInCassa;
      if (this.Entity.IvaEsigibilitaDifferita)
      {
        this.AccontoInCassa.IsReadOnly = true;
        this.DataIva.IsReadOnly = true;
      }
      else
      {
        this.AccontoInCassa.IsReadOnly = false;
        this.DataIva.IsReadOnly = false;
      }
      if (this.Entity.Impostazioni.ChiusuraAutomaticaScadenze)
        this.Acconto.IsReadOnly = true;
      this.CodCausaleIntra.IsReadOnly = !this.Entity.Intrastat;
      if (!string.IsNullOrWhiteSpace(this.Entity.Divisa))
        this.ImpostaCambio();
      else
        this.Fixing.IsReadOnly = true;
      // This value is set again by ImpostaAbilitazioneCondizionePagamento at the end of the
      // method, which adds further locking conditions to the same two.
      this.CodPagamento.IsReadOnly = this.Entity.ScadenzeManuali || this.Entity.EsistonoScadenzeInDistinta;
      this.Imballaggio.IsReadOnly = this.Entity.CodaDocumento.ImballaggioAutomatico;
      // Saves the current property code so ControlloRigheDocumentoProprieta can restore it if a
      // change is refused.
      this.mOldProprieta = this.Entity.CodiceProprieta;
      if (string.IsNullOrWhiteSpace(this.Entity.NumeroDocumento))
      {
        // Production, internal and material-request documents keep an empty number. Every other
        // type gets the proposed number when none is set.
        switch (this.Entity.TipoDocumento)
        {
          case TipologiaDocumento.OrdineProduzione:
          case TipologiaDocumento.RichiestaRifornimentoInterno:
          case TipologiaDocumento.OrdineInterno:
          case TipologiaDocumento.GiroVaglia:
          case TipologiaDocumento.RichiestaMateriale:
            break;
          default:
            this.Entity.NumeroDocumento = this.Entity.NumeroDocumentoProposto;
            break;
        }
      }
      this.ImpostaAbilitazioneCondizionePagamento();
      this.ImpostaAbilitazioneControparte();
    }

    /// <summary>
    /// Runs only with manual due dates and a changed counterparty. For example, oldValue 12 and a
    /// current IdAnagrafica of 15 set every opening due date to 15, while an unchanged 12 leaves
    /// them alone.
    /// </summary>
    protected void AggiornaAnagraficaScadenze(int oldValue)
    {
      if (!this.Entity.ScadenzeManuali || this.Entity.IdAnagrafica == oldValue)
        return;
      this.Entity.ScadenzeApertura.ForEach(s => s.IdAnagrafica = this.Entity.IdAnagrafica);
    }

    /// <summary>
    /// The exchange rate can be edited only when the document currency differs from the base
    /// currency. Then currency, unit value, discount amount and value-discount formats all come
    /// from the document currency, with unit value using its own format.
    /// </summary>
    protected void ImpostaCambio()
    {
      if (this.Entity.Divisa == this.Entity.ValutaBase.Divisa)
        this.Fixing.IsReadOnly = true;
      else
        this.Fixing.IsReadOnly = false;
      try
      {
        this.FormatInfoList["Valuta"] = this.Entity.ValutaDocumento.FormatInfoValuta;
        this.FormatInfoList["ValoreUnitario"] = this.Entity.ValutaDocumento.FormatInfoValoreUnitario;
        this.FormatInfoList["ImportoSconto"] = this.Entity.ValutaDocumento.FormatInfoValuta;
        this.FormatInfoList["ScontoAValore"] = this.Entity.ValutaDocumento.FormatInfoValuta;
      }
      catch (Exception ex)
      {
        // The currency symbol is attached as debug data and the exception is rethrown unchanged,
        // so callers still see the failure.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.AppendLine("Simbolo " + this.Entity.ValutaDocumento.Simbolo);
        ex.AddDebugData(stringBuilder.ToString());
        throw;
      }
    }

    protected virtual void ImpostaAbilitazioneCondizionePagamento()
    {
      // Because && binds tighter than ||, the code is locked when due dates have linked closings,
      // or when the register is VAT and the EDI accounting causal has VAT counterparty type, or
      // when due dates are manual, or when due dates are already in a bill list.
      this.CodPagamento.IsReadOnly = UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura) || this.Entity.TipoRegistro == TipoRegistro.IVA && this.Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.IVA || this.Entity.ScadenzeManuali || this.Entity.EsistonoScadenzeInDistinta;
    }

    protected virtual void ImpostaAbilitazioneControparte()
    {
      // The counterparty is locked once the opening due dates have linked closings.
      this.IdAnagrafica.IsReadOnly = UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura);
    }

    /// <summary>
    /// Compares against the property code saved by ImpostaDocumentoInModifica. Rows of type Nota do
    /// not count, so a document holding only notes may still change property.
    /// </summary>
    protected bool ControlloRigheDocumentoProprieta(DataChangedEventArgs e)
    {
      bool flag = true;
      if (this.Entity.CodiceProprieta != this.mOldProprieta && this.Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where<RigaDocumentoOperativo>(a => a.TipoRiga != TipoRigaDocumento.Nota).Count<RigaDocumentoOperativo>() > 0)
      {
        // The user is warned and the property code is set back to the saved value. The method then
        // returns false so the caller can stop.
        MessageList messageList = new MessageList();
        messageList.Add(new MessageItem("Non è possibile modificare la proprietà in quanto sono già state inserite delle righe documento", -1));
        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), messageList);
        this.Entity.CodiceProprieta = this.mOldProprieta;
        flag = false;
      }
      return flag;
    }

    /// <summary>
    /// mInCalcolaTotali stops re-entry, so a nested call made while totals are being computed
    /// returns at once without recomputing.
    /// </summary>
    protected void CalcolaTotali(bool check)
    {
      if (this.mInCalcolaTotali)
        return;
      this.mInCalcolaTotali = true;
      this.Entity.CalcolaTotali(check);
      // Exceeding the maximum number of VAT rates shows a warning only. The method carries on to
      // the preferential-tax and due-date steps.
      if (this.Entity.AliquoteSuperate)
      {
        MessageList messageList = new MessageList();
        messageList.Add(new MessageItem("Attenzione! E' stato superato il numero massimo di aliquote iva.", -1));
        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), messageList);
        this.mInCalcolaTotali = false;
      }
      // Stored preferential-tax data is cleared when the document is under preferential tax and
      // the data was not edited on a row.
      if (this.Entity.FiscalitaAgevolata && this.Entity.DatiFiscalitaAgevolata != null && !this.Entity.DatiFiscalitaAgevolata.RigaModificata)
        this.Entity.SetFiscalitaAgevolata((DatiFiscalitaAgevolata) null);
      // Due dates are reset after every recalculation, since they depend on the new totals.
      this.AnnullaScadenze();
      this.mInCalcolaTotali = false;
    }

    /// <summary>
    /// Importing is blocked, with an error message, once the current document's due dates have been
    /// changed. It returns true when they are untouched.
    /// </summary>
    protected bool ControlloScadenzeImportatore()
    {
      if (!this.Entity.ScadenzeModificate)
        return true;
      MessageList messageList = new MessageList();
      messageList.Add(new MessageItem("Impossibile importare altri documenti in quanto le scadenze del documento corrente sono state modificate", -1));
      this.ClientCommand.ShowUserMessage(new TextItem("Errore", -1), messageList);
      return false;
    }

    /// <summary>
    /// Opens the import dialog named by itemName, passing the document and parameters built from
    /// the source type. The ImportatoreDDTRicevutidaOrdLav dialog also marks the delivery note as
    /// coming from a subcontractor.
    /// </summary>
    protected virtual void ApriImportatore(string itemName, TipologiaDocumento source, bool entrataProdottiTerzista)
    {
      if (!this.ControlloScadenzeImportatore())
        return;
      ImportatoreParamEntity importatoreParamEntity = this.CompilaImportatoreParamEntity(source, entrataProdottiTerzista);
      if (itemName == "ImportatoreDDTRicevutidaOrdLav")
        importatoreParamEntity.DDTProvenienteTerzista = true;
      this.ClientCommand.ShowModal(itemName, (AbstractModalEntity) null, (object) this.Entity, (GenericParamEntity) importatoreParamEntity, false);
    }

    /// <summary>
    /// Only source and destination types, the destination property and the subcontractor-entry flag
    /// are filled here. Overrides can extend this.
    /// </summary>
    protected virtual ImportatoreParamEntity CompilaImportatoreParamEntity(
      TipologiaDocumento source,
      bool entrataProdottiTerzista)
    {
      return new ImportatoreParamEntity()
      {
        Source = source,
        Destination = this.Entity.TipoDocumento,
        ProprietaDestinazione = this.Entity.CodiceProprieta,
        EntrataProdottiTerzista = entrataProdottiTerzista
      };
    }

    protected virtual void ImportaNoteDaFile(int nrRiga)
    {
      // A null result means the dialog was cancelled, and then no notes are inserted. Otherwise
      // the file text is inserted at row nrRiga.
      this.mImportazioneNoteFileEntity = this.mServerCommand.GetEntity<ImportazioneNoteFileEntity>("ImportazioneNoteFile");
      this.mImportazioneNoteFileEntity = this.ClientCommand.ShowModal<ImportazioneNoteFileEntity>("ImportazioneNoteFile", (AbstractModalEntity) this.mImportazioneNoteFileEntity);
      if (this.mImportazioneNoteFileEntity == null)
        return;
      this.Entity.InserisciNotedaFile(this.mImportazioneNoteFileEntity.TestoFile, nrRiga);
    }

    /// <summary>
    /// Sets mImportaArticoli and prepares the schema-selection entity. The cycle family follows the
    /// document, and the warehouse fields are filled only when the document warehouse resolves to a
    /// valid record.
    /// </summary>
    protected virtual void ImportaRigheDaFile(int idRiga, bool daCopiaRighe)
    {
      string testoClipboard = string.Empty;
      this.mImportaArticoli = true;
      this.mSelezioneSchemaImportazioneFileEntity = this.mServerCommand.GetEntity<SelezioneSchemaImportazioneFileEntity>("SelezioneSchemaImportazioneFile");
      this.mSelezioneSchemaImportazioneFileEntity.TipoFamiglia = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? TipoFamigliaSchemaImportazioneFile.CicloAttivo : TipoFamigliaSchemaImportazioneFile.CicloPassivo;
      Deposito deposito = AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, this.Entity.Deposito);
      if (((EntityDataInfoBase) deposito).IsValid)
      {
        this.mSelezioneSchemaImportazioneFileEntity.Deposito = deposito.CodiceDeposito;
        this.mSelezioneSchemaImportazioneFileEntity.Deposito_GestisceUbicazioni = deposito.GestisceUbicazioni;
        this.mSelezioneSchemaImportazioneFileEntity.Deposito_NumeroCoordinate = (int) deposito.NumeroCoordinate;
        this.mSelezioneSchemaImportazioneFileEntity.UbicazioniFalcoltative = deposito.UbicazioniFacoltative;
      }
      // Pasting rows reads the clipboard text and uses the XLS schema from the EDI properties. A
      // file import uses the plain file schema and no text.
      if (daCopiaRighe)
      {
        this.mSelezioneSchemaImportazioneFileEntity.TipoFile = TipoEstensioneFileImportazione.XlsCopiaIncolla;
        testoClipboard = this.ClientCommand.GetClipboardText();
        this.mSelezioneSchemaImportazioneFileEntity.TestoFile = testoClipboard;
        this.mSelezioneSchemaImportazioneFileEntity.SchemaImportazione = this.Entity.ProprietaEDI.SchemaImportazioneFileXls;
      }
      else
        this.mSelezioneSchemaImportazioneFileEntity.SchemaImportazione = this.Entity.ProprietaEDI.SchemaImportazioneFile;
      this.mSelezioneSchemaImportazioneFileEntity = this.ClientCommand.ShowModal<SelezioneSchemaImportazioneFileEntity>(daCopiaRighe ? "SelezioneSchemaIncollaRigheXls" : "SelezioneSchemaImportazioneFile", (AbstractModalEntity) this.mSelezioneSchemaImportazioneFileEntity);
      // After a paste that was not cancelled, the returned entity gets back the clipboard text
      // read before the dialog opened, whatever the dialog left in TestoFile.
      if (!daCopiaRighe || this.mSelezioneSchemaImportazioneFileEntity == null)
        return;
      this.mSelezioneSchemaImportazioneFileEntity.TestoFile = testoClipboard;
    }

    /// <summary>
    /// Fills the shared mParametriDistinta for a standard or base-variant bill of materials and
    /// loads the explosion entity from the server.
    /// </summary>
    protected virtual void EsplosioneDistintaBase(RigaDocumentoOperativo riga)
    {
      this.mParametriDistinta.TipoFamigliaDocumento = this.Entity.TipoFamiglia;
      this.mParametriDistinta.TipoDocumento = this.Entity.TipoDocumento;
      // The date used is the document date, then the registration date, then the application date.
      // For example, an empty document date with a registration date set uses the registration
      // date.
      this.mParametriDistinta.DataElaborazione = !DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : DBHelper.IsNullDate(this.Entity.DataRegistrazione) ? UserContext.Current.DataApplicazione : this.Entity.DataRegistrazione;
      this.mParametriDistinta.ProdottoFinito = riga.Articolo;
      this.mParametriDistinta.IdRevisione = riga.IdRevisioneSemilavorato;
      ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, this.mParametriDistinta.ProdottoFinito);
      // Articles generated from a base variant use the base-variant bill type. Others use the
      // plain bill type.
      if (prodottiArticoli.ArticoloGeneratoDaBaseVariante)
        this.mParametriDistinta.TipoDistintaBase = TipoDistintaBase.DistintaBaseConBaseVariante;
      else
        this.mParametriDistinta.TipoDistintaBase = TipoDistintaBase.DistintaBase;
      // A row with no article is flagged as new.
      this.mParametriDistinta.RigaNuova = string.IsNullOrEmpty(riga.Articolo);
      this.mParametriDistinta.Quantita = riga.Quantita;
      this.mParametriDistinta.UnitaMisura = riga.UnitaMisura;
      // For work orders the row is cast to RigaDocumentoOrdineDiLavorazione to read its costing
      // type, so the row must be that type or the cast throws. Other documents use no costing.
      if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineLavorazione)
        this.mParametriDistinta.TipoValorizzazione = (TipoValorizzazioneProdottoFinitoSemilavoratiReport) ((RigaDocumentoOrdineDiLavorazione) ((object) riga)).TipoValorizzazioneCosto;
      else
        this.mParametriDistinta.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavoratiReport.Nessuno;
      this.mParametriDistinta.IdRiga = riga.IdRiga;
      this.mParametriDistinta.Proprieta = this.Entity.CodiceProprieta;
      // The row's job and sub-job take precedence. Empty or blank values fall back to the document
      // header.
      this.mParametriDistinta.Commessa = !string.IsNullOrWhiteSpace(riga.Commessa) ? riga.Commessa : this.Entity.Commessa;
      this.mParametriDistinta.SottoCommessa = !string.IsNullOrWhiteSpace(riga.Sottocommessa) ? riga.Sottocommessa : this.Entity.Sottocommessa;
      this.mEsplosioneDistintaBase = (EsplosioneDistintaBaseEntityBase) this.mServerCommand.GetEntity<EsplosioneDistintaBaseEntity>("EsplosioneDistintaBaseOperativi", (GenericParamEntity) this.mParametriDistinta);
      this.mEsplosioneDistintaBase.RigaDocumentoEsplosioneDistinta = this.Entity.GeneraParametriEsplosioneDistinta((RigaDocumentoBase) riga);
    }

    /// <summary>
    /// Kit variant of the explosion. Fields of mParametriDistinta it does not assign, such as
    /// revision, job or currency, keep whatever an earlier explosion left there. The family and
    /// document type are set on the returned entity.
    /// </summary>
    protected virtual void EsplosioneDistintaBaseKit(RigaDocumentoOperativo riga)
    {
      this.mParametriDistinta.TipoFamigliaDocumento = this.Entity.TipoFamiglia;
      this.mParametriDistinta.DataElaborazione = !DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : (!DBHelper.IsNullDate(this.Entity.DataRegistrazione) ? this.Entity.DataRegistrazione : UserContext.Current.DataApplicazione);
      this.mParametriDistinta.ProdottoFinito = riga.Articolo;
      this.mParametriDistinta.TipoDistintaBase = TipoDistintaBase.DistintaBaseKit;
      this.mParametriDistinta.RigaNuova = string.IsNullOrEmpty(riga.Articolo);
      this.mParametriDistinta.Quantita = riga.Quantita;
      this.mParametriDistinta.UnitaMisura = riga.UnitaMisura;
      this.mParametriDistinta.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavoratiReport.Nessuno;
      this.mParametriDistinta.IdRiga = riga.IdRiga;
      this.mParametriDistinta.Proprieta = this.Entity.CodiceProprieta;
      this.mEsplosioneDistintaBase = (EsplosioneDistintaBaseEntityBase) this.mServerCommand.GetEntity<EsplosioneDistintaBaseKitEntity>("EsplosioneDistintaBaseKit", (GenericParamEntity) this.mParametriDistinta);
      this.mEsplosioneDistintaBase.TipoFamigliaDocumento = this.Entity.TipoFamiglia;
      this.mEsplosioneDistintaBase.TipoDocumento = this.Entity.TipoDocumento;
      this.mEsplosioneDistintaBase.RigaDocumentoEsplosioneDistinta = this.Entity.GeneraParametriEsplosioneDistinta((RigaDocumentoBase) riga);
    }

    /// <summary>
    /// Bundle variant of the explosion. It also passes the document currency and the row unit value
    /// as the finished-product value, which the kit and standard variants do not set.
    /// </summary>
    protected virtual void EsplosioneDistintaBaseBundle(RigaDocumentoOperativo riga)
    {
      this.mParametriDistinta.TipoFamigliaDocumento = this.Entity.TipoFamiglia;
      this.mParametriDistinta.DataElaborazione = !DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : (!DBHelper.IsNullDate(this.Entity.DataRegistrazione) ? this.Entity.DataRegistrazione : UserContext.Current.DataApplicazione);
      this.mParametriDistinta.ProdottoFinito = riga.Articolo;
      this.mParametriDistinta.TipoDistintaBase = TipoDistintaBase.DistintaBaseBundle;
      this.mParametriDistinta.RigaNuova = string.IsNullOrEmpty(riga.Articolo);
      this.mParametriDistinta.Quantita = riga.Quantita;
      this.mParametriDistinta.UnitaMisura = riga.UnitaMisura;
      this.mParametriDistinta.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavoratiReport.Nessuno;
      this.mParametriDistinta.IdRiga = riga.IdRiga;
      this.mParametriDistinta.Proprieta = this.Entity.CodiceProprieta;
      this.mParametriDistinta.Divisa = this.Entity.Divisa;
      this.mParametriDistinta.ValoreProdottoFinito = riga.ValoreUnitario;
      this.mEsplosioneDistintaBase = (EsplosioneDistintaBaseEntityBase) this.mServerCommand.GetEntity<EsplosioneDistintaBaseBundleEntity>("EsplosioneDistintaBaseBundle", (GenericParamEntity) this.mParametriDistinta);
      this.mEsplosioneDistintaBase.TipoFamigliaDocumento = this.Entity.TipoFamiglia;
      this.mEsplosioneDistintaBase.TipoDocumento = this.Entity.TipoDocumento;
      this.mEsplosioneDistintaBase.RigaDocumentoEsplosioneDistinta = this.Entity.GeneraParametriEsplosioneDistinta((RigaDocumentoBase) riga);
    }

    /// <summary>
    /// Runs only for active or passive cycle documents. The bases ShowInserimentoMultiploProdotti
    /// returns null, so here nothing is imported unless an override returns rows.
    /// </summary>
    private void VisualizzaInserimentoMultiploProdotti()
    {
      if (this.Entity.TipoFamiglia != TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoFamiglia != TipoFamigliaDocumento.CicloPassivo)
        return;
      RigaDocumentoOperativo riga = this.RigheDocumento.CurrentItem as RigaDocumentoOperativo;
      InserimentoMultiploProdottiParamEntity paramEntity = new InserimentoMultiploProdottiParamEntity();
      paramEntity.DataDocumento = this.Entity.DataDocumento;
      paramEntity.DataRegistrazione = this.Entity.DataRegistrazione;
      // The first detail's causal and warehouse are used when there is no EDI causal, when it is
      // not a warehouse-to-warehouse move, or when its available-quantity flag is negative.
      if (this.Entity.CausaleMagazzinoEDI == null || !this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito || this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito && this.Entity.CausaleMagazzinoEDI.FlagQtaDisponibile == Segno.Negativo)
      {
        paramEntity.Causale = this.Entity.CausaleMagazzino;
        paramEntity.Deposito = this.Entity.Deposito;
        paramEntity.NrDettaglio = 1;
      }
      else if (this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito && this.Entity.CausaleMagazzino2EDI.FlagQtaDisponibile == Segno.Negativo)
      {
        paramEntity.Causale = this.Entity.CausaleMagazzino2;
        paramEntity.Deposito = this.Entity.Deposito2;
        paramEntity.NrDettaglio = 2;
      }
      paramEntity.TipoDocumento = this.Entity.TipoDocumento;
      paramEntity.IdDocumento = this.Entity.IdDocumento;
      paramEntity.TipoFamiglia = this.Entity.TipoFamiglia;
      // Without an EDI causal the flag is derived from the family: negative for the active cycle
      // and positive for the passive cycle.
      if (this.Entity.CausaleMagazzinoEDI != null)
      {
        paramEntity.Causale1_MovimentoDaDepositoADeposito = this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
        paramEntity.Causale1_FlagQtaDisponibile = this.Entity.CausaleMagazzinoEDI.FlagQtaDisponibile;
      }
      else
      {
        paramEntity.Causale1_MovimentoDaDepositoADeposito = false;
        if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
          paramEntity.Causale1_FlagQtaDisponibile = Segno.Negativo;
        if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
          paramEntity.Causale1_FlagQtaDisponibile = Segno.Positivo;
      }
      paramEntity.VisualizzaDisponibile = this.Entity.ProprietaEDI.VisualizzaDisponibile;
      paramEntity.VisualizzaPresuntoDisponibile = this.Entity.ProprietaEDI.VisualizzaPresuntoDisponibile;
      paramEntity.VisualizzaVendibile = this.Entity.ProprietaEDI.VisualizzaVendibile;
      paramEntity.TipoAnagrafica = this.Entity.TipologiaAnagrafica;
      paramEntity.IdAnagrafica = this.Entity.IdAnagrafica;
      List<RigaDocumentoOperativoResult> righe = this.ShowInserimentoMultiploProdotti(riga, paramEntity);
      // A null or empty selection imports nothing.
      if (righe == null || righe.Count <= 0)
        return;
      this.ImportaRigheDaFileAsync(righe, TipoImportazione.InserimentoMultiploProdotti);
    }

    protected virtual List<RigaDocumentoOperativoResult> ShowInserimentoMultiploProdotti(
      RigaDocumentoOperativo riga,
      InserimentoMultiploProdottiParamEntity paramEntity)
    {
      return (List<RigaDocumentoOperativoResult>) null;
    }

    protected virtual RigaDocumentoBaseParamEntity GeneraParametriRigaDocumentoResult(
      RigaDocumentoOperativo riga)
    {
      return (RigaDocumentoBaseParamEntity) null;
    }

    protected virtual void ImportaRigheDaFileAsync(List<RigaDocumentoOperativoResult> righeResult, TipoImportazione tipoImportazione)
    {
      // Runs without change notifications while the rows are rearranged and totals are recomputed.
      this.RunWithoutNotification((() =>
      {
        bool flag = false;
        RigheDocumento.Focus();
        // Looks up the row whose id is 0. When found it is removed and flag records this for the
        // later SpostaRigaZero call.
        int num = this.Entity.RigheDocumento.FindByIdIndex((object)0).ItemIndex;
        if (num >= 0)
        {
          flag = true;
          Entity.RigheDocumento.RemoveAt(num);
          // With TotaleRighe at zero, a new row is added at the removed position. Otherwise the
          // cursor moves to the first row.
          if (this.Entity.TotaleRighe == 0)
          {
            Entity.RigheDocumento.MoveCurrentToPosition(num);
            Entity.RigheDocumento.AddNew();
          }
          else
            Entity.RigheDocumento.MoveCurrentToFirst();
        }
        bool provvigioniAnagraficheLanciato = false;
        DecimalFormatter qtaFormatter;
        // Counterparty editing stays disabled only while totals are recomputed, and the disposable
        // returned by TemporaryDisabledAnagraficaEdit restores it.
        using (Entity.TemporaryDisabledAnagraficaEdit(out qtaFormatter))
        {
          CalcolaTotali(false);
        }
        if (flag)
          RigaDocumentoOperativoResult.SpostaRigaZero(this.Entity.RigheDocumento as RigaCollection<RigaDocumentoOperativo>);
        (this.mServerCommand as RigaDocumentoOperativoCommand)?.ControlliAggiuntiviImportazionePostProcessing(this.Entity, provvigioniAnagraficheLanciato);
      }));
    }

    /// <summary>
    /// Picks the product lookup view from the row type. Article and processing rows share the
    /// article view, and a null row or any other type gets the combined articles, services and
    /// processing view.
    /// </summary>
    protected virtual void ImpostaViewNameProdotto(RigaDocumentoOperativo riga)
    {
      if (riga == null)
        this.RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServiziLav";
      else if (riga.TipoRiga == TipoRigaDocumento.Servizio)
        this.RigheDocumento_Articolo.ViewName = "AnagraficaServizi";
      else if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Lavorazione)
        this.RigheDocumento_Articolo.ViewName = "AnagraficaArticoli";
      else if (riga.TipoRiga == TipoRigaDocumento.Cespite)
        this.RigheDocumento_Articolo.ViewName = "AnagraficaCespiti";
      else if (riga.TipoRiga == TipoRigaDocumento.Fase)
        this.RigheDocumento_Articolo.ViewName = "AnagraficaFasi";
      else
        this.RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServiziLav";
    }

    /// <summary>
    /// Picks the price list view from the row's list type. A null row or an unlisted type falls
    /// back to the grid view.
    /// </summary>
    protected virtual void ImpostaViewNameListino(RigaDocumentoOperativo riga)
    {
      if (riga == null)
        this.RigheDocumento_Listino.ViewName = "ListinoGriglia";
      else if (riga.TipoListino == TipoListino.AnagraficoCliente)
        this.RigheDocumento_Listino.ViewName = "ListinoAnagraficoCliente";
      else if (riga.TipoListino == TipoListino.AnagraficoFornitore)
        this.RigheDocumento_Listino.ViewName = "ListinoAnagraficoFornitore";
      else if (riga.TipoListino == TipoListino.AziendaleCliente)
        this.RigheDocumento_Listino.ViewName = "ListinoAziendaleCliente";
      else if (riga.TipoListino == TipoListino.AziendaleFornitore)
        this.RigheDocumento_Listino.ViewName = "ListinoAziendaleFornitore";
      else
        this.RigheDocumento_Listino.ViewName = "ListinoGriglia";
    }
  }
}
