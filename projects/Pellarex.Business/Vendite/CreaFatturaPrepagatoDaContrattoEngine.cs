/*
 * Creates and saves a sales invoice for a prepaid contract from a modal dialog. Read fixes the
 * document property and takes its VAT section only when a numbering exists for it on the
 * application date. It also sets default numbering and registration options. On Ok,
 * EseguiCreazioneFattura loads the contract through the Contratti engine and fills a new invoice
 * from the FattureEmesse engine with header data, a reference note row and one row per prepaid
 * contract row. It then checks the invoice: a valid invoice is saved with an info message,
 * otherwise the check messages are returned as an error grid.
 */
using System;
using System.Collections.Generic;
using System.Data;


using Pellarex.CRM;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;


namespace Pellarex.Vendite
{
  public class CreaFatturaPrepagatoDaContrattoEngine : Pellarex.EstroAF.Engines.ModalEngineBase
  {
    #region Constructor

    protected CreaFatturaPrepagatoDaContrattoEngine(string itemName) : base(itemName)
    {

    }
    #endregion

    #region Protected Property

    protected CreaFatturaPrepagatoDaContrattoEntity Entity
    {
      get { return mEntity as CreaFatturaPrepagatoDaContrattoEntity; }
    }

    #endregion

    #region Protected Members
    protected override void CheckEntity(MessageList messageList)
    {
      base.CheckEntity(messageList);
    }

    /// <summary>
    /// Only the Ok action creates the invoice, and any other action name returns an empty result.
    /// </summary>
    protected override ResultEntity Action(string actionName)
    {
      ResultEntity result = new ResultEntity();

      if (actionName == "Ok")
        EseguiCreazioneFattura(result);

      return result;
    }

    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      mEntity = base.Read(param);

      CreaFatturaPrepagatoDaContrattoParamEntity parametro = param as CreaFatturaPrepagatoDaContrattoParamEntity;
      Entity.IdContratto = parametro.IdContratto;

      // The property code is fixed here, not taken from the parameter, and the VAT section is
      // derived from it.
      Entity.Proprieta = "PFEM";
      string sezionaleIva = AlbeTorCommon.GetProprietaDocumentoVendita(this.AlbeTor, Entity.Proprieta).SezionaleIva;

      // SezionaleIva stays unset when no valid numbering exists for that section on the
      // application date.
      if (AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor,
                                                   Pellarex.Enum.TipologiaDocumento.DocumentoVendita,
                                                   UserContext.Current.DataApplicazione,
                                                   Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo,
                                                   Pellarex.Enum.TipoRegistro.Vendite,
                                                   sezionaleIva).IsValid)
      {
        Entity.SezionaleIva = sezionaleIva;
      }

      OperazioniDocumentiParamEntity opzioniParam = new OperazioniDocumentiParamEntity();
      opzioniParam.NumeraDocumento = true;
      opzioniParam.RegistraDocumento = true;
      opzioniParam.TipoDocumento = Pellarex.Enum.TipologiaDocumento.DocumentoVendita;
      OperazioniDocumenti opzioniDocumenti = new OperazioniDocumenti();
      opzioniDocumenti.SetDefaultOperazioni(opzioniParam);
      Entity.OperazioniDocumenti = opzioniDocumenti;

      // Starts with an empty error list, so PopolaGrigliaMessaggiDiErrore always has a collection
      // to clear and fill.
      Entity.RigheErrore = new ObservableList<RigaErrore>();

