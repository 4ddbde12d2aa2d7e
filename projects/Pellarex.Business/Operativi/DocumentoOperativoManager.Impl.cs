/*
 * Reacts to the editor's named actions, turns pasted JSON rows into separator-delimited text for
 * the copy-paste import, and drives the bulk edit of document rows. OnAfterAction lets the base
 * class run, then changes field locks, flags and messages for each action. OnPaste walks the
 * pasted rows in the column order of the document's import schema and passes the resulting text to
 * ImportaRigheCopiaIncolla. ModificaMassivaRighe collects settings from the document, opens the
 * bulk-edit dialog and resolves the chosen lookups once. It then calls EseguiModificaRiga for each
 * selected row, which delegates to the EseguiModifica helpers. All of them add warnings to one
 * shared MessageList, shown after the loop.
 */
using Pellarex.Common;
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Tabelle;
using Pellarex.Intrastat;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Text;
using Pellarex.Analitica;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Action names are matched as exact, case-sensitive strings; any name not listed reaches
        /// the default branch and changes nothing here.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            // The base handling runs first, so the per-action adjustments below are applied on top
            // of whatever the base did.
            base.OnAfterAction(action);
            switch(action)
            {
                case "Insert":
                    ImpostaNuovoDocumento();
                    break;
                case "Modify":
                    ImpostaDocumentoInModifica();
                    break;
                case "Duplicate":
                    // With deferred VAT, the cash-down flag is both locked and cleared, so a
                    // duplicated document with deferred VAT never keeps AccontoInCassa set to
                    // true.
                    AccontoInCassa.IsReadOnly = Entity.IvaEsigibilitaDifferita;
                    if (Entity.IvaEsigibilitaDifferita)
                        Entity.AccontoInCassa = false;
                    // Only locks the deposit field; nothing in this branch unlocks it when
                    // automatic closing of due dates is off.
                    if (Entity.Impostazioni.ChiusuraAutomaticaScadenze)
                        Acconto.IsReadOnly = true;

                    // The stamp-duty field is editable only when the document tail says stamps are
                    // charged.
                    SpeseBolli.IsReadOnly = !Entity.CodaDocumento.AddebitaBolli;

                    ImpostaAbilitazioneCondizionePagamento();
                    ImpostaAbilitazioneControparte();

                    // The warning is informational; the duplicate stays open and can still be
                    // edited.
                    if (Entity.AnagraficaScaduta)
                        ClientCommand.ShowUserMessage(new TextItem("L'anagrafica del documento di partenza è scaduta"));

                    break;
                // A template selection gets the same payment-condition and counterpart enablement
                // as a duplicate, but none of the cash-down, deposit or stamp locks.
                case "SelectTemplate":
                    ImpostaAbilitazioneCondizionePagamento();
                    ImpostaAbilitazioneControparte();

                    if (Entity.AnagraficaScaduta)
                        ClientCommand.ShowUserMessage(new TextItem("L'anagrafica del modello è scaduta"));
                    break;
                case "Save":
                    // Asks for the due dates to be read again now that the document has been
                    // saved.
                    mRileggiScadenze = true;

                    if (Entity.OpzioniDocumento.StampaDocumento)
                        StampaDocumento();
                    // The server refresh happens only when all three hold: shipping costs are
                    // charged, transport cost categories are in use, and the Logistica module is
                    // licensed.
                    if(Entity.CodaDocumento.AddebitaSpeseSpedizione && Entity.CodaDocumento.UsaCategorieCostoTrasporto && LicenseHelper.IsEnabled(ModuliGestionali.Logistica))
                    {
                        mServerCommand.Refresh();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The JSON must carry an "ItemName" string and a "Righe" array. JObject.Property returns
        /// null for a missing property, so reading .Value on either would throw. Each pasted row
        /// becomes one text line, with one column per import-schema row.
        /// </summary>
        protected override void OnPaste(string json)
        {
            base.OnPaste(json);
            // Read before parsing; its IdRiga is what the import receives at the end.
            var currentRiga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
            StringBuilder sb = new StringBuilder();
            JObject jsonObject = JObject.Parse(json);
            // The family of the source document drives both the Sottocommessa spelling and the
            // causale compatibility check below.
            TipoFamigliaDocumento famigliaDocumento = UtilityGestionale.TipoFamiglia(UtilityGestionale.GetTipoDocumentoFromItemName(jsonObject.Property("ItemName").Value.Value<string>()));
            foreach (JToken riga in jsonObject.Property("Righe").Value.Value<JArray>())
            {
                // Reset for each pasted row, but only set while handling the Causale1 column.
                // Causale2 or Deposito2 columns placed before Causale1 in the schema therefore
                // still see false.
                var causaleNonTrovata = false;
                foreach (var colonna in Entity.SchemaImportazioneCopiaIncolla.Righe)
                {
                    string value = "";
                    // Columns whose code starts with "NCP" are read from the row's Extensions
                    // object by exact property name.
                    if (colonna.Codice.StartsWith("NCP"))
                    {
                        if (riga["Extensions"].HasValues)
                        {
                            // Each non-matching property sets "<blank>" until the match is found.
                            // The loop then breaks on the next pass, so the matched value
                            // survives. Example: Extensions {A:1, NCP2:"x"} for column NCP2 gives
                            // "<blank>", then "x". With no match the column is "<blank>".
                            var find = false;
                            foreach (JProperty item in riga["Extensions"])
                            {
                                if (find)
                                    break;
                                if (item.Name == colonna.Codice)
                                {
                                    value = riga["Extensions"][colonna.Codice].Value<string>();
                                    find = true;
                                }
                                else
                                    value = "<blank>";
                            }
                        }
                        else
                            value = "<blank>";
                    }
                    else
                    {
                        string codice = colonna.Codice;
                        // Production-family sources spell this field "SottoCommessa", so the code
                        // is remapped before it is turned into a property name.
                        if (famigliaDocumento == TipoFamigliaDocumento.Produzione && codice == "Sottocommessa")
                            codice = "SottoCommessa";
                        // The JObject indexer returns null for a property the row lacks; the
                        // column is then written as an empty string.
                        JToken jsonValue = riga[UtilityGestionale.GetNomeProprietaFromCodiceCampo(codice)];
                        if (jsonValue != null)
                        {
                            if (codice == "Causale1")
                            {
                                var causale = jsonValue.Value<string>();
                                if (!string.IsNullOrWhiteSpace(causale))
                                {
                                    // Looks up the pasted causale so its deposit-to-deposit flag
                                    // and quantity sign can be compared with this document's
                                    // causale.
                                    var tipoCausale = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, causale);
                                    var oldSpostamentoInterno = tipoCausale.MovimentoDaDepositoADeposito;
                                    var oldFlagCarico = tipoCausale.FlagQtaDisponibile;
                                    // True when the deposit-to-deposit flag differs. Otherwise it
                                    // is true when this causale is not deposit-to-deposit and the
                                    // two families are a product-transfer and transfer-cost pair,
                                    // either way round. It is also true for a Production source
                                    // with a non-internal causale whose sign flips. Example:
                                    // source sign Negativo, target Positivo, so true.
                                    causaleNonTrovata = Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito != oldSpostamentoInterno ? true : (!Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito && 
                                            ((Entity.TipoFamiglia == TipoFamigliaDocumento.TrasferimentoDiProdotti && famigliaDocumento == TipoFamigliaDocumento.SpesaDiTrasferimento) ||
                                            (Entity.TipoFamiglia == TipoFamigliaDocumento.SpesaDiTrasferimento && famigliaDocumento == TipoFamigliaDocumento.TrasferimentoDiProdotti))) || 
                                            ((famigliaDocumento == TipoFamigliaDocumento.Produzione && !oldSpostamentoInterno) && (((oldFlagCarico == Segno.Negativo || oldFlagCarico == Segno.Nessuno) && Entity.CausaleMagazzinoEDI.FlagQtaDisponibile == Segno.Positivo) || 
                                            ((oldFlagCarico == Segno.Nessuno || oldFlagCarico == Segno.Positivo) && Entity.CausaleMagazzinoEDI.FlagQtaDisponibile == Segno.Negativo)));
                                }
                            }
                            // When the causale does not match, Causale1, Causale2 and Deposito2
                            // are written as empty columns; every other column keeps its value.
                            if (!causaleNonTrovata || (codice != "Causale1" && codice != "Causale2" && codice != "Deposito2"))
                                value = jsonValue.Value<string>();
                        }
                    }

                    // "\r\n" is replaced first so it becomes a single "<newline>" token, not two.
                    // No value can then split a pasted row across text lines.
                    if (!string.IsNullOrWhiteSpace(value))
                        value = value.Replace("\r\n", "<newline>").Replace("\n", "<newline>").Replace("\r", "<newline>");
                    sb.Append(value);
                    // The separator is appended after every column, including the last one.
                    sb.Append(Entity.SchemaImportazioneCopiaIncolla.TipoSeparatore);
                }

                // Drops the final character, the trailing separator when the separator is one
                // character long. The builder holds earlier rows too, so the length check covers
                // the whole text.
                if (sb.Length > 1)
                    sb.Remove(sb.Length - 1, 1);
                sb.Append(Environment.NewLine);
            }
            // The whole text goes out in one call, with the IdRiga of the row that was current
            // when the paste began.
            ImportaRigheCopiaIncolla(currentRiga.IdRiga, sb.ToString());
        }

        /// <summary>
        /// A null modal result leaves the document untouched; otherwise shipping costs and valued
        /// services are set together, then the totals are recalculated.
        /// </summary>
        protected virtual void CalcolaSpeseTrasporto()
        {
            var speseTrasporto = ClientCommand.ShowModal<CalcolaSpeseTrasportoResult>("CalcolaSpeseTrasporto", null, Entity);

            if (speseTrasporto is object)
            {
                Entity.SetSpeseTrasporto(speseTrasporto.SpeseTrasporto, speseTrasporto.ServiziValorizzati);
                Entity.CalcolaTotali(false);
            }
        }

        protected virtual void ImpostaFiltroDichiarazioneIntento(BrowserFilterArg arg)
        {
        }

        /// <summary>
        /// Empty here and overridable; OnPaste calls it, so pasted text has no effect unless a
        /// derived manager overrides this.
        /// </summary>
        protected virtual void ImportaRigheCopiaIncolla(int idRiga, string testoFile)
        {
        }


        /// <summary>
        /// Returns true when any non-note row has a fulfilment detail, matched on IdDocumento and
        /// IdRiga, whose linked document type is DDT. A document without rows returns false.
        /// </summary>
        protected bool RigheImportateDDT()
        {
            var righe = Entity.GetRigheDocumento<RigaDocumentoOperativo>();
            if (righe.Count() > 0)
            {
                var psjsa = Entity.DettaglioEvasione.Join(righe.Where(a => a.TipoRiga != TipoRigaDocumento.Nota), a => 
                    new { a.IdDocumento, a.IdRiga }, b => new { b.IdDocumento, b.IdRiga }, (c, d) => c);

                if (psjsa is object)
                {
                    if (psjsa.Where(a=> a.TipoDocumentoCollegato == TipologiaDocumento.DDT).Count() > 0)
                        return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns true when at least one row is an article, a note or a header row; any other row
        /// type alone gives false, as does an empty document.
        /// </summary>
        protected bool RigheMagazzinoPresenti()
        {
            var righe = Entity.GetRigheDocumento<RigaDocumentoOperativo>();
            if (righe.Count() > 0)
            {
                if(righe.Where(a => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Nota || a.TipoRiga == TipoRigaDocumento.Intestazione).Count() > 0)
                    return true;

                return false;
            }
            else
                return false;
        }



        /// <summary>
        /// An empty document only shows a message. Otherwise the dialog entity is filled with the
        /// document's type, counterpart type, discount count, date and analytic settings before the
        /// dialog opens.
        /// </summary>
        protected virtual void ModificaMassivaRighe()
        {
            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
            {
                var righeDocumento = Entity.GeneraRigheDocumentoPerModifica();
                var modificaMassiva = mServerCommand.GetEntity<ModificaMassivaRigheDocumentoEntity>("ModificaMassivaRigheDocumento");
                modificaMassiva.TipologiaDocumento = Entity.TipoDocumento;
                modificaMassiva.TipologiaControparte = Entity.TipologiaControparte;
                // The causale can be changed in bulk only if the document's causale field is
                // currently editable.
                modificaMassiva.ModificaCausale = !CodCausale.IsReadOnly;
                modificaMassiva.NumeroSconti = (int)Entity.Impostazioni.NumeroSconti;
                modificaMassiva.DataRegistrazione = Entity.DataRegistrazione;
                modificaMassiva.AbilitaGestioneDateValidita = Entity.Impostazioni.AbilitaGestioneDateValidita;
                modificaMassiva.GeneraMovimentoCommessa = Entity.GeneraMovimentoCommessa;
                modificaMassiva.GeneraMovimentoCentroDiCosto = Entity.GeneraMovimentoCentroDiCosto;
                modificaMassiva.DettagliCdc = Entity.DettagliCdc;
                modificaMassiva.TipoRipartoCausaleAnalitica = Entity.TipoRipartoCausaleAnalitica;
                var resultModificaMassiva = ClientCommand.ShowModal<ModificaMassivaRigheDocumentoEntity>("ModificaMassivaRigheDocumento", modificaMassiva, righeDocumento);
                // A null result means the dialog was cancelled, and no row is changed.
                if (resultModificaMassiva is object)
                {
                    MessageList messageItems = new MessageList();

                    // Valorizzo le variabili
                    CausaleMagazzinoResult causaleMagazzino = null;
                    // Each lookup is resolved once, before the row loop, and shared by all rows;
                    // it stays null when its field was left blank.
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Causale1))
                        causaleMagazzino = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(mServerCommand.AlbeTor, resultModificaMassiva.Causale1, Entity.DataRegistrazione);

                    Deposito deposito = null;
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Deposito1))
                        deposito = AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, resultModificaMassiva.Deposito1);

                    AliquotaIva ivaCorrente = null;
                    // The VAT rate is searched only among the rates in the document's VAT summary;
                    // a code not found there leaves ivaCorrente null.
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Iva))
                        ivaCorrente = Entity.CastellettoIvaEDI.GetAliquoteIva.FirstOrDefault(a => a.Iva == resultModificaMassiva.Iva);

                    PianoDeiConti pianoDeiConti = null;
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.ContoContabile))
                        pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, resultModificaMassiva.ContoContabile);

                    Commessa commessa = null;
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Commessa))
                        commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, resultModificaMassiva.Commessa);

                    CentroDiCosto centroDiCosto = null;
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.CentroDiCosto))
                        centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, resultModificaMassiva.CentroDiCosto);


                    // All row edits run inside a single RunWithoutNotification call.
                    RunWithoutNotification(() =>
                    {
                        // Only rows marked Selected in the dialog are used. Each is matched back
                        // to the live document row by IdRiga, and a row no longer found is skipped
                        // without a message.
                        foreach (var rigaModifica in resultModificaMassiva.RigheDocumento.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected))
                        {
                            var riga = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.IdRiga == rigaModifica.IdRiga).FirstOrDefault();
                            if (riga is object)
                            {

                                EseguiModificaRiga(riga, resultModificaMassiva, messageItems, causaleMagazzino, deposito, ivaCorrente, pianoDeiConti, commessa, centroDiCosto);

                            }
                        }
                    });

                    // Warnings from every row are shown together in one message after the loop.
                    if (messageItems.HasInfos)
                        ClientCommand.ShowUserMessage(new TextItem("Modifica Massiva Righe"), messageItems);
                }
            }
            else
                ClientCommand.ShowUserMessage(new TextItem("Non sono presenti righe da modificare"));
        }

        /// <summary>
        /// Applies one dialog result to one row. A row in transformation rejects discount, causale,
        /// deposit, job, cost-centre and forced-closing changes. The other changes still apply.
        /// </summary>
        protected virtual void EseguiModificaRiga(
            RigaDocumentoOperativo riga, 
            ModificaMassivaRigheDocumentoEntity resultModificaMassiva, 
            MessageList messageItems, 
            CausaleMagazzinoResult causaleMagazzino,
            Deposito deposito,
            AliquotaIva ivaCorrente,
            PianoDeiConti pianoDeiConti,
            Commessa commessa,
            CentroDiCosto centroDiCosto)
        {

            if (riga.InTrasformazione)
            {
                // A single warning per row is added if any of the blocked changes was requested; a
                // discount of zero with no reset flag does not count as a request.
                if (resultModificaMassiva.AzzeraSconto1 || resultModificaMassiva.AzzeraSconto2 || resultModificaMassiva.AzzeraSconto3 || resultModificaMassiva.AzzeraSconto4 || resultModificaMassiva.AzzeraScontoAValore || resultModificaMassiva.Sconto1 > 0 || resultModificaMassiva.Sconto2 > 0 || resultModificaMassiva.Sconto3 > 0 || resultModificaMassiva.Sconto4 > 0 || resultModificaMassiva.ScontoAValore > 0 || !string.IsNullOrWhiteSpace(resultModificaMassiva.Causale1) || !string.IsNullOrWhiteSpace(resultModificaMassiva.Deposito1) ||
                    !string.IsNullOrWhiteSpace(resultModificaMassiva.Commessa) || !string.IsNullOrWhiteSpace(resultModificaMassiva.Sottocommessa) || !string.IsNullOrWhiteSpace(resultModificaMassiva.CentroDiCosto) || !string.IsNullOrWhiteSpace(resultModificaMassiva.SottocentroDiCosto) || resultModificaMassiva.ForzaChiusuraManuale)
                    messageItems.Add(new MessageItem("Impossibile modificare, la riga {0} è in fase di trasformazione (Picking, Fatturazione Differita, etc.).", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
            }
            else
            {
                // On a RAEE contribution row, any discount request is refused with a warning.
                // EseguiModificaSconti still runs for every other non-transformation row, even
                // when no discount field was set.
                if (riga.IsContributoRAEE)
                {
                    if (resultModificaMassiva.AzzeraSconto1 || resultModificaMassiva.AzzeraSconto2 || resultModificaMassiva.AzzeraSconto3 || resultModificaMassiva.AzzeraSconto4 || resultModificaMassiva.AzzeraScontoAValore || resultModificaMassiva.Sconto1 > 0 || resultModificaMassiva.Sconto2 > 0 || resultModificaMassiva.Sconto3 > 0 || resultModificaMassiva.Sconto4 > 0 || resultModificaMassiva.ScontoAValore > 0)
                        messageItems.Add(new MessageItem("Non è possibile modificare gli sconti per la riga {0} in quanto la riga è Contributo RAEE.", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                    else
                        EseguiModificaSconti(riga, resultModificaMassiva);
                }
                else
                    EseguiModificaSconti(riga, resultModificaMassiva);

                if (!riga.IsRigaDiMagazzino)
                {
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Causale1))
                        messageItems.Add(new MessageItem("Non è possibile modificare la causale per la riga {0} in quanto l'articolo non è gestito a magazzino", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Deposito1))
                        messageItems.Add(new MessageItem("Non è possibile modificare il deposito per la riga {0} in quanto l'articolo non è gestito a magazzino", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Causale1) || !string.IsNullOrWhiteSpace(resultModificaMassiva.Deposito1))
                    {
                        // A warehouse row with any imported movement detail refuses causale and
                        // deposit changes together; otherwise the causale is applied before the
                        // deposit.
                        var dettaglioConsolidamento = Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.Importato);
                        if (dettaglioConsolidamento is object && dettaglioConsolidamento.Count() != 0)
                            messageItems.Add(new MessageItem("Impossibile modificare, la riga {0} è stata importata in un altro documento", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Causale1))
                                EseguiModificaCausale1(riga, resultModificaMassiva, messageItems, causaleMagazzino);
                            if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Deposito1))
                                EseguiModificaDeposito1(riga, resultModificaMassiva, messageItems, deposito);
                        }
                    }
                }
            }

            // The steps from here on run for every selected row, whichever branch was taken above,
            // except job, cost centre and forced-closing changes, which skip rows in transformation.
            if (!string.IsNullOrWhiteSpace(resultModificaMassiva.Iva))
                EseguiModificaIva(riga, resultModificaMassiva, ivaCorrente);

            // The account change hands the resolved plan-of-accounts entry, false and the shared
            // message list to the row's account-change handler.
            if (!string.IsNullOrWhiteSpace(resultModificaMassiva.ContoContabile))
                EseguiModificaContoContabile(riga, resultModificaMassiva, messageItems, pianoDeiConti);

            if (!riga.InTrasformazione && !string.IsNullOrWhiteSpace(resultModificaMassiva.Commessa))
                EseguiModificaCommessa(riga, resultModificaMassiva, messageItems, commessa);

            // Requires a job on the row. Commessa is applied just above, so setting both in one
            // bulk edit works. Example: a row with no job, given C1 and sub-job S1, gets C1 first,
            // then S1.
            if (!riga.InTrasformazione && string.IsNullOrWhiteSpace(riga.Commessa) && !string.IsNullOrWhiteSpace(resultModificaMassiva.Sottocommessa))
                messageItems.Add(new MessageItem("Non è possibile modificare la Sottocommessa per la riga {0}. Impostare prima la Commessa", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
            else if (!riga.InTrasformazione && !string.IsNullOrWhiteSpace(resultModificaMassiva.Sottocommessa))
                EseguiModificaSottocommessa(riga, resultModificaMassiva, messageItems);

            if (!riga.InTrasformazione && !string.IsNullOrWhiteSpace(resultModificaMassiva.CentroDiCosto))
                EseguiModificaCentroDiCosto(riga, resultModificaMassiva, messageItems, centroDiCosto);

            if (!riga.InTrasformazione && !string.IsNullOrWhiteSpace(resultModificaMassiva.SottocentroDiCosto))
                EseguiModificaSottocentro(riga, resultModificaMassiva, messageItems);

            // Forced closing can only be switched on; an unchecked option never reopens a row.
            if (!riga.InTrasformazione && resultModificaMassiva.ForzaChiusuraManuale)
                riga.RigaChiusaManuale = resultModificaMassiva.ForzaChiusuraManuale;

            if (!string.IsNullOrWhiteSpace(resultModificaMassiva.CausaleAnalitica))
                EseguiModificaCausale(riga, resultModificaMassiva, messageItems);

            if (!string.IsNullOrWhiteSpace(resultModificaMassiva.ContoAnaliticoCOM))
                EseguiModificaContoAnaliticoCOM(riga, resultModificaMassiva, messageItems);

            if (!string.IsNullOrWhiteSpace(resultModificaMassiva.ContoAnaliticoCDC))
                EseguiModificaContoAnaliticoCDC(riga, resultModificaMassiva, messageItems);
        }


        /// <summary>
        /// Keeps the previous analytic causale so the change handler receives both the old value
        /// and the new one already set on the row.
        /// </summary>
        private void EseguiModificaCausale(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems)
        {
            var oldCausale = riga.CausaleAnalitica;
            riga.CausaleAnalitica = resultModificaMassiva.CausaleAnalitica;
         
            OnDataSlaveChanged_CausaleAnalitica(riga, oldCausale);
        }

        /// <summary>
        /// Sets the cost-centre analytic account, then refreshes the row's cost-centre analytic
        /// details.
        /// </summary>
        protected virtual void EseguiModificaContoAnaliticoCDC(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems)
        {
            riga.ContoAnaliticoCDC = resultModificaMassiva.ContoAnaliticoCDC;

            AggiornaDatiAnaliticacdcDettagli(riga);
        }

        /// <summary>
        /// Sets the cost-centre code, then calls the change handler with the entity resolved once
        /// for the whole bulk edit, which may be null.
        /// </summary>
        protected virtual void EseguiModificaCentroDiCosto(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems, CentroDiCosto centroDiCosto)
        {
            riga.CentroDiCosto = resultModificaMassiva.CentroDiCosto;

            OnDataSlaveChanged_CentroDiCosto(riga, centroDiCosto);
        }

        /// <summary>
        /// Uses the same cost-centre detail refresh as the CDC account, with no change handler.
        /// </summary>
        protected virtual void EseguiModificaSottocentro(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems)
        {
            riga.Sottocentro = resultModificaMassiva.SottocentroDiCosto;

            AggiornaDatiAnaliticacdcDettagli(riga);
        }

        /// <summary>
        /// Sets the job-side analytic account, then refreshes the row's analytic data through
        /// AggiornaDatiAnalitica.
        /// </summary>
        protected virtual void EseguiModificaContoAnaliticoCOM(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems)
        {
            riga.ContoAnaliticoCOM = resultModificaMassiva.ContoAnaliticoCOM;

            AggiornaDatiAnalitica(riga);
        }

        /// <summary>
        /// Sets the job code, then calls the change handler with the job entity resolved once for
        /// the whole bulk edit.
        /// </summary>
        protected virtual void EseguiModificaCommessa(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems, Commessa commessa)
        {
            riga.Commessa = resultModificaMassiva.Commessa;

            OnDataSlaveChanged_Commessa(riga, commessa);
        }

        /// <summary>
        /// Sets the sub-job without a change handler, then refreshes the analytic data as the COM
        /// account does.
        /// </summary>
        protected virtual void EseguiModificaSottocommessa(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems)
        {
            riga.Sottocommessa = resultModificaMassiva.Sottocommessa;

            AggiornaDatiAnalitica(riga);
        }

        /// <summary>
        /// Passes false and the shared message list to the account-change handler after writing the
        /// new account code.
        /// </summary>
        protected virtual void EseguiModificaContoContabile(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems, PianoDeiConti pianoDeiConti)
        {

            riga.ContoContabile = resultModificaMassiva.ContoContabile;

            OnDataSlaveChanged_RigheDocumento_ContoContabile(riga, pianoDeiConti, false, messageItems);
        }
    }
}