      return mEntity;
    }

    private void EseguiCreazioneFattura(ResultEntity result)
    {
      ContrattiEngine Contratto = CreateEngine<ContrattiEngine>("Contratti");

      ContrattiEntity ContrattoEntity = Contratto.ExecuteRead<ContrattiEntity>(Entity.IdContratto);

      DocumentoVenditaEngine FatturaAcquistiEngine = CreateEngine<DocumentoVenditaEngine>("FattureEmesse");
      FatturaEmessaEntity fatturaEntity = FatturaAcquistiEngine.ExecuteRead<FatturaEmessaEntity>();
      fatturaEntity.IdDocContrattoCollegato = ContrattoEntity.IdDoc;

      fatturaEntity.TipologiaAnagrafica = Pellarex.Enum.TipoAnagrafica.Cliente;
      // The counterpart is resolved after IdAnagrafica is set, since GetControparteResult receives
      // the invoice entity itself.
      fatturaEntity.IdAnagrafica = ContrattoEntity.IdAnagrafica;
      fatturaEntity.SetControparte(AlbeTorVendite.GetControparteResult(this.AlbeTor, fatturaEntity), true);

      fatturaEntity.CodiceProprieta = Entity.Proprieta;
      fatturaEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo, fatturaEntity.CodiceProprieta), true);

      // The currency comes from the contract, and the exchange rate is looked up for that currency
      // on the invoice's registration date, so Divisa must be set before GetCambio.
      fatturaEntity.Divisa = ContrattoEntity.Divisa;
      Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor, fatturaEntity.Divisa, fatturaEntity.DataRegistrazione);
      fatturaEntity.SetCambio(cambio, true);

      // The VAT section from Read may be unset, and the numbering below is requested for whatever
      // value it holds.
      fatturaEntity.SezionaleIva = Entity.SezionaleIva;

      fatturaEntity.SetNumerazioneDocumento(AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor,
                                                                                      Pellarex.Enum.TipologiaDocumento.OrdineDaCliente,
                                                                                      fatturaEntity.DataRegistrazione,
                                                                                      Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo,
                                                                                      Pellarex.Enum.TipoRegistro.Vendite,
                                                                                      fatturaEntity.SezionaleIva), true, false);

      // The dialog's choices override the invoice's own numbering and registration options.
      fatturaEntity.OpzioniDocumento.NumeraDocumento = Entity.NumeraDocumento;
      fatturaEntity.OpzioniDocumento.RegistraDocumento = Entity.RegistraDocumento;

      fatturaEntity.CodaDocumento.NoteTesta = ContrattoEntity.Note;

      fatturaEntity.TipoDocumentoPrepagati = Pellarex.Enum.TipoOrdinePrepagati.Prepagato;
      fatturaEntity.FromCreazioneFatturaPrepagato = true;
      // The note row referencing the contract is added before the article rows, so it becomes the
      // first row of the invoice.
      InserisciRigaNotaInFattura(fatturaEntity, ContrattoEntity);

      // Each prepaid contract row becomes one article row whose unit value is that row's total. A
      // contract with no prepaid rows yields an invoice holding only the note row.
      foreach (var item in ContrattoEntity.RigheContrattiPrepagati)
      {
        // The row is added to the collection before its fields are set and before it is priced
        // against the invoice.
        RigaDocumentoFatturaEmessa RigaDocumento = (RigaDocumentoFatturaEmessa) fatturaEntity.GetRigheDocumento<RigaDocumentoFatturaEmessa>().CreateRow();
        fatturaEntity.GetRigheDocumento<RigaDocumentoFatturaEmessa>().Add(RigaDocumento);

        RigaDocumento.TipoRiga = Pellarex.Enum.TipoRigaDocumento.Articolo;
        RigaDocumento.Articolo = item.Articolo;
        RigaDocumento.Descrizione = item.Descrizione;
        RigaDocumento.ValoreUnitario = item.Totale;

        RigaDocumentoVenditaResult resultRigaVendita = AlbeTorVendite.GetRigaDocumentoVenditaResult(this.AlbeTor, RigaDocumento, fatturaEntity, true);

        // All discounts returned by the pricing call are zeroed before the price result is
        // applied, so the row carries no price-list discount on top of the contract total.
        resultRigaVendita.PrezziProdotto.Sconto1 = 0;
        resultRigaVendita.PrezziProdotto.Sconto2 = 0;
        resultRigaVendita.PrezziProdotto.Sconto3 = 0;
        resultRigaVendita.PrezziProdotto.Sconto4 = 0;
        resultRigaVendita.PrezziProdotto.ScontoAValore = 0;
        resultRigaVendita.PrezziProdotto.ImportoSconto = 0;

        fatturaEntity.SetRigaDocumento(RigaDocumento, resultRigaVendita);
      }

      // When warnings are not set as blocking, WarningOff is turned on for the check that follows.
      fatturaEntity.WarningOff = !Entity.WarningBloccanti;

      // IsValidated is read after the engine's check, and the invoice is saved only when it is
      // set. Otherwise nothing is written and the messages go to the error grid.
      var messageList = FatturaAcquistiEngine.ExecuteCheckEntity();
      if (fatturaEntity.IsValidated)
      {
        FatturaAcquistiEngine.ExecuteUpdate();
        result.MessageList.Add(new MessageItem("Fattura Prepagato Generata con Successo", -1, Pellarex.EstroAF.MessageType.Info));
      }
      else
      {
        PopolaGrigliaMessaggiDiErrore(result, messageList);
      }
    }

    /// <summary>
    /// Replaces the grid content with one row per check message, keeping its type and text, and
    /// hands the grid to the caller under the RigheErrore key. The visible message list gets a
    /// single generic error instead of the individual messages.
    /// </summary>
    private void PopolaGrigliaMessaggiDiErrore(ResultEntity result, MessageList messages)
    {
      MessageList messageExt = new MessageList();
      Entity.RigheErrore.Clear();

      messageExt.Add(new MessageItem("Sono presenti degli errori", -1, Pellarex.EstroAF.MessageType.Error));
      foreach (var item in messages)
      {
        RigaErrore rigaErrore = Entity.RigheErrore.CreateRow();
        rigaErrore.TipoErrore = item.Type;
        rigaErrore.Messaggio = item.Text;
        Entity.RigheErrore.Add(rigaErrore);
      }

      result.Data.Add("RigheErrore", Entity.RigheErrore);

      result.MessageList.AddRange(messageExt);
    }

    private List<string> GetListCampiDaEscludere()
    {
      return new List<string>() { "IdOpportunita", "IdRiga", "NumeroRiga", "State" };
    }

    /// <summary>
    /// Builds a note row whose description refers to the contract, composed from its number,
    /// registration date and class together with the company's reference numbering and date
    /// settings. The row is added to the invoice before its fields are set.
    /// </summary>
    private void InserisciRigaNotaInFattura(FatturaEmessaEntity fatturaEntity, ContrattiEntity contrattoEntity)
    {
      RigaDocumentoFatturaEmessa RigaDocumento = (RigaDocumentoFatturaEmessa) fatturaEntity.GetRigheDocumento<RigaDocumentoFatturaEmessa>().CreateRow();

      fatturaEntity.GetRigheDocumento<RigaDocumentoFatturaEmessa>().Add(RigaDocumento);

      RigaDocumento.State = Pellarex.EstroAF.EntityState.Modified;

      RigaDocumento.TipoRiga = Pellarex.Enum.TipoRigaDocumento.Nota;
      RigaDocumento.RigaCollegata = -1;

      ParametriAziendaConti ParametriDefinizioneConto = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);

      RigaDocumento.Descrizione = UtilityGestionale.ComponiRiferimentoDocumento(Pellarex.Enum.TipologiaDocumento.Contratto,
                                                                                contrattoEntity.NumeroDocumento, 
                                                                                contrattoEntity.DataRegistrazione,
                                                                                contrattoEntity.ClasseContratto,
                                                                                ParametriDefinizioneConto.CodiceNumerazioneInRiferimento,
                                                                                ParametriDefinizioneConto.DataDocumentoInRiferimento);
    }
    #endregion
  }
}
