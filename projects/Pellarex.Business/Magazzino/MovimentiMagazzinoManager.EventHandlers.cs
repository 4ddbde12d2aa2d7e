/*
 * Handles the warehouse-movement card's events: header field changes, row edits, action gating and
 * dispatch, clipboard paste, XLS import and template export, bill-of-materials explosion and
 * implosion, and the filters behind its lookup browsers. Header changes go through OnDataChanged
 * into helpers that reload the causale, counterpart or numbering. Those helpers then refresh
 * control read-only state, lookup views and hidden columns. Row edits go through
 * OnDataSlaveChanged, which recalculates row and header totals and then copies quantities and
 * amounts onto the linked commessa analytic movement. The mImportaArticoli flag, shared with the
 * import and bill-of-materials code, makes OnDataSlaveChanged return at once during bulk updates,
 * and row editing is refused until the header has a causale and a deposito.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Listini;
using Pellarex.Produzione;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.Enum;
using System.Diagnostics;

namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager : MagazzinoManagerBase
    {
        #region OnDataLoaded
        /// <summary>
        /// After the base load, lookup views and column visibility are rebuilt from the loaded
        /// causale and currency formats are applied. The analytic ripartition type is copied from
        /// the causale onto the entity, so on load the entity's value follows the causale.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaViewName(Entity.CausaleMagazzinoEDI);
            ImpostaVisibilitaColonne();
            ImpostaVisibilitaColonneFattConv();
            ImpostaVisibilitaColonneListino();

            ImpostaFormatoValuta();

            Entity.TipoRipartizioneAnalitica = Entity.CausaleMagazzinoEDI.TipoRipartizioneAnalitica;
            // Once the document number has been assigned, the bollettario can no longer be
            // changed; AbilitaControlli applies the same rule, together with others, when the card
            // enters edit mode.
            CodBollettario.IsReadOnly = Entity.NumerazioneGiaAssegnata;

            // A closed document (TipoAvanzamento Chiuso) has its analytic header fields locked.
            // Otherwise the causale is editable, Commessa only once a causale analitica commessa
            // exists, and Sottocommessa only once a commessa is set. This is the same chain that
            // OnDataChanged_CodCausaleCommessa and the Commessa case of OnDataChanged keep up to
            // date.
            if(Entity.TipoAvanzamento == TipoAvanzamento.Chiuso)
            {
                CodCausaleAnalitica.IsReadOnly = true;
                Commessa.IsReadOnly = true;
                Sottocommessa.IsReadOnly = true;
            }
            else
            {
                CodCausaleAnalitica.IsReadOnly = false;
                Commessa.IsReadOnly = String.IsNullOrEmpty(Entity.CausaleAnaliticaCommessa);
                Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);
            }
        }
        #endregion

        #region  OnBeforeAction
        /// <summary>
        /// Returns a warning list instead of the base result when an explosion is requested on a
        /// row with zero quantity, because the explosion is driven by the row quantity; every other
        /// action goes to the base.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            // Leaving edit mode or searching resets the counterpart lookup to the generic view,
            // because ImpostaViewName narrows it to clients, suppliers or tills according to the
            // causale.
            if(action == DefaultActions.Cancel || action == DefaultActions.Search || action == DefaultActions.None)
                IdAnagrafica.ViewName = DefaultViews.Anagrafiche;

            if (action == CustomActions.CMEsplosioneDistintaBase || action == CustomActions.SKEsplosioneDistintaBase)
            {
                RigaDocumento riga = RigheDocumento.CurrentItem as RigaDocumento;
                if(riga != null && riga.Quantita == 0)
                {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem("Impostare una quantità diversa da zero", -1, MessageType.Warning));
                    return messageList;
                }
            }

            return base.OnBeforeAction(action);
        }
        #endregion

        #region OnDataChanged
        /// <summary>
        /// Dispatches header property changes after the base has processed them; properties not
        /// listed need no extra work here.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case PropertyNames.CausaleMagazzino:
                    {
                        OnDataChanged_CausaleMagazzino(true);
                        break;
                    }
                case PropertyNames.CausaleMagazzino2:
                    {
                        // Clearing the second causale leaves the header as it is. Only a non-blank
                        // code is looked up, by code alone with no date, unlike the main causale,
                        // and then applied with defaults.
                        if(!String.IsNullOrWhiteSpace(Entity.CausaleMagazzino2))
                        {
                            CausaliMagazzino causaleMagazzino = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CausaleMagazzino2);
                            Entity.SetCausaleMagazzino2Testa(causaleMagazzino, true);
                        }
                        break;
                    }
                case PropertyNames.Deposito:
                    {
                        AbilitaControlli();
                        break;
                    }
                case PropertyNames.IdAnagrafica:
                    {
                        // The old counterpart id arrives boxed and is unboxed as int so
                        // CheckControparte receives the previous id.
                        OnDataChanged_IdAnagrafica((int)e.OldValue);
                        break;
                    }
                case PropertyNames.DataRegistrazione:
                    {
                        // Numbering and the bollettario lookup work per year
                        // (CodBollettario_BrowserFilter filters on the registration year). The
                        // linked number is therefore re-read only when the registration date moves
                        // into another year, not for a change within the same year.
                        if(Entity.DataRegistrazione.Year != ((DateTime)e.OldValue).Year)
                        {
                            ImpostaNumeroDocumentoCollegato();
                        }
                        break;
                    }
                case PropertyNames.NumeroDocumento:
                    {
                        OnDataChanged_NumeroDocumento((string)e.OldValue);
                        break;
                    }
                case PropertyNames.Bollettario:
                    {
                        // A different bollettario needs its own numbering, so the linked number is
                        // looked up again.
                        ImpostaNumeroDocumentoCollegato();
                        break;
                    }
                case PropertyNames.CausaleAnaliticaCommessa:
                    {
                        OnDataChanged_CodCausaleCommessa(e);
                        break;
                    }
                case PropertyNames.Commessa:
                    {
                        // Sottocommessa is editable only with a commessa. Choosing a commessa
                        // replaces the sottocommessa with the commessa's default, or blanks it
                        // when there is none, and on sales registers also takes the commessa's
                        // business unit. Clearing the commessa blanks the sottocommessa.
                        Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);
                        if(!String.IsNullOrWhiteSpace(Entity.Commessa))
                        {
                            Pellarex.Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                            if(!String.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                                Entity.SottoCommessa = commessa.SottoCommessaDefault;
                            else
                                Entity.SottoCommessa = String.Empty;

                            if (Entity.TipoRegistro == TipoRegistro.Vendite)
                                Entity.UnitaBusiness = commessa.UnitaBusinessDaCliente;
                        }
                        else
                        {
                            Entity.SottoCommessa = String.Empty;
                        }
                            
                        break;
                    }
            }
            
        }

        /// <summary>
        /// Loads the counterpart for the current counterpart type and id. An invalid result is
        /// ignored, and a valid one is applied with defaults only when CheckControparte, given the
        /// old id, returns true. Currency formats are refreshed in every case.
        /// </summary>
        protected virtual void OnDataChanged_IdAnagrafica(int oldValue)
        {
            ControparteMagazzinoResult controparte = AlbeTorCommon.GetControparteMagazzinoResult(mServerCommand.AlbeTor, Entity.TipologiaControparte, Entity.IdAnagrafica);
            if (controparte.IsValid)
            {
                if(CheckControparte(oldValue, controparte))
                    Entity.SetControparte(controparte, true);
            }
            ImpostaFormatoValuta();
        }

        /// <summary>
        /// Validates a number typed by the user, only when the numbering is automatic and the
        /// number is not blank. The number is pushed into the numbering and checked; on any error
        /// the message is shown and both the entity and the numbering go back to the old value.
        /// Otherwise the prefix and suffix are stripped and the bare number goes to
        /// NumeroModificato; for client counterparts it must also parse as an int.
        /// </summary>
        protected virtual void OnDataChanged_NumeroDocumento(string oldValue)
        {
            if(Entity.NumerazioneDocumentoEDI != null && !Entity.NumerazioneDocumentoEDI.NumerazioneManuale && !String.IsNullOrWhiteSpace(Entity.NumeroDocumento))
            {
                MessageList errorMessageList = new MessageList();
                Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                Entity.NumerazioneDocumentoEDI.CheckNumeroDocumento(errorMessageList);

                if (!errorMessageList.IsEmpty)
                {
                    errorMessageList.Add(new MessageItem("Numero documento non valido", -1, "NumeroDocumento"));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), errorMessageList);
                    Entity.NumeroDocumento = oldValue;
                    Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                    return;
                }

                // Cuts prefix and suffix by their lengths, so the value must be at least as long
                // as both together or Substring throws. Example: prefix "A", suffix "/X" and
                // number "A12/X" of length 5 give Substring(1, 5 - 1 - 2) = "12".
                string numeroDocumento = Entity.NumeroDocumento.Substring(Entity.NumerazioneDocumentoEDI.Prefisso.Length, Entity.NumeroDocumento.Length - Entity.NumerazioneDocumentoEDI.Prefisso.Length - Entity.NumerazioneDocumentoEDI.Suffisso.Length);
                if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente)
                {
                    int value = 0;
                    // A client number such as "12B" fails TryParse and is rejected the same way as
                    // a failed check. The list is reused, but the check left it empty, so it holds
                    // only this message.
                    if (!int.TryParse(numeroDocumento, out value))
                    {
                        errorMessageList.Add(new MessageItem("Il Numero Documento può essere solo numerico!", -1, "NumeroDocumento"));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), errorMessageList);
                        Entity.NumeroDocumento = oldValue;
                        Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                    }
                    else
                    {
                        NumeroModificato(numeroDocumento);
                    }
                }
                else
                {
                    NumeroModificato(numeroDocumento);
                }
            }
        }

        /// <summary>
        /// Resolves the causale at the registration date and applies it to the header, with
        /// defaults when applicaDefault is true. Views are set from the result first. Control
        /// state, columns and the linked number are refreshed after SetCausaleMagazzinoTesta
        /// because they read the entity's causale data. A causale that increments no bollettario
        /// clears Bollettario in ImpostaViewName, so ImpostaNumeroDocumentoCollegato then does
        /// nothing.
        /// </summary>
        protected virtual void OnDataChanged_CausaleMagazzino(bool applicaDefault)
        {
            CausaleMagazzinoResult result = AlbeTorCommon.GetCausaleMagazzinoResult(mServerCommand.AlbeTor, Entity.CausaleMagazzino, Entity.DataRegistrazione, true);
            ImpostaViewName(result.CausaleMagazzino.TipoControparte, result.CausaleMagazzino.IncrementaBollettario);
            Entity.SetCausaleMagazzinoTesta(result, applicaDefault);

            AbilitaControlli();
            ImpostaVisibilitaColonne();
            ImpostaVisibilitaColonneListino();
            ImpostaNumeroDocumentoCollegato();
        }
        #endregion

        #region OnAllowAction
        /// <summary>
        /// Gates actions against the current row. With no current row every action, including the
        /// header-level ones below, falls back to the base answer, so these rules apply only while
        /// a row is selected.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaDocumento riga = RigheDocumento.CurrentItem as RigaDocumento;
            if (riga == null)
                return base.OnAllowAction(action);

            switch (action)
            {
                case DefaultActions.DocumentoOrigine:
                    // The origin document opens only for a saved movement that is linked, by type
                    // and non-zero id, to an active-cycle or passive-cycle document.
                    return Entity.EntityState != CardEntityState.Added &&
                           Entity.TipoDocumentoCollegato != TipologiaDocumento.Nessuno &&
                           Entity.IdDocumentoCollegato != 0 &&
                           (Entity.TipoFamigliaDocumentoCollegato == TipoFamigliaDocumento.CicloAttivo ||
                            Entity.TipoFamigliaDocumentoCollegato == TipoFamigliaDocumento.CicloPassivo);
                case CustomActions.MovimentoAnaliticoCom:
                    return OnAllowAction_MovimentoAnaliticoCom();
                case CustomActions.CMImportXls:
                    return Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified;
                case CustomActions.CMInfoArticolo:
                    return !string.IsNullOrWhiteSpace(riga.Articolo);
                case CustomActions.CMRicalcolaTotali:
                    // Recalculation needs edit mode (any state other than None) and an article on
                    // the row.
                    if (Entity.EntityState == CardEntityState.None)
                        return false;
                    return !string.IsNullOrWhiteSpace(riga.Articolo);
                case CustomActions.CMGenerazioneCodiciArticolo:
                    return AbilitaImportazioneArticoli();
                // Explode, implode and lot quantities are disabled whenever a row is current;
                // bill-of-materials work uses the dedicated actions below.
                case CustomActions.CMEsplodi:
                case CustomActions.CMImplodi:
                case CustomActions.CMQuantitaLotti:
                    return false;  
                case CustomActions.CMEsplosioneDistintaBase:
                    return AbilitaEsplosioneDistintaBase(riga);
                case CustomActions.CMImplodiDistintaBase:
                    return AbilitaImplodiDistintaBase(riga);
                case CustomActions.CMDistintaBase:
                    return riga != null && !string.IsNullOrWhiteSpace(riga.Articolo) && riga.IsDistintaBase;
                case CustomActions.SKEsplosioneDistintaBase:
                    // Unlike the context-menu explosion, this variant also requires an article, so
                    // it is not offered on a blank row even though AbilitaEsplosioneDistintaBase
                    // accepts one.
                    return Entity.EntityState != CardEntityState.None && !string.IsNullOrWhiteSpace(riga.Articolo) && AbilitaEsplosioneDistintaBase(riga);

                default:
                    return base.OnAllowAction(action);

            }
        }

        /// <summary>
        /// Enabled only when the header has a causale analitica commessa, the header flag is on and
        /// at least one row generates a commessa movement. In view mode (state None) the movements
        /// must also have been generated already.
        /// </summary>
        private bool OnAllowAction_MovimentoAnaliticoCom()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
            {
                bool allow = Entity.GeneraMovimentoCommessa && Entity.GetRigheDocumento<RigaDocumento>().Where(r => r.GeneraMovimentoCom).Count() > 0;

                if (Entity.EntityState == CardEntityState.None)
                    allow = allow && Entity.MovimentiComGenerati;

                return allow;
            }
            else return false;
        }
        #endregion

        #region OnAction
        /// <summary>
        /// Runs the base action first, then the card-specific work. The current row is read before
        /// base.OnAction, so each row-level case acts on the row selected when the action was
        /// invoked. The row cases skip a null row, except CMDistintaBase, which relies on
        /// OnAllowAction enabling it only while a row is current.
        /// </summary>
        protected override void OnAction(string action)
        {
            RigaDocumento riga = RigheDocumento.CurrentItem as RigaDocumento;
            base.OnAction(action);
            switch (action)
            {
                // Nothing extra is done on Modify; control read-only state is set in
                // OnAfterAction.
                case DefaultActions.Modify:
                    break;
                case DefaultActions.DocumentoOrigine:
                    {
                        VisualizzaDocumento(Entity.TipoDocumentoCollegato, Entity.IdDocumentoCollegato);
                        break;
                    }
                case CustomActions.MovimentoAnaliticoCom:
                    {
                        ApriMovimentoAnaliticoCom();
                        break;
                    }
                case CustomActions.CMImportXls:
                    {
                        ImportaMovimentoMagazzinoDaXls();
                        break;
                    }
                case CustomActions.CMExportTemplateXls:
                    {
                        EsportaTemplateMovimentoMagazzinoDaXls();
                        break;
                    }
                case CustomActions.CMRicalcolaTotali:
                    {
                        Entity.RicalcolaRighe();                        
                        break;
                    }
                case CustomActions.CMEsplosioneDistintaBase:
                    {
                        if (riga != null)
                            EsplosioneDistintaBase(riga);
                        break;
                    }
                case CustomActions.CMImplodiDistintaBase:
                    {
                        if (riga != null)
                            ImplodiDistintaBase(riga);
                        break;
                    }
                case CustomActions.CMDistintaBase:
                    {
                        ApriDistintaBase(riga.TipoDistinta, riga.Articolo, 1);
                        break;
                    }
                // Prints labels for the whole document, with no article range.
                case CustomActions.CMStampaEtichetteBarCodeDocumentiRighe:
                    {
                        ApriStampaEtichetteBarCode();                        
                        break;
                    }
                // Prints labels limited to the current row's article.
                case CustomActions.CMStampaEtichetteBarCodeDocumenti:
                    {
                        if (riga != null)
                            ApriStampaEtichetteBarCode(riga);
                        break;
                    }
                case CustomActions.SKEsplosioneDistintaBase:
                    {
                        if(riga != null)
                            EsplosioneDistintaBaseSK(riga);
                        break;
                    }
            }

        }
        #endregion

        #region OnAfterAction
        /// <summary>
        /// After actions that put the card into an edit state, AbilitaControlli re-enables or locks
        /// the header controls, because their rules depend on the entity state and the causale.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            if (action == DefaultActions.Insert || action == DefaultActions.Modify
                || action == DefaultActions.SelectTemplate || action == DefaultActions.Duplicate)
            {
                AbilitaControlli();
            }
        }
        #endregion

        #region OnPaste
        /// <summary>
        /// Pastes document rows copied from another document. The clipboard JSON is turned, row by
        /// row, into delimited text laid out by SchemaImportazioneCopiaIncolla, the same shape as a
        /// file import. The server turns that text into row results, which are imported at the
        /// current row. Without a current row the insertion id defaults to 1.
        /// </summary>
        protected override void OnPaste(string json)
        {
            base.OnPaste(json);

            RigaDocumento rigaCorrente = RigheDocumento.CurrentItem as RigaDocumento;
            int numeroDocumento = 1;
            if (rigaCorrente != null)
                numeroDocumento = rigaCorrente.IdRiga;

            StringBuilder stringBuilder = new StringBuilder();

            JObject tempjson = JObject.Parse(json);
            JToken itemName = tempjson.Property("ItemName").Value;
            Common.UtilityGestionale.TipoFamiglia(Common.UtilityGestionale.GetTipoDocumentoFromItemName(itemName.Value<string>()));

            // Only pasted rows whose TipoRiga is 1 or 4 are converted; all other rows are skipped.
            foreach (JToken riga in tempjson.Property("Righe").Value.Value<JArray>().Where(a => a.Value<int>("TipoRiga") == 1 || a.Value<int>("TipoRiga") == 4))
            {
                // Reset for each row. It is set when the schema reaches the Causale1 field, and
                // from then on it blanks Causale1, Causale2 and Deposito2 for the rest of the row.
                // Causale1 must therefore come before those fields in the schema for them to be
                // blanked.
                bool isDeposito2Converted = false;
                foreach (SchemaImportazioneFileRighe rigaSchema in Entity.SchemaImportazioneCopiaIncolla.Righe)
                {
                    string stringa = "";

                    // Fields whose schema code starts with "NCP" come from the row's Extensions
                    // object. The loop writes "<blank>" for each property that does not match and
                    // stops one step after a match. The result is the matching value, or "<blank>"
                    // when nothing matches or there are no extensions. Example: extensions {A,
                    // NCP1} for code NCP1 give "<blank>" and then NCP1's value.
                    if (rigaSchema.Codice.StartsWith("NCP"))
                    {
                        if (riga["Extensions"].HasValues)
                        {
                            bool found = false;
                            foreach (JToken extensionItem in riga["Extensions"])
                            {
                                JProperty jProperty = (JProperty)extensionItem;
                                if (found)
                                    break;

                                if (jProperty.Name == rigaSchema.Codice)
                                {
                                    stringa = riga["Extensions"][rigaSchema.Codice].Value<string>();
                                    found = true;
                                }
                                else
                                {
                                    stringa = "<blank>";
                                }
                            }
                        }
                        else
                        {
                            stringa = "<blank>";
                        }
                    }
                    else
                    {
                        // Other fields are read from the JSON property that the schema code maps
                        // to; a property missing from the JSON leaves the field empty.
                        string codice = rigaSchema.Codice;
                        JToken dato = riga[Common.UtilityGestionale.GetNomeProprietaFromCodiceCampo(codice)];
                        if (dato != null)
                        {
                            // A pasted Causale1 is compared with the header causale to decide
                            // whether the row's own causali and second deposit are kept.
                            if (codice == "Causale1")
                            {
                                string codiceCausale = dato.Value<string>();
                                if (!string.IsNullOrWhiteSpace(codiceCausale))
                                {
                                    CausaliMagazzino tempCausale = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, codiceCausale);

                                    bool CausaleRigaIsDeposito2Depositi = tempCausale.MovimentoDaDepositoADeposito;
                                    Segno CausaleRigaSegnoCausaleTesta = tempCausale.SegnoCausale;

                                    // True when the pasted causale and the header causale disagree
                                    // on deposit-to-deposit transfer. When the row causale is not
                                    // a transfer, it is also true when their signs clash: a row
                                    // causale Negativo or Nessuno under a Positivo header, or
                                    // Positivo or Nessuno under a Negativo header. Example: a
                                    // Positivo header with a Negativo row causale gives true; both
                                    // Positivo gives false.
                                    isDeposito2Converted = Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito != CausaleRigaIsDeposito2Depositi ||
                                                          ((!CausaleRigaIsDeposito2Depositi &&
                                                          ((CausaleRigaSegnoCausaleTesta == Segno.Negativo || CausaleRigaSegnoCausaleTesta == Segno.Nessuno) && Entity.CausaleMagazzinoEDI.SegnoCausale == Segno.Positivo || (CausaleRigaSegnoCausaleTesta == Segno.Positivo || CausaleRigaSegnoCausaleTesta == Segno.Nessuno) && Entity.CausaleMagazzinoEDI.SegnoCausale == Segno.Negativo)));

                                }
                            }
                            // When the flag is set, Causale1, Causale2 and Deposito2 are written
                            // empty for this row; every other field keeps its pasted value.
                            if (!isDeposito2Converted || (codice != "Causale1" && codice != "Causale2" && codice != "Deposito2"))
                                stringa = dato.Value<string>();

                        }
                    }

                    if (!string.IsNullOrWhiteSpace(stringa))
                    {
                        // A line break inside a value would split the row across lines of the
                        // import text, so each one is replaced with a "<newline>" marker. CRLF is
                        // replaced first so it becomes one marker rather than two.
                        stringa = stringa.Replace("\r\n", "<newline>")
                                         .Replace("\n", "<newline>")
                                         .Replace("\r", "<newline>");
                    }

                    stringBuilder.Append(stringa);
                    // Every field, empty or not, is followed by the separator, so field positions
                    // match the schema.
                    stringBuilder.Append(Entity.SchemaImportazioneCopiaIncolla.TipoSeparatore);

                }
                // The builder holds every row so far, and its last character is this row's
                // trailing separator. That separator is removed before the line break, which
                // assumes a one-character separator.
                if (stringBuilder.Length > 1)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                stringBuilder.Append(Environment.NewLine);
            }
            // The whole text goes to the server in one call with the copy-and-paste schema code,
            // and numeroDocumento, the current row id, tells it where the new rows go.
            List<RigaMovimentoResult> RigheRes = AlbeTorCommon.GetRigaMovimentoResultArray(mServerCommand.AlbeTor, Entity, numeroDocumento, "MagazzinoCopiaInc", stringBuilder.ToString(), TipoImportazione.CopiaIncolla);
            // Each result's ScontoAValore is taken from its ImportoSconto before import, so the
            // discount amount is carried as a value discount.
            RigheRes.ForEach(a => a.PrezziProdotto.ScontoAValore = a.PrezziProdotto.ImportoSconto);
            ImportaRigheDaFileAsync(RigheRes, TipoImportazione.CopiaIncolla);
        }

        #endregion

        #region Eventi Slave
        /// <summary>
        /// Base hooks that read and write a row's non-invoiced quantities; a row that is not a
        /// RigaDocumento leaves the ref values and the row untouched.
        /// </summary>
        protected override void GetQtaNonFatturataOld(ref decimal qtaNonFatturata, ref decimal qtaNonFatturataBase, RigaDocumentoBase riga)
        {
            RigaDocumento rigaDocumento = riga as RigaDocumento;
            if (rigaDocumento != null)
            {
                qtaNonFatturata = rigaDocumento.QuantitaNonFatturata;
                qtaNonFatturataBase = rigaDocumento.QuantitaNonFatturataBase;
            }
        }

        protected override void SetNonFatturataOld(decimal qtaNonFatturata, decimal qtaNonFatturataBase, RigaDocumentoBase riga)
        {
            RigaDocumento rigaDocumento = riga as RigaDocumento;
            if (rigaDocumento != null)
            {
                rigaDocumento.QuantitaNonFatturata = qtaNonFatturata;
                rigaDocumento.QuantitaNonFatturataBase = qtaNonFatturataBase;
            }
        }

        /// <summary>
        /// Per-row change handling. It returns at once while mImportaArticoli is set, which
        /// RicalcolaRigheDistintaBase does while rescaling component rows, so bulk changes do not
        /// re-run this logic row by row. Only RigheDocumento changes are handled; after the
        /// property-specific work, every change is also checked against the commessa analytic
        /// movement.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (mImportaArticoli)
                return;

            base.OnDataSlaveChanged(e);
            RigaDocumento riga = (RigaDocumento)e.CurrentItem;
            MessageList messageList = new MessageList();

            if (e.DataSlave == DataSlaves.RigheDocumento)
            {
                // New rows take the header's commessa data on each change. The exception is a
                // change to the row's own commessa or sottocommessa, which ImpostaDatiAnalitica
                // would otherwise overwrite with the header values.
                if (e.Property != PropertyNames.Commessa && e.Property != PropertyNames.SottoCommessa)
                    ImpostaDatiAnalitica(riga);

                switch (e.Property)
                {

                    // A new unit invalidates the movement details and any links to origin
                    // documents, so they are deleted and the user is warned when the row had
                    // details, locations or variants. The conversion factor is read for the
                    // article and unit, and the base quantity becomes the rounded product: 3 boxes
                    // with factor 12 give QuantitaBase 36. Prices are read again only with a
                    // non-zero factor.
                    case PropertyNames.UnitaMisura:
                        {
                            Entity.CancellaDettagliMovimentazione(riga);
                            if(riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
                            {
                                messageList.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
                            }

                            FattoreConversioneResult fatt = Pellarex.Common.AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, riga.Articolo, riga.UnitaMisura);
                            riga.FattoreConversione = fatt.FattoreConversione;
                            riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * fatt.FattoreConversione);

                            if (riga.FattoreConversione != 0)
                            {
                                PrezziScontiProdottoRigaDocumento prezziSconti = LeggiPrezziScontiProdotto(riga);
                                Entity.SetPrezziArticolo(riga, prezziSconti);
                            }

                            CalcolaTotali(riga);
                            break;

                        }


                    // A hand-edited factor recomputes only the base quantity and totals; unlike a
                    // unit change, prices are not read again.
                    case PropertyNames.FattoreConversione:
                        {
                            riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);
                            CalcolaTotali(riga);

                            break;
                        }

                    // No old value means there is nothing to restore or to scale from. A quantity
                    // that makes the net quantity negative is put back with a warning. The
                    // component rows of a bill of materials are then scaled by new quantity over
                    // old; after a revert the two are equal, so the coefficient is 1.
                    case PropertyNames.Quantita:
                        {
                            if (e.OldValue == null)
                                break;

                            if(riga.QuantitaNetta < 0)
                            {
                                riga.Quantita = (decimal)e.OldValue;
                                MessageList messageListt = new MessageList();
                                messageListt.Add(new MessageItem("La Quantità non può essere minore della Quantità Non Fatturata", -1, MessageType.Warning));
                                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageListt);
                                CalcolaTotali(riga);
                            }

                            RicalcolaRigheDistintaBase((decimal)e.OldValue, riga);
                            break;
                        }

                    // The non-invoiced quantity is put back when it makes the net quantity
                    // negative or is itself negative. Both checks share one message list, so when
                    // both fire the second popup shows both warnings. Totals are recalculated
                    // either way.
                    case PropertyNames.QuantitaNonFatturata:
                        {
                            if (e.OldValue == null)
                                break;

                            if (riga.QuantitaNetta < 0)
                            {
                                riga.QuantitaNonFatturata = (decimal)e.OldValue;
                                messageList.Add(new MessageItem("La Quantità Non Fatturata non può essere maggiore della Quantità", -1, MessageType.Warning));
                                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
                            }

                            if (riga.QuantitaNonFatturata < 0)
                            {
                                riga.QuantitaNonFatturata = (decimal)e.OldValue;
                                messageList.Add(new MessageItem("La Quantità Non Fatturata non può essere negativa", -1, MessageType.Warning));
                                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
                            }

                            CalcolaTotali(riga);

                            break;
                        }

                    // Only a valid listino is applied; an invalid one changes nothing else. The
                    // sale price type is copied only when the header causale's counterpart is a
                    // client. Prices and discounts are then read again from the server for the new
                    // listino, and the row totals and the listino lookup view are updated.
                    case PropertyNames.IdListino:
                        {
                            Pellarex.Listini.Listino listino = Pellarex.Listini.AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListino);
                            if (listino.IsValid)
                            {
                                riga.TipoListino = listino.TipoListino;
                                if(Entity.CausaleMagazzinoEDI.TipoControparte == TipoAnagraficaOperativa.Cliente)
                                    riga.TipoPrezzoListino = listino.TipoPrezzo;

                                PrezziScontiProdottoRigaDocumento prezziSconti = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);
                                Entity.SetPrezziArticolo(riga, prezziSconti);

                                Entity.CalcolaTotaliRiga(riga);
                                ImpostaViewNameListini(riga);
                            }
                            
                            break;
                        }

                    // Works like the sale listino but without a price type; the lookup view
                    // follows the new purchase listino type.
                    case PropertyNames.IdListinoAcquisto:
                        {
                            Pellarex.Listini.Listino listino = Pellarex.Listini.AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListinoAcquisto);
                            if (listino.IsValid)
                            {
                                riga.TipoListinoAcquisto = listino.TipoListino;
                                PrezziScontiProdottoRigaDocumento prezziSconti = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);
                                Entity.SetPrezziArticolo(riga, prezziSconti);

                                Entity.CalcolaTotaliRiga(riga);
                                ImpostaViewNameListinoAcquisto(riga);
                            }
                            
                            break;
                        }

                    // A row commessa brings its default sottocommessa and riparto type. The
                    // business unit is taken from the commessa on sales registers and cleared
                    // otherwise. These assignments are grouped in RunWithoutNotification, and the
                    // analytic movement is then updated directly with the row's current causale.
                    case PropertyNames.Commessa:
                        {
                            Pellarex.Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, riga.Commessa);
                            RunWithoutNotification(() =>
                            {
                                riga.SottoCommessa = commessa.SottoCommessaDefault;
                                riga.TipoRipartoCommessa = commessa.TipoRiparto;

                                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                                    riga.UnitaBusiness = commessa.UnitaBusinessDaCliente;
                                else
                                    riga.UnitaBusiness = string.Empty;
                            });

                            AggiornaMovimentoAnalitico(riga, riga.CausaleAnalitica);
                            break;
                        }
                    // Passing the row's own causale as the old one makes the old and new signs
                    // equal, so AggiornaMovimentoAnalitico copies the codes and keeps each
                    // amount's current sign.
                    case PropertyNames.SottoCommessa:
                    case PropertyNames.ContoAnalitico:
                        {
                            AggiornaMovimentoAnalitico(riga, riga.CausaleAnalitica);
                            break;
                        }
                    case PropertyNames.CausaleAnalitica:
                        {
                            OnDataSlaveChanged_CausaleAnalitica(e, riga);
                            break;
                        }

                }

                // Runs for every row property, including those not in the switch. Only
                // amount-related properties change anything, and the popup appears only when the
                // helper added informational messages.
                MessageList msgList = new MessageList();
                OnDataSlaveChanged_RigheDocumento_Commesse(e, msgList);
                if (msgList.HasInfos)
                    base.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msgList);
            }
        }

        /// <summary>
        /// Applies a new analytic causale to a row. The row's commessa flag follows the causale,
        /// and the header flag is true when any row generates a commessa movement. The analytic
        /// movement is updated with the old causale, so amount signs flip when the causale sign
        /// changes. A blank causale clears the row's analytic data; otherwise the row takes the
        /// header commessa and sottocommessa and an account chosen for the causale.
        /// </summary>
        private void OnDataSlaveChanged_CausaleAnalitica(DataSlaveChangedEventArgs e, RigaDocumento riga)
        {
            CausaleMovimentoAnalitico causaleRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica);

            riga.GeneraMovimentoCom = causaleRiga.GeneraMovimentoCommessa;
            Entity.GeneraMovimentoCommessa = Entity.RigheDocumento.Where(a => a.GeneraMovimentoCom).Count() > 0;
            AggiornaMovimentoAnalitico(riga, (string)e.OldValue); 


            if (string.IsNullOrWhiteSpace(riga.CausaleAnalitica))
            {
                riga.Commessa = string.Empty;
                riga.SottoCommessa = string.Empty;
                riga.ContoAnaliticoCOM = string.Empty;
            }
            else
            {
                riga.Commessa = Entity.Commessa;
                riga.SottoCommessa = Entity.SottoCommessa;

                ImpostaContoAnalitico(riga, causaleRiga); 
            }

            // When the new causale no longer generates a commessa movement, the automatic
            // (non-manual) movement loses the analytic row linked to this row. When no analytic
            // rows remain, the movement's id is recorded in IdMovCommessaDaCancellare for
            // deletion.
            if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count() > 0
                && !causaleRiga.GeneraMovimentoCommessa && !Entity.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
            {
                RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAna = Entity.GetMovimentoAnaliticoCom().Righe.Where(a=> a.LinkIdRiga == riga.IdRiga).FirstOrDefault();
                Entity.GetMovimentoAnaliticoCom().Righe.Remove(rigaMovimentoAna);
                if(Entity.GetMovimentoAnaliticoCom().Righe.Count() == 0)
                {
                    Entity.IdMovCommessaDaCancellare = Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa;
                }
            }
        }

        /// <summary>
        /// Picks the row's commessa analytic account for a valid causale: the article's purchase
        /// account for a cost ripartition, the sales account otherwise. The article is read at the
        /// document date, or at the registration date when the document date is not after
        /// DateTime.MinValue. A blank article account falls back to the product category's default
        /// purchase or sales account.
        /// </summary>
        private void ImpostaContoAnalitico(RigaDocumento riga, CausaleMovimentoAnalitico causaleRiga)
        {
            CategoriaMerceologica categoriaMerceologica = new CategoriaMerceologica();
            ProdottiArticoli prodottiArticoli = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo, (Entity.DataDocumento > DateTime.MinValue) ? Entity.DataDocumento : Entity.DataRegistrazione);

            if (causaleRiga.IsValid)
            {
                riga.ContoAnaliticoCOM = causaleRiga.TipoRipartizione == TipoRipartoAnalitico.Costo ? prodottiArticoli.ContoAnaliticoCommessaAcquisti : prodottiArticoli.ContoAnaliticoCommessaVendite;

                if (string.IsNullOrWhiteSpace(riga.ContoAnaliticoCOM) && categoriaMerceologica != null)
                {
                    categoriaMerceologica = AlbeTorCommon.GetCategoriaMerceologica(mServerCommand.AlbeTor, riga.CategoriaMerceologica);
                    riga.ContoAnaliticoCOM = causaleRiga.TipoRipartizione == TipoRipartoAnalitico.Costo ? categoriaMerceologica.CodContoANAAcqComDefault : categoriaMerceologica.CodContoANAVenComDefault;
                }
            }
        }

        /// <summary>
        /// Rebuilds an analytic amount's sign after a causale change, in the cost or revenue column
        /// chosen by the header's ripartition type. The magnitude is multiplied by the integer
        /// value of the amount's current sign, and also by -1 when the old and new causale signs
        /// differ. Other ripartition types leave the row unchanged.
        /// </summary>
        private void RicalcolaSegniCOMDaCambioCausale(Segno segnoCausaleAnaliticaRigaOriginale, Segno segnoCausaleRigaNuova, RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento)
        {
            Segno segnoDaImpostare = Segno.Nessuno;
            switch (Entity.TipoRipartoCausaleAnalitica)
            {
                case TipoRipartoAnalitico.Costo:
                    segnoDaImpostare = (rigaMovimento.CostoVB < 0) ? Segno.Negativo : Segno.Positivo;


                    if (segnoCausaleRigaNuova == segnoCausaleAnaliticaRigaOriginale)
                        rigaMovimento.CostoVB = Math.Abs(rigaMovimento.CostoVB) * (int)segnoDaImpostare;
                    else
                        rigaMovimento.CostoVB = Math.Abs(rigaMovimento.CostoVB) * (int)segnoDaImpostare * -1;
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    segnoDaImpostare = (rigaMovimento.RicavoVB < 0) ? Segno.Negativo : Segno.Positivo;

                    if (segnoCausaleRigaNuova == segnoCausaleAnaliticaRigaOriginale)
                        rigaMovimento.RicavoVB = Math.Abs(rigaMovimento.RicavoVB) * (int)segnoDaImpostare;
                    else
                        rigaMovimento.RicavoVB = Math.Abs(rigaMovimento.RicavoVB) * (int)segnoDaImpostare * -1;
                    break;

            }
        }

        /// <summary>
        /// With validity dates enabled, only accounts whose end date is on or after the application
        /// date, or that have no end date, are listed. The pattern refers to the parameters by
        /// name, which joins the two conditions with OR.
        /// </summary>
        private void RigheDocumento_ContoAnaliticoCOM_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita",
                                                  PropertyNames.FineValidita,
                                                  "ANAPianoConti",
                                                  DataType.Date,
                                                  Operator.GreatEqual,
                                                  UserContext.Current.DataApplicazione));

                arg.Filters.Add(new DataParameter("DataFineValiditaNulla",
                                                  PropertyNames.FineValidita,
                                                  "ANAPianoConti",
                                                  DataType.Date,
                                                  Operator.Equal,
                                                  null));
            }
        }

        /// <summary>
        /// With validity dates enabled, client and supplier lookups list records still valid at the
        /// document date, or at the registration date when the document date is
        /// DBHelper.NullDateValue, plus records with no end date. Other counterpart types are not
        /// filtered.
        /// </summary>
        protected override void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                switch (Entity.TipologiaAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        {
                            arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";

                            if (Entity.DataDocumento != DBHelper.NullDateValue)
                                arg.Filters.Add(new DataParameter("FineValidita",
                                                                  PropertyNames.FineValidita,
                                                                  "STDAnagraficaClienti",
                                                                  DataType.Date,
                                                                  Operator.GreatEqual,
                                                                  Entity.DataDocumento));
                            else
                                arg.Filters.Add(new DataParameter("FineValidita",
                                                                  PropertyNames.FineValidita,
                                                                  "STDAnagraficaClienti",
                                                                  DataType.Date,
                                                                  Operator.GreatEqual,
                                                                  Entity.DataRegistrazione));

                            arg.Filters.Add(new DataParameter("FineValiditaNulla",
                                                              PropertyNames.FineValidita,
                                                              "STDAnagraficaClienti",
                                                              DataType.Date,
                                                              Operator.Equal,
                                                              null));

                            break;
                        }

                    case TipoAnagrafica.Fornitore:
                        {
                            arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";

                            if (Entity.DataDocumento != DBHelper.NullDateValue)
                                arg.Filters.Add(new DataParameter("FineValidita",
                                                                  PropertyNames.FineValidita,
                                                                  "STDAnagraficaFornitori",
                                                                  DataType.Date,
                                                                  Operator.GreatEqual,
                                                                  Entity.DataDocumento));
                            else
                                arg.Filters.Add(new DataParameter("FineValidita",
                                                                  PropertyNames.FineValidita,
                                                                  "STDAnagraficaFornitori",
                                                                  DataType.Date,
                                                                  Operator.GreatEqual,
                                                                  Entity.DataRegistrazione));

                            arg.Filters.Add(new DataParameter("FineValiditaNulla",
                                                              PropertyNames.FineValidita,
                                                              "STDAnagraficaFornitori",
                                                              DataType.Date,
                                                              Operator.Equal,
                                                              null));

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Bollettari are listed only for the registration year, which is why a change of year
        /// re-reads the linked number.
        /// </summary>
        private void CodBollettario_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", PropertyNames.Anno, null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
        }

        /// <summary>
        /// Narrows the first deposit by quality type, only with the Magazzino licence and a current
        /// row. Rows without an inspection class (IdClasseCollaudo 0) may use only Operativo
        /// deposits. With an inspection class, an incoming Causale1 excludes Operativo deposits and
        /// an outgoing one excludes Scarti. On a deposit-to-deposit causale, incoming excludes
        /// Operativo only when the second deposit is not itself Operativo.
        /// </summary>
        protected virtual void RigheDocumento_Deposito1_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                RigaDocumentoBase rigaDocumentoBase = RigheDocumento.CurrentItem as RigaDocumentoBase;

                if (rigaDocumentoBase != null)
                {
                    if (rigaDocumentoBase.IdClasseCollaudo != 0)
                    {
                        if (!rigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito)
                        {
                            if (rigaDocumentoBase.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            {
                                //Entrata
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Operativo));//No operator
                            }
                            else
                            {
                                //Uscita
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Scarti));
                            }
                        }
                        else
                        {
                            if (rigaDocumentoBase.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            {
                                // Entrata
                                if (rigaDocumentoBase.Deposito2_TipoDepositoQualita != TipoDepositoQualita.Operativo)
                                {
                                    arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Operativo));//No operator
                                }
                            }
                            else
                            {
                                //Uscita
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Scarti));
                            }
                        }
                    }
                    else
                    {
                        arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the first-deposit filter, driven by Causale2's flag and the first deposit's
        /// quality type; the transfer test still reads Causale1. One difference: without a
        /// transfer, an outgoing Causale2 allows only Operativo deposits, whereas the first deposit
        /// only excludes Scarti.
        /// </summary>
        protected virtual void RigheDocumento_Deposito2_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
        {

            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                RigaDocumentoBase rigaDocumentoBase = RigheDocumento.CurrentItem as RigaDocumentoBase;

                if (rigaDocumentoBase != null)
                {
                    if (rigaDocumentoBase.IdClasseCollaudo != 0)
                    {
                        if (!rigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito)
                        {
                            if (rigaDocumentoBase.Causale2_FlagQtaDisponibile == Segno.Positivo)
                            {
                                //Entrata
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Operativo));//No operator                        
                            }
                            else
                            {
                                //Uscita
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
                            }
                        }
                        else
                        {
                            if (rigaDocumentoBase.Causale2_FlagQtaDisponibile == Segno.Positivo)
                            {
                                // Entrata
                                if (rigaDocumentoBase.Deposito1_TipoDepositoQualita != TipoDepositoQualita.Operativo)
                                {
                                    arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Operativo));//No operator                        
                                }
                            }
                            else
                            {
                                //Uscita
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Scarti));//No operator                        
                            }
                        }
                    }
                    else
                    {
                        arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
                    }
                }
            }
        }

        #region Eventi modello N
        /// <summary>
        /// Refuses row editing until the header has both a causale and a deposito, before the base
        /// checks run. Then, per field: listino descriptions are locked without a counterpart. The
        /// purchase listino is editable only for client counterparts whose sale price type is
        /// Modificatore or UltimoCosto. A sottocommessa needs a commessa, and the analytic account
        /// needs a header that generates commessa movements.
        /// </summary>
        protected override void RigheDocumento_BeforeDataEdit(Pellarex.EstroAF.BeforeDataEditArg arg)
        {
            if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzino))
            {
                arg.CancelMessage = new TextItem("Impostare la Causale", -1);
                return;
            }

            if (string.IsNullOrWhiteSpace(Entity.Deposito))
            {
                arg.CancelMessage = new TextItem("Impostare il Deposito", -1);
                return;
            }

            base.RigheDocumento_BeforeDataEdit(arg);
            TextItem CampoNonEditabileMessage = new TextItem("Campo non editabile");
            RigaDocumento rigaDocumento = arg.CurrentItem as RigaDocumento;
            switch (arg.Property)
            {
                case PropertyNames.DescrizioneListino:
                    {
                        if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Nessuna)
                            arg.CancelMessage = CampoNonEditabileMessage;
                        break;
                    }

                case PropertyNames.DescrizioneListinoAcquisto:
                    {
                        if ((rigaDocumento.TipoPrezzoListino != TipoPrezzoListino.Modificatore && rigaDocumento.TipoPrezzoListino != TipoPrezzoListino.UltimoCosto) ||
                            Entity.TipologiaControparte != TipoAnagraficaOperativa.Cliente)
                            arg.CancelMessage = CampoNonEditabileMessage;
                        break;
                    }

                case PropertyNames.SottoCommessa:
                    {
                        if (string.IsNullOrEmpty(rigaDocumento.Commessa))
                            arg.CancelMessage = new TextItem("Campo non editabile, impostare prima la commessa");
                        break;
                    }

                case PropertyNames.ContoAnaliticoCOM:
                    {
                        if (!Entity.GeneraMovimentoCommessa)
                            arg.CancelMessage = new TextItem("Impossibile modificare i dati analitici: le informazioni sulla riga non generano analitica per Commessa");
                        break;
                    }

            }

            // A promotion's gift row (Sconto1 100, free-goods promotions enabled, linked to a
            // parent row, the shape GestisciRighePromozioni looks for) is locked except for its
            // two delivery dates. Its values are reset from the parent by GestisciRighePromozioni.
            if (rigaDocumento.Sconto1 == 100 && Entity.Impostazioni.PromozioniScontoMerce && rigaDocumento.RigaCollegata != 0)
            {
                if ((arg.Property != "DataPresConsegnaConfermata") && arg.Property != "DataPresConsegnaRichiesta")
                {
                    arg.CancelMessage = CampoNonEditabileMessage;
                    return;
                }
            }
            // The non-invoiced quantity is editable only on rows that allow it.
            if ((arg.Property == "QuantitaNonFatturata") && !rigaDocumento.AbilitaGestioneQuantitaNonFatturata)
            {
                arg.CancelMessage = CampoNonEditabileMessage;
                return;
            }
        }

        /// <summary>
        /// After a row is deleted, the header totals are recomputed and the analytic rows linked to
        /// it are removed. The popup appears only when that removal produced informational
        /// messages.
        /// </summary>
        protected override void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            base.RigheDocumento_AfterDelete(arg);

            Entity.CalcolaTotali();

            RigaDocumento riga = arg.CurrentItem as RigaDocumento;
            MessageList msgList = new MessageList();
            RigheDocumento_AfterDelete_Commesse(riga, msgList);
            if (msgList.HasInfos)
                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msgList);

        }

        /// <summary>
        /// Acts only with the AnaliticaCommesse licence and when the movement has at least one
        /// analytic row linked to the deleted row's id.
        /// </summary>
        private void RigheDocumento_AfterDelete_Commesse(RigaDocumento rigaMovimento, MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
                if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == rigaMovimento.IdRiga) > 0)
                    Entity.DeleteRigheMovimentoAnaliticoCom(rigaMovimento, messageList);
        }

        private void RigheDocumento_BrowserStart(Pellarex.EstroAF.BrowserStartArg arg)
        {
        }

        /// <summary>
        /// Lists analytic causali that generate a commessa movement without a cost-centre one,
        /// both, or neither, which leaves out cost-centre-only causali. Each parameter name appears
        /// once in the pattern, so repeated conditions are added under separate names such as
        /// SiCommessa2.
        /// </summary>
        private void CodCausaleAnalitica_BrowserFilter(BrowserFilterArg obj)
        {
            obj.Filters.ForceWherePattern = "(SiCommessa AND NoCentroDiCosto) OR (SiCommessa2 AND SiCentroDiCosto) OR (NoCommessa AND NoCentroDiCosto2)";
            obj.Filters.Add(new DataParameter("SiCommessa", PropertyNames.GeneraMovCom, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            obj.Filters.Add(new DataParameter("SiCommessa2", PropertyNames.GeneraMovCom, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            obj.Filters.Add(new DataParameter("SiCentroDiCosto", PropertyNames.GeneraMovCdc, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            obj.Filters.Add(new DataParameter("NoCommessa", PropertyNames.GeneraMovCom, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, false));
            obj.Filters.Add(new DataParameter("NoCentroDiCosto", PropertyNames.GeneraMovCdc, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, false));
            obj.Filters.Add(new DataParameter("NoCentroDiCosto2", PropertyNames.GeneraMovCdc, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, false));

        }

        /// <summary>
        /// Uses the same combinations as the header filter, restricted to causali whose ripartition
        /// type equals the header's TipoRipartoCausaleAnalitica, so the row lookup offers only
        /// causali of the header's type.
        /// </summary>
        private void RigheDocumento_CausaleAnalitica_BrowserFilter(BrowserFilterArg obj)
        {
            obj.Filters.ForceWherePattern = "TipoRipartizione AND ((SiCommessa AND NoCentroDiCosto) OR (SiCommessa2 AND SiCentroDiCosto) OR (NoCommessa AND NoCentroDiCosto2))";
            obj.Filters.Add(new DataParameter("SiCommessa", PropertyNames.GeneraMovCom, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            obj.Filters.Add(new DataParameter("SiCommessa2", PropertyNames.GeneraMovCom, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            obj.Filters.Add(new DataParameter("SiCentroDiCosto", PropertyNames.GeneraMovCdc, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            obj.Filters.Add(new DataParameter("NoCommessa", PropertyNames.GeneraMovCom, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, false));
            obj.Filters.Add(new DataParameter("NoCentroDiCosto", PropertyNames.GeneraMovCdc, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, false));
            obj.Filters.Add(new DataParameter("NoCentroDiCosto2", PropertyNames.GeneraMovCdc, "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, false));
            obj.Filters.Add(new DataParameter("TipoRipartizione", PropertyNames.TipoRipartizione, "ANACausaliMovimenti", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica));
        }

        /// <summary>
        /// Lists stock-managed articles that are not variant bases. With validity dates, the date
        /// condition is appended to the existing pattern, and the trailing space of the first
        /// pattern separates them, giving "NoMagazzino AND BaseVariante AND (DataFineValidita OR
        /// FineValiditaNulla) ". The reference date is the document date, or the registration date
        /// when the document date is DBHelper.NullDateValue.
        /// </summary>
        private void RigheDocumento_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "NoMagazzino AND BaseVariante ";
            arg.Filters.Add(new DataParameter("NoMagazzino", PropertyNames.NoMagazzino, null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("BaseVariante", PropertyNames.BaseVariante, "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND (DataFineValidita OR FineValiditaNulla) ";

                if (Entity.DataDocumento != DBHelper.NullDateValue)
                {
                    arg.Filters.Add(new DataParameter("DataFineValidita",
                                                  PropertyNames.FineValidita,
                                                  "MAGAnagraficaArticoli",
                                                  DataType.Date,
                                                  Operator.GreatEqual,
                                                  Entity.DataDocumento));

                    arg.Filters.Add(new DataParameter("FineValiditaNulla",
                                                      PropertyNames.FineValidita,
                                                      "MAGAnagraficaArticoli",
                                                      DataType.Date,
                                                      Operator.Equal,
                                                      null));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("DataFineValidita",
                      PropertyNames.FineValidita,
                      "MAGAnagraficaArticoli",
                      DataType.Date,
                      Operator.GreatEqual,
                      Entity.DataRegistrazione));

                    arg.Filters.Add(new DataParameter("FineValiditaNulla",
                                                      PropertyNames.FineValidita,
                                                      "MAGAnagraficaArticoli",
                                                      DataType.Date,
                                                      Operator.Equal,
                                                      null));
                }
            }
        }

        /// <summary>
        /// Lists company-wide listini plus this counterpart's own, VAT-exclusive and in the
        /// document exchange's base currency. Supplier listino types are used when the counterpart
        /// is a supplier, client types otherwise. The final pattern is "(TipoListinoAziendale OR
        /// (TipoListinoAnagrafico AND IdAnagrafica )) AND Ivato AND CodDivisa".
        /// </summary>
        protected override void RigheDocumento_DescrizioneListino_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoListinoAziendale OR (TipoListinoAnagrafico AND IdAnagrafica )) AND Ivato ";

            if(Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                arg.Filters.Add(new DataParameter("TipoListinoAnagrafico", PropertyNames.TipoListino, null, DataType.Int, Operator.Equal, TipoListino.AnagraficoFornitore));
                arg.Filters.Add(new DataParameter("TipoListinoAziendale", PropertyNames.TipoListino, null, DataType.Int, Operator.Equal, TipoListino.AziendaleFornitore));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoListinoAnagrafico", PropertyNames.TipoListino, null, DataType.Int, Operator.Equal, TipoListino.AnagraficoCliente));
                arg.Filters.Add(new DataParameter("TipoListinoAziendale", PropertyNames.TipoListino, null, DataType.Int, Operator.Equal, TipoListino.AziendaleCliente));
            }

            arg.Filters.Add(new DataParameter("IdAnagrafica", PropertyNames.IdAnagrafica, null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            arg.Filters.Add(new DataParameter("Ivato", PropertyNames.Ivato, null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND CodDivisa";
            arg.Filters.Add(new DataParameter("CodDivisa", PropertyNames.CodDivisa, null, DataType.String, Operator.Equal, Entity.CambioDocumentoEDI.ValutaBase.Divisa));
        }

        /// <summary>
        /// Purchase listini are filtered only by VAT exclusion and base currency, with no type or
        /// counterpart condition.
        /// </summary>
        protected override void RigheDocumento_DescrizioneListinoAcquisto_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "Ivato ";
            arg.Filters.Add(new DataParameter("Ivato", PropertyNames.Ivato, null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND CodDivisa";
            arg.Filters.Add(new DataParameter("CodDivisa", PropertyNames.CodDivisa, null, DataType.String, Operator.Equal, Entity.CambioDocumentoEDI.ValutaBase.Divisa));
        }

        /// <summary>
        /// Header and row commessa lookups share FiltraPerTipoRipartoCausaleAnalitica.
        /// </summary>
        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraPerTipoRipartoCausaleAnalitica(arg);
        }

        /// <summary>
        /// Sottocommesse are limited to the header commessa; with no commessa the list is not
        /// narrowed, although the field is then read-only.
        /// </summary>
        protected virtual void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter(
                        "CodCommessa",
                        PropertyNames.CodCommessa,
                        "ANAMatriceCommesse",
                        DataType.String,
                        Operator.Equal,
                        Entity.Commessa));
            }
        }

        private void RigheDocumento_Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraPerTipoRipartoCausaleAnalitica(arg);
        }

        /// <summary>
        /// Applies the same rule to the row, reading Commessa from the current row, so a row must
        /// be current.
        /// </summary>
        protected virtual void RigheDocumento_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumento riga = RigheDocumento.CurrentItem as RigaDocumento;

            if (!string.IsNullOrWhiteSpace(riga.Commessa))
            {
                arg.Filters.Add(new DataParameter(
                        "CodCommessa",
                        PropertyNames.CodCommessa,
                        "ANAMatriceCommesse",
                        DataType.String,
                        Operator.Equal,
                        riga.Commessa));
            }
        }

        /// <summary>
        /// Default deposits are limited to those whose quality type is 0.
        /// </summary>
        private void RigheDocumento_DepositoDefault_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", PropertyNames.TipologiaDepositoQualita, "MAGDepositi", DataType.Int, Operator.Equal, 0));
        }

        /// <summary>
        /// Builds the commessa filter. When the header has a ripartition type, commesse of the
        /// matching type (Costi for a cost causale, Ricavi otherwise) or of type Entrambi are
        /// listed. In any edit state with validity dates enabled, a commessa passes when it starts
        /// on or before and ends on or after the reference date, and a missing date counts as open.
        /// Only commesse that are not closed are then listed. In view mode only the type condition
        /// applies.
        /// </summary>
        private void FiltraPerTipoRipartoCausaleAnalitica(BrowserFilterArg arg)
        {
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti) ";
                arg.Filters.Add(new DataParameter("TipoRiparto", PropertyNames.TipoRiparto, "ANACommesse", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", PropertyNames.TipoRiparto, "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }

            if (Entity.EntityState != CardEntityState.None)
            {
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    // Example with a ripartition type: the final pattern is "(TipoRiparto OR
                    // TipoRipartoTutti) AND ((DataFineValidita AND DataInizioValidita) OR ...) AND
                    // Chiusa". Each date case uses its own parameter names because a name is used
                    // once per pattern.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND ((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
                    else
                        arg.Filters.ForceWherePattern += "((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";

                    // The reference date is the document date, or the registration date when the
                    // document date is a null date.
                    arg.Filters.Add(new DataParameter("DataFineValidita", PropertyNames.FineValidita, "ANACommesse", DataType.Date, Operator.GreatEqual, (!DBHelper.IsNullDate(Entity.DataDocumento)) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataFineValidita2", PropertyNames.FineValidita, "ANACommesse", DataType.Date, Operator.GreatEqual, (!DBHelper.IsNullDate(Entity.DataDocumento)) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataInizioValidita", PropertyNames.InizioValidita, "ANACommesse", DataType.Date, Operator.LessEqual, (!DBHelper.IsNullDate(Entity.DataDocumento)) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataInizioValidita2", PropertyNames.InizioValidita, "ANACommesse", DataType.Date, Operator.LessEqual, (!DBHelper.IsNullDate(Entity.DataDocumento)) ? Entity.DataDocumento : Entity.DataRegistrazione));

                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota", PropertyNames.FineValidita, "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota2", PropertyNames.FineValidita, "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota", PropertyNames.InizioValidita, "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota2", PropertyNames.InizioValidita, "ANACommesse", DataType.Date, Operator.Equal, null));

                }

                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + " AND Chiusa";
                else
                    arg.Filters.ForceWherePattern = "Chiusa";

                arg.Filters.Add(new DataParameter("Chiusa", PropertyNames.Chiusa, "ANACommesse", DataType.Boolean, Operator.Equal, 0));
            }

        }

        #endregion



        #endregion


        #region Metodi Overridati
        /// <summary>
        /// Adds the counterpart type, document exchange and category to the base price-and-discount
        /// parameters.
        /// </summary>
        protected override Pellarex.Common.PrezziScontiArticoloParamEntity AssegnaModalePrezziScontiArticolo(RigaDocumentoBase riga, string itemName)
        {
            Pellarex.Common.PrezziScontiArticoloParamEntity paramEntity = base.AssegnaModalePrezziScontiArticolo(riga, itemName);
            paramEntity.TipoAnagrafica = Entity.TipologiaAnagrafica;
            paramEntity.CambioDocumento = Entity.CambioDocumentoEDI;
            paramEntity.Categoria = Entity.Categoria;

            return paramEntity;
        }

        /// <summary>
        /// Sets the purchase listino lookup view from the row's purchase listino type. A null row,
        /// or any type other than the two supplier ones, uses the supplier grid view.
        /// </summary>
        protected override void ImpostaViewNameListinoAcquisto(RigaDocumentoBase riga)
        {
            RigaDocumento rigaDocumento = riga as RigaDocumento;
            if(riga == null)
            {
                RigheDocumento_DescrizioneListinoAcquisto.ViewName = DefaultViews.ListinoGrigliaFornitore;
                return;
            }

            TipoListino tipoListino = rigaDocumento.TipoListinoAcquisto;
            switch (tipoListino)
            {
                case TipoListino.AziendaleFornitore:
                    {
                        RigheDocumento_DescrizioneListinoAcquisto.ViewName = DefaultViews.ListinoAziendaleFornitore;
                        break;
                    }
                case TipoListino.AnagraficoFornitore:
                    {
                        RigheDocumento_DescrizioneListinoAcquisto.ViewName = DefaultViews.ListinoAnagraficoFornitore;
                        break;
                    }
                default:
                    {
                        RigheDocumento_DescrizioneListinoAcquisto.ViewName = DefaultViews.ListinoGrigliaFornitore;
                        break;
                    }

            }
        }

        /// <summary>
        /// Reads prices and discounts for the row from the server using the whole entity; the row
        /// must be a RigaDocumento.
        /// </summary>
        protected override PrezziScontiProdottoRigaDocumento LeggiPrezziScontiProdotto(RigaDocumentoBase riga)
        {
            return AlbeTorCommon.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, (RigaDocumento)riga);
        }

        /// <summary>
        /// Row totals are computed before header totals, so the header sums include this row's new
        /// amounts.
        /// </summary>
        protected override void CalcolaTotali(RigaDocumentoBase riga)
        {
            base.CalcolaTotali(riga);
            Entity.CalcolaTotaliRiga((RigaDocumento)riga);
            Entity.CalcolaTotali();
        }

        /// <summary>
        /// Header totals are recalculated once, after the base has imported all rows.
        /// </summary>
        protected override void ImportaRigheDaFileAsync(List<RigaMovimentoResult> righeResult, TipoImportazione tipoImportazione = TipoImportazione.ImportazioneDaFile)
        {
            base.ImportaRigheDaFileAsync(righeResult, tipoImportazione);
            Entity.CalcolaTotali();
        }
        #endregion

        #region Metodi Privati
        /// <summary>
        /// Explodes a row's bill without a dialog, valued at standard cost. When the row has an
        /// article it becomes the finished product: unit, quantity and factor come from the result,
        /// and the base quantity is quantity times factor, without rounding. The unit value is the
        /// finished product's value divided by the base quantity, or the whole value when that is
        /// zero. Example: value 120, quantity 2 and factor 3 give base quantity 6 and unit value
        /// 20. The components are then imported as rows; a blank row only receives components.
        /// </summary>
        protected virtual void EsplosioneDistintaBaseSK(RigaDocumento riga)
        {
            EsplosioneDistintaBaseEntityDataInfoMagazzino esplosioneDistintaBaseMagazzino = AlbeTorCommon.GetEsplosioneDistintaBase(mServerCommand.AlbeTor, Entity, riga, Entity.GeneraParametriEsplosioneDistinta(riga), TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandard);
            if(esplosioneDistintaBaseMagazzino != null)
            {
                if(!string.IsNullOrWhiteSpace(riga.Articolo))
                {
                    riga.UnitaMisura = esplosioneDistintaBaseMagazzino.UnitaMisura;
                    riga.Quantita = esplosioneDistintaBaseMagazzino.Quantita;
                    riga.FattoreConversione = esplosioneDistintaBaseMagazzino.FattoreConversione;
                    riga.QuantitaBase = esplosioneDistintaBaseMagazzino.Quantita * esplosioneDistintaBaseMagazzino.FattoreConversione;
                    riga.ValoreUnitario = (riga.QuantitaBase != 0) ? esplosioneDistintaBaseMagazzino.ValoreProdottoFinito / riga.QuantitaBase : esplosioneDistintaBaseMagazzino.ValoreProdottoFinito;
                    OnDataSlaveChanged_RigheDocumento_Commesse_Importo(riga); 

                    Entity.CalcolaTotaliRiga(riga);
                }
                ImportaRigheDaFileAsync(esplosioneDistintaBaseMagazzino.RigheDocumentoResult.Cast<RigaMovimentoResult>().ToList(), TipoImportazione.EsplosioneDistintaBase);
            }   
            
        }

        /// <summary>
        /// Explodes a row's bill through the explosion dialog. The processing date falls back from
        /// document date to registration date to the application date. Commessa, sottocommessa and
        /// analytic causale come from the row when set, else from the header, and RigaNuova marks a
        /// row without an article. The dialog is told whether the card is in view mode. On a
        /// result, a row with an article takes unit, quantity, factor and the product value
        /// directly as unit value, unlike the dialogless path, which divides by the base quantity.
        /// The components are then imported.
        /// </summary>
        private void EsplosioneDistintaBase(RigaDocumento riga)
        {
            EsplosioneDistintaBaseParamEntity paramEntity = new EsplosioneDistintaBaseParamEntity();
            paramEntity.TipoFamigliaDocumento = Entity.TipoFamiglia;
            paramEntity.TipoDocumento = Entity.TipoDocumento;
            paramEntity.DataElaborazione = !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : !DBHelper.IsNullDate(Entity.DataRegistrazione) ? Entity.DataRegistrazione : UserContext.Current.DataApplicazione;
            paramEntity.ProdottoFinito = riga.Articolo;
            paramEntity.TipoDistintaBase = TipoDistintaBase.DistintaBase;
            paramEntity.Quantita = riga.Quantita;
            paramEntity.UnitaMisura = riga.UnitaMisura;
            paramEntity.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandard;
            paramEntity.IdRiga = riga.IdRiga;
            paramEntity.Proprieta = Entity.CausaleMagazzino;
            paramEntity.Commessa = (!string.IsNullOrWhiteSpace(riga.Commessa)) ? riga.Commessa : Entity.Commessa;
            paramEntity.SottoCommessa = (!string.IsNullOrWhiteSpace(riga.SottoCommessa)) ? riga.SottoCommessa : Entity.SottoCommessa;
            paramEntity.CausaleAnalitica = (!string.IsNullOrWhiteSpace(riga.CausaleAnalitica)) ? riga.CausaleAnalitica : Entity.CausaleAnaliticaCommessa;
            paramEntity.RigaNuova = string.IsNullOrWhiteSpace(riga.Articolo);

            // The entity is kept in mEsplosioneDistintaBase and given the row's explosion
            // parameters before the dialog opens.
            mEsplosioneDistintaBase = mServerCommand.GetEntity<Pellarex.DistintaBase.EsplosioneDistintaBaseEntity>(ItemName.EsplosioneDistintaBaseMagazzino, paramEntity);

            mEsplosioneDistintaBase.RigaDocumentoEsplosioneDistinta = Entity.GeneraParametriEsplosioneDistinta(riga);
            
            EsplosioneDistintaBaseResultMovimento result = ClientCommand.ShowModal<EsplosioneDistintaBaseResultMovimento>(ItemName.EsplosioneDistintaBaseMagazzino, mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);

            if(result != null)
            {
                if (!string.IsNullOrWhiteSpace(riga.Articolo))
                {
                    riga.UnitaMisura = result.UnitaMisura;
                    riga.Quantita = result.Quantita;
                    riga.FattoreConversione = result.FattoreConversione;
                    riga.QuantitaBase = result.Quantita * result.FattoreConversione;
                    riga.ValoreUnitario = result.ValoreProdottoFinito;
                    OnDataSlaveChanged_RigheDocumento_Commesse_Importo(riga); 

                    Entity.CalcolaTotaliRiga(riga);
                }
                ImportaRigheDaFileAsync(result.RigheMovimentoResult, TipoImportazione.EsplosioneDistintaBase);
            }   
        }

        /// <summary>
        /// Removes the row's components through the entity, then recomputes header totals.
        /// </summary>
        private void ImplodiDistintaBase(RigaDocumento riga)
        {
            Entity.ImplodiDistintaBase(riga.IdRiga);
            Entity.CalcolaTotali();
        }

        /// <summary>
        /// Opens the bill card that matches the bill type, using the revision found for the
        /// article; nothing opens when no valid revision is found.
        /// </summary>
        protected virtual void ApriDistintaBase(TipoDistintaBase tipoDistinta, string articolo, int idRevisioneSemilavorato)
        {
            switch (tipoDistinta)
            {
                case TipoDistintaBase.DistintaBase:
                    {
                        DistintaBaseInfo distintaBaseInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo);
                        if(distintaBaseInfo.IsValid)
                            base.ClientCommand.ShowCard(ItemName.DistintaBase, distintaBaseInfo.IdDistinta);
                        break;
                    }
                case TipoDistintaBase.DistintaBaseKit:
                    {
                        DistintaBaseInfo distintaBaseInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo);
                        if (distintaBaseInfo.IsValid)
                            base.ClientCommand.ShowCard(ItemName.Kit, distintaBaseInfo.IdDistinta);
                        break;
                    }
                case TipoDistintaBase.DistintaBaseBundle:
                    {
                        DistintaBaseInfo distintaBaseInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo);
                        if (distintaBaseInfo.IsValid)
                            base.ClientCommand.ShowCard(ItemName.Boundle, distintaBaseInfo.IdDistinta);
                        break;
                    }
                case TipoDistintaBase.DistintaBaseNeutra:
                    {
                        ParametriAzienda parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(mServerCommand.AlbeTor);

                        // Neutral bills use the article code up to the first
                        // GenerazioneArticoliSeparatore1. With separator "." the article
                        // "ABC.RED.L" gives "ABC". An article without the separator is used
                        // whole.
                        int posSeparatore = articolo.IndexOf(parametriAzienda.GenerazioneArticoliSeparatore1);
                        string codArticolo = posSeparatore >= 0 ? articolo.Substring(0, posSeparatore) : articolo;
                        DistintaBaseInfo distintaBaseInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, codArticolo);
                        if (distintaBaseInfo.IsValid)
                            base.ClientCommand.ShowCard(ItemName.DistintaBaseNeutra, distintaBaseInfo.IdDistinta);
                        break;
                    }
            }
        }

        /// <summary>
        /// Explosion needs edit mode, the DistintaBase licence and a row. Because &amp;&amp; binds
        /// tighter than ||, the licence is required in both accepted cases. The first is a row
        /// whose article is a DistintaBase or DistintaBaseNeutra bill with no components linked to
        /// it yet. The second is a row with no article. Example: an already-exploded bill row has
        /// linked rows, so it cannot be exploded twice, while a blank row can (RigaNuova in the
        /// dialog parameters).
        /// </summary>
        private bool AbilitaEsplosioneDistintaBase(RigaDocumento riga)
        {
            if (Entity.EntityState == CardEntityState.None)
                return false;

            if (riga != null)
            {
                List<RigaDocumento> listRigheCollegate = Entity.GetRigheDocumento<RigaDocumento>().Where(a => a.RigaCollegata == riga.IdRiga).ToList<RigaDocumento>();
                return LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase) &&
                    (!string.IsNullOrWhiteSpace(riga.Articolo) && riga.IsDistintaBase &&
                    ((riga.TipoDistinta == TipoDistintaBase.DistintaBase || riga.TipoDistinta == TipoDistintaBase.DistintaBaseNeutra) && listRigheCollegate.Count == 0)
                    || string.IsNullOrWhiteSpace(riga.Articolo));
            }
            else return false;

        }

        /// <summary>
        /// Implosion needs edit mode and a row that is a DistintaBase or DistintaBaseNeutra bill;
        /// linked components are not checked.
        /// </summary>
        private bool AbilitaImplodiDistintaBase(RigaDocumento riga)
        {
            if (Entity.EntityState == CardEntityState.None)
                return false;

            return riga != null && (riga.IsDistintaBase &&
                    (riga.TipoDistinta == TipoDistintaBase.DistintaBase || riga.TipoDistinta == TipoDistintaBase.DistintaBaseNeutra));
        }

        private void VisualizzaDocumento(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            base.ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
        }

        /// <summary>
        /// After detail quantities change, the row's quantity handling runs and its components are
        /// scaled. quantita is used as the previous quantity, so components scale by the current
        /// row quantity over quantita.
        /// </summary>
        protected override void RicalcolaRigheDopoModificaDettagli(RigaDocumentoBase riga, decimal quantita)
        {
            base.RicalcolaRigheDopoModificaDettagli(riga, quantita);
            OnDataSlaveChanged_Qta((RigaDocumento)riga, quantita);
            RicalcolaRigheDistintaBase(quantita, (RigaDocumento)riga);
        }

        /// <summary>
        /// Maps the row's sale listino type to the listino lookup view, with the grid view for a
        /// null row or an unmatched type; the IdListino handler calls ImpostaViewNameListini
        /// instead.
        /// </summary>
        [Obsolete]
        protected virtual void ImpostaViewNameListinoVendita(RigaDocumento riga)
        {
            if(riga == null)
            {
                RigheDocumento_DescrizioneListino.ViewName = DefaultViews.ListinoGriglia;
                return;
            }

            TipoListino tipoListino = riga.TipoListino;
            switch (tipoListino)
            {
                case TipoListino.AnagraficoCliente:
                    {
                        RigheDocumento_DescrizioneListino.ViewName = DefaultViews.ListinoAnagraficoCliente;
                        break;
                    }
                case TipoListino.AnagraficoFornitore:
                    {
                        RigheDocumento_DescrizioneListino.ViewName = DefaultViews.ListinoAnagraficoFornitore;
                        break;
                    }
                case TipoListino.AziendaleCliente:
                    {
                        RigheDocumento_DescrizioneListino.ViewName = DefaultViews.ListinoAziendaleCliente;
                        break;
                    }
                case TipoListino.AziendaleFornitore:
                    {
                        RigheDocumento_DescrizioneListino.ViewName = DefaultViews.ListinoAziendaleFornitore;
                        break;
                    }
                default:
                    {
                        RigheDocumento_DescrizioneListino.ViewName = DefaultViews.ListinoGriglia;
                        break;
                    }
            }
        }

        /// <summary>
        /// Stores the formatted number on the entity and on the numbering and marks the number as
        /// changed by hand. It then sets both the numbering's last number and the protocol from
        /// GetUltimoNumero.
        /// </summary>
        private void NumeroModificato(string numeroDocumento)
        {
            string numeroDocumentoFormattato = Entity.NumerazioneDocumentoEDI.FormattaNumeroDocumento(numeroDocumento);

            Entity.NumeroDocumento = numeroDocumentoFormattato;
            Entity.NumeroDocumentoModificato = true;
            Entity.NumerazioneDocumentoEDI.NumeroCompleto = numeroDocumentoFormattato;

            Entity.NumerazioneDocumentoEDI.UltimoNumero = Entity.NumerazioneDocumentoEDI.GetUltimoNumero();
            Entity.Protocollo = Entity.NumerazioneDocumentoEDI.GetUltimoNumero();
        }

        /// <summary>
        /// Does nothing while the entity has no causale object; otherwise sets the lookup views
        /// from the given causale.
        /// </summary>
        protected virtual void ImpostaViewName(CausaliMagazzino causaliMagazzino)
        {
            if(Entity.CausaleMagazzinoEDI != null)
            {
                ImpostaViewName(causaliMagazzino.TipoControparte, causaliMagazzino.IncrementaBollettario);
            }
        }

        /// <summary>
        /// Points the counterpart lookup at clients, suppliers, tills or the generic list according
        /// to the counterpart type. The bollettario lookup goes to purchase or sale bollettari. A
        /// causale that increments no bollettario clears Bollettario and leaves the lookup view as
        /// it was.
        /// </summary>
        protected virtual void ImpostaViewName(TipoAnagraficaOperativa tipoControparte, TipoIncrementoBollettario tipoIncrementoBollettario)
        {
            switch (tipoControparte)
            {
                case TipoAnagraficaOperativa.Cliente:
                    {
                        IdAnagrafica.ViewName = DefaultViews.AnagraficaClienti;
                        break;
                    }

                case TipoAnagraficaOperativa.Fornitore:
                    {
                        IdAnagrafica.ViewName = DefaultViews.AnagraficaFornitori;
                        break;
                    }
                case TipoAnagraficaOperativa.CassaCorrispettivi:
                    {
                        IdAnagrafica.ViewName = ItemName.CassaCorrispettivi;
                        break;
                    }
                default:
                    {
                        IdAnagrafica.ViewName = DefaultViews.Anagrafiche;
                        break;
                    }
            }

            switch (tipoIncrementoBollettario)
            {
                case TipoIncrementoBollettario.Nessuno:
                    {
                        Entity.Bollettario = string.Empty;
                        break;
                    }
                case TipoIncrementoBollettario.Acquisti:
                    {
                        CodBollettario.ViewName = DefaultViews.CodBollettariAcquisto;
                        break;
                    }
                case TipoIncrementoBollettario.Vendite:
                    {
                        CodBollettario.ViewName = DefaultViews.CodBollettariVendita;
                        break;
                    }
            }
        }

        /// <summary>
        /// Looks up the numbering for the current bollettario, only when one is set and the causale
        /// increments bollettari. Sales use issued transport documents in the active cycle,
        /// purchases received ones in the passive cycle. The current number and protocol are passed
        /// along, with the last flag true unless numbering is still to be assigned. A valid
        /// numbering is applied to the entity; otherwise the user is told the bollettario is
        /// missing and the entity is left as it was.
        /// </summary>
        protected virtual void ImpostaNumeroDocumentoCollegato()
        {
            if (!string.IsNullOrWhiteSpace(Entity.Bollettario) && Entity.CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.Nessuno)
            {
                NumerazioneDocumento numerazione = null;
                TipoIncrementoBollettario tipoIncrementoBollettario = Entity.CausaleMagazzinoEDI.IncrementaBollettario;
                switch (tipoIncrementoBollettario)
                {
                    case TipoIncrementoBollettario.Vendite:
                        numerazione = Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, TipologiaDocumento.DDTEmesso, Entity.DataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Acquisti, Entity.Bollettario, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);
                        break;
                    case TipoIncrementoBollettario.Acquisti:
                        numerazione = Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, TipologiaDocumento.DDTRicevuto, Entity.DataRegistrazione, TipoFamigliaDocumento.CicloPassivo, TipoRegistro.Vendite, Entity.Bollettario, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);
                        break;
                }

                if(numerazione.IsValid)
                {
                    Entity.SetNumerazioneDocumento(numerazione, true, true);
                }
                else
                {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem("Bollettario non presente", -1));
                    base.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                }
                       

            }
        }

        /// <summary>
        /// Sets header read-only state from the causale, the counterpart type and the entity state.
        /// The causale is locked once chosen, and the deposit, comment and registration date are
        /// editable only after it; the second causale and deposit only for deposit-to-deposit
        /// causali. Number, document date and counterpart need a counterpart type. The protocol is
        /// editable only while modifying a document that has one. The registration number and total
        /// are set read-only on every call.
        /// </summary>
        protected virtual void AbilitaControlli()
        {
            CodCausale.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino);
            CodDep.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleMagazzino);

            // Short-circuit || reads the causale object only when the code is not blank, so that
            // object must exist whenever a code is set.
            CodCausale2.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || !Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
            CodDep2.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || !Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;

            Commento.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleMagazzino);

            NumDoc.IsReadOnly = Entity.TipologiaControparte == TipoAnagraficaOperativa.Nessuna;
            NrReg.IsReadOnly = true;
            DataReg.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleMagazzino);
            DataDoc.IsReadOnly = Entity.TipologiaControparte == TipoAnagraficaOperativa.Nessuna;

            Protocollo.IsReadOnly = (Entity.EntityState != CardEntityState.Modified || Entity.TipologiaControparte == TipoAnagraficaOperativa.Nessuna);

            IdAnagrafica.IsReadOnly = Entity.TipologiaControparte == TipoAnagraficaOperativa.Nessuna;
            // The bollettario is locked without a counterpart or once the number is assigned. It
            // is also locked while modifying a document whose type is not Nessuno,
            // BolleScaricoMateriali, DDTRicevuto, DDTEmesso, BollaCommissionistaVendita or
            // OrdineAFornitore.
            CodBollettario.IsReadOnly = Entity.TipologiaControparte == TipoAnagraficaOperativa.Nessuna || ((Entity.EntityState == CardEntityState.Modified) && (Entity.TipoDocumento != TipologiaDocumento.Nessuno && Entity.TipoDocumento != TipologiaDocumento.BolleScaricoMateriali && Entity.TipoDocumento != TipologiaDocumento.DDTRicevuto && Entity.TipoDocumento != TipologiaDocumento.DDTEmesso && Entity.TipoDocumento != TipologiaDocumento.BollaCommissionistaVendita && Entity.TipoDocumento != TipologiaDocumento.OrdineAFornitore) || Entity.NumerazioneGiaAssegnata);

            Totale.IsReadOnly = true;
        }

        /// <summary>
        /// After the base file import, the selected file text is parsed on the server with the
        /// chosen schema and the rows are imported. When there is no selection, schema or text,
        /// nothing is imported and mImportaArticoli is cleared, so row change handling resumes.
        /// </summary>
        protected override void ImportaRigheDaFile(int idRiga, bool daXLS)
        {
            base.ImportaRigheDaFile(idRiga, daXLS);
            if (mSelezioneSchemaImportazioneFileEntity != null)
            {
                if (!string.IsNullOrWhiteSpace(mSelezioneSchemaImportazioneFileEntity.SchemaImportazione) && !string.IsNullOrWhiteSpace(mSelezioneSchemaImportazioneFileEntity.TestoFile))
                {
                    List<RigaMovimentoResult> RigheResult = AlbeTorCommon.GetRigaMovimentoResultArray(mServerCommand.AlbeTor, Entity, idRiga, mSelezioneSchemaImportazioneFileEntity.SchemaImportazione, mSelezioneSchemaImportazioneFileEntity.TestoFile);

                    ImportaRigheDaFileAsync(RigheResult);
                }
                else
                    mImportaArticoli = false;
            }
            else
                mImportaArticoli = false;
        }

        /// <summary>
        /// Rebuilds the visibility of the row causale and deposit columns. The four columns are
        /// unhidden first, so repeated calls after a causale change start from a known state.
        /// Causale2 and Deposito2 stay hidden unless the header causale, or the stored movement
        /// (MovimentoDaDepositoADepositoDB), is deposit-to-deposit. Causale1 and Causale2 are
        /// hidden when the causale does not show causali.
        /// </summary>
        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();

            RigheDocumento.HiddenColumns.Remove(PropertyNames.Causale1);
            RigheDocumento.HiddenColumns.Remove(PropertyNames.Deposito1);
            RigheDocumento.HiddenColumns.Remove(PropertyNames.Causale2);
            RigheDocumento.HiddenColumns.Remove(PropertyNames.Deposito2);

            if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || Entity.CausaleMagazzinoEDI == null || 
               (!Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito && !Entity.MovimentoDaDepositoADepositoDB))
            {
                RigheDocumento.HiddenColumns.Add(PropertyNames.Causale2);
                RigheDocumento.HiddenColumns.Add(PropertyNames.Deposito2);
            }

            if(string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || Entity.CausaleMagazzinoEDI == null ||
                !Entity.CausaleMagazzinoEDI.MostraCausale)
            {
                RigheDocumento.HiddenColumns.Add(PropertyNames.Causale1);
                RigheDocumento.HiddenColumns.Add(PropertyNames.Causale2);
            }
        }

        /// <summary>
        /// The purchase listino and company-name columns appear only for client counterparts.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneListino()
        {
            if (Entity.TipologiaControparte != TipoAnagraficaOperativa.Cliente)
            {
                RigheDocumento.HiddenColumns.Add(PropertyNames.DescrizioneListinoAcquisto);
                RigheDocumento.HiddenColumns.Add(PropertyNames.RagioneSociale);
            }
            else
            {
                RigheDocumento.HiddenColumns.Remove(PropertyNames.DescrizioneListinoAcquisto);
                RigheDocumento.HiddenColumns.Remove(PropertyNames.RagioneSociale);
            }
        }

        /// <summary>
        /// Without a variable conversion factor, the factor and base quantity columns are hidden.
        /// </summary>
        private void ImpostaVisibilitaColonneFattConv()
        {
            if (!Entity.Impostazioni.AbilitaFattoreConversioneVariabile)
            {
                RigheDocumento.HiddenColumns.Add(PropertyNames.FattoreConversione);
                RigheDocumento.HiddenColumns.Add(PropertyNames.QuantitaBase);
            }
        }

        /// <summary>
        /// A new article reloads the row from the server, drops its movement details, applies the
        /// result and recomputes header totals.
        /// </summary>
        protected override void OnDataSlaveChanged_Articolo(RigaDocumentoBase riga)
        {
            RigaMovimentoResult rigaResult = AlbeTorCommon.GetRigaMovimentoResult(mServerCommand.AlbeTor, riga, Entity, false);
            Entity.CancellaDettagliMovimentazione(riga);
            Entity.SetRigaDocumento(riga, rigaResult);

            Entity.CalcolaTotali();
        }

        /// <summary>
        /// Keeps a promotion's gift row in step with its parent. It runs for article rows with a
        /// promotion and non-zero total and paid quantities that are not bill components. An
        /// existing child (linked, Sconto1 100) has its values reset from the parent and its totals
        /// recomputed unless it is deleted. Without one, a child is created once the quantity
        /// reaches the promotion's total quantity: with QuantitaTotale 10, a quantity of 10 or 12
        /// creates it, 9 does not. The parent's totals are recomputed at the end.
        /// </summary>
        protected override void GestisciRighePromozioni(RigaDocumentoBase riga)
        {
            if (!Entity.IsRigaCollegataDistintaBase(riga) && riga.TipoRiga == TipoRigaDocumento.Articolo && riga.IdPromozione != 0 && ((RigaDocumento)riga).QuantitaTotale != 0 && ((RigaDocumento)riga).QuantitaPagata != 0)
            {
                RigaDocumento rigaOmaggioFiglia = Entity.GetRigheDocumento<RigaDocumento>().FirstOrDefault(a => a.RigaCollegata == riga.IdRiga && a.Sconto1 == 100);

                if (rigaOmaggioFiglia != null)
                {
                    RunWithoutNotification(() =>
                    {
                        Entity.ImpostaValoriRighePromozione((RigaDocumento)riga, rigaOmaggioFiglia);
                        if (rigaOmaggioFiglia.State != EntityState.Deleted)
                            Entity.CalcolaTotaliRiga(rigaOmaggioFiglia);
                    });

                }
                else
                {
                    if (riga.Quantita >= ((RigaDocumento)riga).QuantitaTotale)
                    {
                        rigaOmaggioFiglia = (RigaDocumento)Entity.GetRigheDocumento<RigaDocumento>().CreateRow();

                        // The child is inserted at the parent's NumeroRiga + 1, right after the
                        // parent.
                        Entity.GetRigheDocumento<RigaDocumento>().Add(rigaOmaggioFiglia, riga.NumeroRiga + 1);
                        RunWithoutNotification(() =>
                        {
                            Entity.InserisciRigaOmaggio((RigaDocumento)riga, rigaOmaggioFiglia);
                            Entity.CalcolaTotaliRiga(rigaOmaggioFiglia);
                        });
                    }

                }
                Entity.CalcolaTotaliRiga((RigaDocumento)riga);
            }


        }

        /// <summary>
        /// Scales a bill row's component rows by new quantity over old. A zero old value becomes 1
        /// inside the division, and that adjusted value is also what OnDataSlaveChanged_Qta
        /// receives. Example: old 2 and new 5 give coefficient 2.5, so a component of 4 becomes 10.
        /// mImportaArticoli is set for the loop so the component changes skip OnDataSlaveChanged.
        /// Rows that are not bills are left alone.
        /// </summary>
        private void RicalcolaRigheDistintaBase(decimal oldValue, RigaDocumento rigaCorrente)
        {
            RunWithoutNotification(() =>
            {
                if(rigaCorrente != null && rigaCorrente.IsDistintaBase)
                {
                    mImportaArticoli = true;
                    decimal coefficente = rigaCorrente.Quantita / (oldValue = oldValue != 0 ? oldValue : 1);
                    foreach (var riga in Entity.GetRigheDocumento<RigaDocumento>().Where(a => a.RigaCollegata == rigaCorrente.IdRiga).ToList())
                    {
                        riga.Quantita = riga.Quantita * coefficente;
                        OnDataSlaveChanged_Qta(riga, oldValue);
                    }
                    mImportaArticoli = false;
                }
            });
            
        }

        /// <summary>
        /// While a row is still Added it takes the header's commessa, riparto type and
        /// sottocommessa, plus the business unit on sales registers; saved rows keep their own
        /// values.
        /// </summary>
        private void ImpostaDatiAnalitica(RigaDocumento riga)
        {
            if (riga.State == EntityState.Added)
            {
                riga.Commessa = Entity.Commessa;
                riga.TipoRipartoCommessa = Entity.TipoRipartoCommessa;
                riga.SottoCommessa = Entity.SottoCommessa;

                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                    riga.UnitaBusiness = Entity.UnitaBusiness;
            }
        }

        /// <summary>
        /// Copies a row's analytic codes onto its linked rows of the automatic commessa movement; a
        /// manual movement, or one without linked rows, is left alone. The old and new causale
        /// signs are read first. Amount signs are rebuilt only when both are set (not Nessuno), and
        /// business units are copied only on sales registers.
        /// </summary>
        private void AggiornaMovimentoAnalitico(RigaDocumento rigaDocumento, string oldCausale)
        {
            Segno segno = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, oldCausale).Segno;
            Segno segnoNuovo = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, rigaDocumento.CausaleAnalitica).Segno;

            if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == rigaDocumento.IdRiga) > 0)
            {
                MovimentoAnaliticoCom movimento = Entity.GetMovimentoAnaliticoCom();
                if (!movimento.Testa.MovimentoManuale)
                {
                    foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento in movimento.Righe.Where(r => r.LinkIdRiga == rigaDocumento.IdRiga))
                    {
                        rigaMovimento.CodCommessa = rigaDocumento.Commessa;
                        rigaMovimento.CodSottoCommessa = rigaDocumento.SottoCommessa;
                        rigaMovimento.CodLineaProdotto = rigaDocumento.LineaProdotto;
                        if (Entity.TipoRegistro == TipoRegistro.Vendite)
                            rigaMovimento.CodUnitaBusiness = rigaDocumento.UnitaBusiness;
                        rigaMovimento.CausaleAnalitica = rigaDocumento.CausaleAnalitica;

                        if (segnoNuovo != Segno.Nessuno && segno != Segno.Nessuno)
                            RicalcolaSegniCOMDaCambioCausale(segno, segnoNuovo, rigaMovimento); 
                    }
                }

            }
        }

        /// <summary>
        /// Opens the commessa analytic movement dialog with parameters built from the entity,
        /// passing whether the card is in view mode; a returned movement replaces the entity's one.
        /// </summary>
        private void ApriMovimentoAnaliticoCom()
        {
            ParametriMovimentiAnaliticiComEntity paramMovimentoAnaliticoCom = Entity.GeneraParametriMovimentoAnaliticoCom();
            MovimentoAnaliticoComCollegatoResult result = ClientCommand.ShowModal<MovimentoAnaliticoComCollegatoResult>("MovimentoAnaliticoCom", null, null, paramMovimentoAnaliticoCom, Entity.EntityState == CardEntityState.None);
            if (result != null)
            {   
                Entity.SetMovimentoAnaliticoCom(result.MovimentoAnaliticoCom);
            }
        }

        /// <summary>
        /// Imports a movement from an XLS file, and does nothing when the file has no causale. The
        /// file header is applied only when the card has no causale yet. Rows are appended in row
        /// number order, each after validation, with their details re-linked. Validation warnings
        /// are shown together at the end.
        /// </summary>
        private void ImportaMovimentoMagazzinoDaXls()
        {
            MessageList messageList = new MessageList();

            ImportazioneXlsMovimentiMagazzinoEntity importazioneXlsMovimentoMagazzino = mServerCommand.GetEntity<ImportazioneXlsMovimentiMagazzinoEntity>(ItemName.ImportazioneXlsMovimentoMagazzino);
            // The copy has its rows and details emptied, so the dialog receives only the card's
            // header values.
            importazioneXlsMovimentoMagazzino.CardEntity = Entity.Clone() as MovimentiMagazzinoEntity;
            ((MovimentiMagazzinoEntity)importazioneXlsMovimentoMagazzino.CardEntity).RigheDocumento = new ObservableSlave1N<RigaDocumento>();
            ((MovimentiMagazzinoEntity)importazioneXlsMovimentoMagazzino.CardEntity).DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
            ImportazioneXlsModalResult result = ClientCommand.ShowModal<ImportazioneXlsModalResult>(ItemName.ImportazioneXlsMovimentoMagazzino, importazioneXlsMovimentoMagazzino);
            if (result != null)
            {
                MovimentiMagazzinoEntity movimentoImportatoDaXls = JsonHelper.Deserialize<MovimentiMagazzinoEntity>(result.JsonResult);
                if (!string.IsNullOrWhiteSpace(movimentoImportatoDaXls.CausaleMagazzino))
                {
                    if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzino))
                    {
                        Entity.CausaleMagazzino = movimentoImportatoDaXls.CausaleMagazzino;
                        OnDataChanged_CausaleMagazzino(true);
                        // After the causale defaults are set, only header properties that had a
                        // value in the file overwrite the entity, so defaults survive empty cells.
                        Common.UtilityGestionale.CopyProperties(movimentoImportatoDaXls, Entity, result.ProprietaValorizzateExcel[DataSlaves.Testa]);

                        if (!string.IsNullOrWhiteSpace(Entity.Bollettario))
                            ImpostaNumeroDocumentoCollegato();
                        if (Entity.TipologiaControparte != TipoAnagraficaOperativa.Nessuna)
                        {
                            // The change handlers are re-run by hand with the current value as the
                            // old value. A rejected document number therefore reverts to itself,
                            // and the counterpart check receives the current id as the old one.
                            if (!string.IsNullOrWhiteSpace(movimentoImportatoDaXls.NumeroDocumento))
                                OnDataChanged_NumeroDocumento(Entity.NumeroDocumento);
                            if (movimentoImportatoDaXls.IdAnagrafica != 0)
                                OnDataChanged_IdAnagrafica(Entity.IdAnagrafica);
                        }
                            // An empty old value makes any non-blank causale count as changed, so
                            // the ripartition type and commessa defaults are refreshed.
                            if (!string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                            OnDataChanged_CodCausaleCommessa("");
                    }


                    // Rows are processed in the file's row number order, so the new rows are
                    // appended in that order.
                    foreach (RigaDocumento rigaDocumentoImportataDaXls in movimentoImportatoDaXls.GetRigheDocumento<RigaDocumento>().OrderBy(a => a.NumeroRiga))
                    {
                        if (ChecKValiditaRigaImportataDaXls(ref messageList, rigaDocumentoImportataDaXls))
                        {
                            // The file row id is kept to find its details, because the new row
                            // gets its own id.
                            int IdPerDettagli = rigaDocumentoImportataDaXls.IdRiga;
                            RigaDocumentoBase rigaDocumentoCreata = (RigaDocumentoBase)Entity.GetRigheDocumento<RigaDocumentoBase>().CreateRow();

                            Entity.GetRigheDocumento<RigaDocumentoBase>().Add(rigaDocumentoCreata);
                            List<string> dontCopy = new List<string>();
                            dontCopy.Add(PropertyNames.IdDocumento);
                            dontCopy.Add(PropertyNames.IdRiga);
                            dontCopy.Add(PropertyNames.NumeroRiga);
                            dontCopy.Add(PropertyNames.State); //per riga importata come se fosse una nuova riga

                            EntityMapper.Copy(rigaDocumentoImportataDaXls, rigaDocumentoCreata, dontCopy);

                            // Each detail of the file row is re-pointed to the new row and added;
                            // its NrDettaglio is saved before Add and restored when it was
                            // positive.
                            foreach (RigaDettaglioMovimentazioneBase dettaglio in movimentoImportatoDaXls.DettagliMovimentazione.Where(a => a.IdRiga == IdPerDettagli).ToList())
                            {
                                int temp = dettaglio.NrDettaglio;
                                dettaglio.IdRiga = rigaDocumentoCreata.IdRiga;
                                Entity.DettagliMovimentazione.Add(dettaglio);

                                if (temp > 0)
                                    dettaglio.NrDettaglio = temp;
                            }

                            CalcolaTotali(rigaDocumentoImportataDaXls);
                        }
                    }
                }
            }

            if (messageList.Count > 0)
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
        }

        /// <summary>
        /// Validates a row imported from XLS, collecting every problem instead of stopping at the
        /// first. The article must exist, be stock-managed and, with validity dates, be valid at
        /// the document date or else the registration date. Causale1 and Causale2 must match the
        /// header's counterpart type and must not be value movements under a deposit-to-deposit
        /// header. Causale2 must also not be a transfer or share Causale1's sign. Blank causali
        /// pass. Returns true when no problem was found.
        /// </summary>
        protected virtual bool ChecKValiditaRigaImportataDaXls(ref MessageList messageList, RigaDocumento rigaDocumento)
        {
            MessageList receiverMessageList = new MessageList();
            /// Controlli

            ProdottiArticoli prodottiArticoli = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, rigaDocumento.Articolo);
            if (prodottiArticoli.IsValid)
            {
                if (prodottiArticoli.NoMagazzino)
                {
                    receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, l'articolo non gestito a magazzino.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                }

                if (Entity.Impostazioni.AbilitaGestioneDateValidita && !DBHelper.IsNullDate(prodottiArticoli.FineValidita))
                {
                    if (!DBHelper.IsNullDate(Entity.DataDocumento))
                    {
                        if (prodottiArticoli.FineValidita < Entity.DataDocumento)
                            receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, l'articolo non è valido.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                    }
                    else
                    {
                        if (prodottiArticoli.FineValidita < Entity.DataRegistrazione)
                            receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, l'articolo non è valido.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                    }
                }
            }
            else
                receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, l'articolo mancante.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                

            // Causali are resolved at the registration date, as the header causale is.
            CausaleMagazzinoResult causaleMagazzino1 = AlbeTorCommon.GetCausaleMagazzinoResult(mServerCommand.AlbeTor, rigaDocumento.Causale1, Entity.DataRegistrazione, true);
            if (causaleMagazzino1.IsValid)
            {
                if (!string.IsNullOrWhiteSpace(rigaDocumento.Causale1) && causaleMagazzino1.CausaleMagazzino.TipoControparte != Entity.CausaleMagazzinoEDI.TipoControparte)
                {
                    receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale1 non è congruente con la causale di testa per Tipo Controparte.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                }

                if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito && causaleMagazzino1.CausaleMagazzino.MovimentoAValore)
                {
                    receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale1 non è congruente con la causale di testa per Movimento a Valore.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                }
            }
            else if (!string.IsNullOrWhiteSpace(rigaDocumento.Causale1))
                receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale1 non è valida.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));


            CausaleMagazzinoResult causaleMagazzino2 = AlbeTorCommon.GetCausaleMagazzinoResult(mServerCommand.AlbeTor, rigaDocumento.Causale2, Entity.DataRegistrazione, true);
            if (causaleMagazzino2.IsValid)
            {
                // The sign test compares the row's own flag fields and runs only when Causale1 is
                // set.
                if (!string.IsNullOrWhiteSpace(rigaDocumento.Causale1) && rigaDocumento.Causale1_FlagQtaDisponibile == rigaDocumento.Causale2_FlagQtaDisponibile)
                {
                    receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale2 non è congruente con la Causale1 per segno uguale.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                }
                if (Entity.CausaleMagazzinoEDI.IsValid)
                {
                    if (!string.IsNullOrWhiteSpace(rigaDocumento.Causale1) && causaleMagazzino2.CausaleMagazzino.TipoControparte != Entity.CausaleMagazzinoEDI.TipoControparte)
                    {

                        receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale2 non è congruente con la causale di testa per Tipo Controparte.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                    }

                    if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito && causaleMagazzino2.CausaleMagazzino.MovimentoAValore)
                    {
                        receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale2 non è congruente con la causale di testa per Movimento a Valore.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                    }
                }
                if (rigaDocumento.Causale2_MovimentoDaDepositoADeposito)
                {
                    receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale2 non è congruente perché Movimento da Deposito a Deposito.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));
                }
            }
            else if (!string.IsNullOrWhiteSpace(rigaDocumento.Causale2))
                receiverMessageList.Add(new MessageItem("Importazione da XLS - La riga con Id = {0} non è stata importata, la Causale2 non è valida.", -1, MessageType.Warning, new string[] { rigaDocumento.IdRiga.ToString() }));

            // A local list keeps the result tied to this row's problems alone, even when the
            // caller's list already holds messages from earlier rows.
            messageList.AddRange(receiverMessageList);

            if (receiverMessageList.Count > 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Builds an XLS template with the header columns plus one-to-many sheets for rows and
        /// movement details, then shows the export dialog; a returned file path is passed to
        /// Process.Start.
        /// </summary>
        private void EsportaTemplateMovimentoMagazzinoDaXls()
        {
            EsportazioneTemplateXlsEntity templateXlsEntity = mServerCommand.GetEntity<EsportazioneTemplateXlsEntity>(ItemName.EsportazioneTemplateXls);
            templateXlsEntity.ColonneDaEsportarePerTemplate.ColonneTesta = new List<string>() { PropertyNames.CausaleMagazzino, PropertyNames.Deposito, PropertyNames.CausaleMagazzino2,
                PropertyNames.Deposito2, PropertyNames.TipologiaAnagrafica, PropertyNames.IdAnagrafica, PropertyNames.DataRegistrazione, PropertyNames.DataDocumento, PropertyNames.NumeroDocumento, PropertyNames.Bollettario,
                PropertyNames.Commento, PropertyNames.CausaleAnaliticaCommessa, PropertyNames.Commessa, PropertyNames.SottoCommessa,};

            SlaveTemplateExcel righeDocumento = new SlaveTemplateExcel();
            righeDocumento.Name = DataSlaves.RigheDocumento;
            righeDocumento.Colonne = new List<string>() { PropertyNames.IdRiga, PropertyNames.NumeroRiga, PropertyNames.Articolo, PropertyNames.UnitaMisura,
                PropertyNames.Causale1, PropertyNames.Deposito1, PropertyNames.Quantita,PropertyNames.FattoreConversione, PropertyNames.QuantitaBase, PropertyNames.ValoreUnitario, PropertyNames.ScontoAValore,
            PropertyNames.Sconto1, PropertyNames.Sconto2, PropertyNames.Sconto3, PropertyNames.Sconto4, PropertyNames.Commessa, PropertyNames.SottoCommessa, PropertyNames.CausaleAnalitica, PropertyNames.ContoAnaliticoCOM};
            righeDocumento.IsOneToMany = true;
            templateXlsEntity.ColonneDaEsportarePerTemplate.Slaves.Add(righeDocumento);

            SlaveTemplateExcel dettagliMovimentazione = new SlaveTemplateExcel();
            dettagliMovimentazione.Name = DataSlaves.DettagliMovimentazione;
            dettagliMovimentazione.Colonne = new List<string>() { PropertyNames.IdRiga, PropertyNames.NrDettaglio, PropertyNames.NrDettaglioMovimentazione, PropertyNames.QtaDettaglio,
                                            PropertyNames.Anno, PropertyNames.Matricola, PropertyNames.Lotto, PropertyNames.CoordinataX, PropertyNames.CoordinataY, PropertyNames.CoordinataZ, PropertyNames.CoordinataW,
                                            PropertyNames.Variante1, PropertyNames.Variante2, PropertyNames.Variante3, PropertyNames.Variante4, PropertyNames.Variante5, PropertyNames.Attributo};
            dettagliMovimentazione.IsOneToMany = true;
            templateXlsEntity.ColonneDaEsportarePerTemplate.Slaves.Add(dettagliMovimentazione);

            string resultFullyName = ClientCommand.ShowModal<string>("EsportazioneTemplateXlsMovimentoMagazzino", templateXlsEntity);
            if (!string.IsNullOrWhiteSpace(resultFullyName))
            {
                Process.Start(resultFullyName);
            }
        }

        /// <summary>
        /// Only with the AnaliticaCommesse licence and a row linked to the commessa movement do
        /// changes to unit, factor, quantities, unit value or discounts refresh the linked analytic
        /// amount.
        /// </summary>
        private void OnDataSlaveChanged_RigheDocumento_Commesse(DataSlaveChangedEventArgs e, MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                RigaDocumento riga = e.CurrentItem as RigaDocumento;
                if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == riga.IdRiga) > 0)
                {
                    switch (e.Property)
                    {
                        case PropertyNames.UnitaMisura:
                        case PropertyNames.FattoreConversione:
                        case PropertyNames.Quantita:
                        case PropertyNames.QuantitaBase:
                        case PropertyNames.ValoreUnitario:
                        case PropertyNames.Sconto1:
                        case PropertyNames.Sconto2:
                        case PropertyNames.Sconto3:
                        case PropertyNames.Sconto4:
                        case PropertyNames.ImportoSconto:
                            {
                                OnDataSlaveChanged_RigheDocumento_Commesse_Importo(riga);
                                break;
                            }

                    }
                }

            }
        }

        /// <summary>
        /// Copies the row amount onto its analytic row, only when the automatic movement has
        /// exactly one row linked to this row. The amount goes into the cost or revenue column by
        /// the movement's ripartition type and keeps that column's current sign: CostoVB -30 with
        /// ImportoRiga 45 becomes -45. Unit cost and quantity are copied as well.
        /// </summary>
        protected void OnDataSlaveChanged_RigheDocumento_Commesse_Importo(RigaDocumento rigaDocumento)
        {
            if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == rigaDocumento.IdRiga) == 1)
            {
                MovimentoAnaliticoCom movimento = Entity.GetMovimentoAnaliticoCom();
                if (!movimento.Testa.MovimentoManuale)
                {
                    RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento = movimento.Righe.First(r => r.LinkIdRiga == rigaDocumento.IdRiga);
                    decimal importo = rigaDocumento.ImportoRiga;
                    if (movimento.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
                    {
                        if (rigaMovimento.CostoVB < 0)
                            rigaMovimento.CostoVB = importo * -1;
                        else
                            rigaMovimento.CostoVB = importo;

                    }
                    else
                    {
                        if (rigaMovimento.RicavoVB < 0)
                            rigaMovimento.RicavoVB = importo * -1;
                        else
                            rigaMovimento.RicavoVB = importo;
                    }

                    rigaMovimento.CostoUnitario = rigaDocumento.ValoreUnitario;
                    rigaMovimento.Quantita = rigaDocumento.Quantita;
                }
            }
        }

        /// <summary>
        /// Passes the previous causale code to the string overload.
        /// </summary>
        private void OnDataChanged_CodCausaleCommessa(DataChangedEventArgs e)
        {
            OnDataChanged_CodCausaleCommessa((string)e.OldValue);
        }

        /// <summary>
        /// With the AnaliticaCommesse licence, applies a header analytic causale. The header
        /// ripartition type follows the causale only when the code really changed. A blank causale
        /// locks and clears commessa and sottocommessa; any other causale unlocks them and
        /// overwrites them with the company defaults. Row column visibility is refreshed last.
        /// </summary>
        private void OnDataChanged_CodCausaleCommessa(string oldValue)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CausaleAnaliticaCommessa);

                if (Entity.CausaleAnaliticaCommessa != oldValue && Entity.TipoRipartoCausaleAnalitica != causaleAnalitica.TipoRipartizione)
                    Entity.TipoRipartoCausaleAnalitica = causaleAnalitica.TipoRipartizione;

                if (string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                {
                    Commessa.IsReadOnly = true;
                    Sottocommessa.IsReadOnly = true;
                    Entity.Commessa = string.Empty;
                    Entity.SottoCommessa = string.Empty;
                }
                else
                {
                    Commessa.IsReadOnly = false;
                    Sottocommessa.IsReadOnly = false;

                    ParametriAziendaAnalitica parametriAziendaAnalitica = Pellarex.Common.AlbeTorCommon.GetParametriAziendaAnalitica(mServerCommand.AlbeTor);
                    Entity.Commessa = parametriAziendaAnalitica.CodCommessaDefault;
                    Entity.SottoCommessa = parametriAziendaAnalitica.CodSottoCommessaDefault;
                }

                ImpostaVisibilitaColonneCommessa();
            }

        }

        /// <summary>
        /// When the header already generates commessa movements: removing the causale while a saved
        /// movement exists and is not yet scheduled for deletion shows a notice and changes
        /// nothing; in other cases the header flag is recomputed from the rows. When the header
        /// does not, a causale that generates commessa movements is applied as the default,
        /// together with the company's default commessa and sottocommessa.
        /// </summary>
        private void CheckAnaliticaDaCancellare(DataChangedEventArgs e, CausaleMovimentoAnalitico causaleAnalitica)
        {
            if (Entity.GeneraMovimentoCommessa)
            {
                if (string.IsNullOrEmpty(causaleAnalitica.CodCausale) && CheckAnaliticaCOMDaCancellare())
                {
                    ClientCommand.ShowUserMessage(new TextItem("Eliminando la causale di testa non verrà eliminata la causale sulle righe del documento, pertanto nessun movimento analitico precedentemente creato verrà eliminato."));
                }
                else
                    Entity.GeneraMovimentoCommessa = Entity.RigheDocumento.Where(a => a.GeneraMovimentoCom).Count() > 0;
            }
            else
            {
                if (causaleAnalitica.GeneraMovimentoCommessa)
                {
                    ParametriAziendaAnalitica parametriAziendaAnalitica = Pellarex.Common.AlbeTorCommon.GetParametriAziendaAnalitica(mServerCommand.AlbeTor);
                    Entity.SetDefaultCausaleAnalitica(causaleAnalitica);
                    
                    Entity.Commessa = parametriAziendaAnalitica.CodCommessaDefault;
                    Entity.SottoCommessa = parametriAziendaAnalitica.CodSottoCommessaDefault;
                }
            }


        }

        /// <summary>
        /// True only for a movement already saved (id above zero) that is not yet recorded in
        /// IdMovCommessaDaCancellare.
        /// </summary>
        private bool CheckAnaliticaCOMDaCancellare()
        {
            if (Entity.GetMovimentoAnaliticoCom() != null)
            {
                if (Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa > 0 && Entity.IdMovCommessaDaCancellare == 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// With the licence, business unit and product line stay hidden. The commessa,
        /// sottocommessa, analytic account and causale columns are hidden without a header analytic
        /// causale and shown with one. The Contains checks keep each name in HiddenColumns at most
        /// once.
        /// </summary>
        private void ImpostaVisibilitaColonneCommessa()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                if (!RigheDocumento.HiddenColumns.Contains(PropertyNames.UnitaBusiness))
                    RigheDocumento.HiddenColumns.Add(PropertyNames.UnitaBusiness);

                if (!RigheDocumento.HiddenColumns.Contains(PropertyNames.LineaProdotto))
                    RigheDocumento.HiddenColumns.Add(PropertyNames.LineaProdotto);

                if (string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                {
                    if (!RigheDocumento.HiddenColumns.Contains(PropertyNames.Commessa))
                        RigheDocumento.HiddenColumns.Add(PropertyNames.Commessa);

                    if (!RigheDocumento.HiddenColumns.Contains(PropertyNames.ContoAnaliticoCOM))
                        RigheDocumento.HiddenColumns.Add(PropertyNames.ContoAnaliticoCOM);

                    if (!RigheDocumento.HiddenColumns.Contains(PropertyNames.CausaleAnalitica))
                        RigheDocumento.HiddenColumns.Add(PropertyNames.CausaleAnalitica);

                    if (!RigheDocumento.HiddenColumns.Contains(PropertyNames.SottoCommessa))
                        RigheDocumento.HiddenColumns.Add(PropertyNames.SottoCommessa);
                }
                else
                {
                    if (RigheDocumento.HiddenColumns.Contains(PropertyNames.Commessa))
                        RigheDocumento.HiddenColumns.Remove(PropertyNames.Commessa);

                    if (RigheDocumento.HiddenColumns.Contains(PropertyNames.ContoAnaliticoCOM))
                        RigheDocumento.HiddenColumns.Remove(PropertyNames.ContoAnaliticoCOM);

                    if (RigheDocumento.HiddenColumns.Contains(PropertyNames.CausaleAnalitica))
                        RigheDocumento.HiddenColumns.Remove(PropertyNames.CausaleAnalitica);

                    if (RigheDocumento.HiddenColumns.Contains(PropertyNames.SottoCommessa))
                        RigheDocumento.HiddenColumns.Remove(PropertyNames.SottoCommessa);
                }
            }
        }

        /// <summary>
        /// Clears the commessa on every row whose commessa is not null, empty strings included, and
        /// resets its riparto to Entrambi.
        /// </summary>
        private void EliminaCommessaDaRighe()
        {
            if (Entity.GetRigheDocumento<RigaDocumento>().Count() > 0)
            {
                List<RigaDocumento> listRighe = Entity.GetRigheDocumento<RigaDocumento>().Where(a => a.Commessa != null).ToList<RigaDocumento>();
                foreach (var riga in listRighe)
                {
                    riga.Commessa = null;
                    riga.TipoRipartoCommessa = TipoRipartoCdcCom.Entrambi;
                }
            }
        }

        /// <summary>
        /// Opens barcode label printing limited to this document: type BolleScaricoMateriali, the
        /// counterpart, and registration and document ranges collapsed to this movement's values.
        /// Number ranges are set only when present and the document date only when not null. A
        /// given row also narrows the article range. Counterpart types other than the three listed
        /// leave that parameter as it came.
        /// </summary>
        private void ApriStampaEtichetteBarCode(RigaDocumento riga = null)
        {
            StampaEtichetteBarCodeDocumentiEntity paramEntya = mServerCommand.GetEntity<StampaEtichetteBarCodeDocumentiEntity>(ItemName.StampaEtichetteBarCodeDocumenti);
            paramEntya.TipologiaDocumento = TipologiaDocumento.BolleScaricoMateriali;
            switch (Entity.TipologiaAnagrafica)
            {
                case TipoAnagrafica.Generica:
                    {
                        paramEntya.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Generica;
                        break;
                    }

                case TipoAnagrafica.Cliente:
                    {
                        paramEntya.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
                        break;
                    }

                case TipoAnagrafica.Fornitore:
                    {
                        paramEntya.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Fornitore;
                        break;
                    }

            }
            paramEntya.IdAnagrafica = Entity.IdAnagrafica;

            if (Entity.NumeroRegistrazione != 0)
            {
                paramEntya.NumeroRegistrazioneDa = Entity.NumeroRegistrazione;
                paramEntya.NumeroRegistrazioneA = Entity.NumeroRegistrazione;
            }

            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
            {
                paramEntya.NumeroDocumentoDa = Entity.NumeroDocumento;
                paramEntya.NumeroDocumentoA = Entity.NumeroDocumento;
            }

            paramEntya.DataRegistrazioneDa = Entity.DataRegistrazione;
            paramEntya.DataRegistrazioneA = Entity.DataRegistrazione;

            if (!DBHelper.IsNullDate(Entity.DataDocumento))
            {
                paramEntya.DataDocumentoDa = Entity.DataDocumento;
                paramEntya.DataDocumentoA = Entity.DataDocumento;
            }

            if(riga != null)
            {
                paramEntya.ArticoloDa = riga.Articolo;
                paramEntya.ArticoloA = riga.Articolo;
            }

            base.ClientCommand.ShowActionView(ItemName.StampaEtichetteBarCodeDocumenti, paramEntya);
        }

        /// <summary>
        /// Amounts and discounts use the document currency's amount format; unit values use its
        /// separate unit-value format.
        /// </summary>
        private void ImpostaFormatoValuta()
        {
            FormatInfoList[PropertyNames.Valuta] = Entity.CambioDocumentoEDI.ValutaDocumento.FormatInfoValuta;
            FormatInfoList[PropertyNames.ValoreUnitario] = Entity.CambioDocumentoEDI.ValutaDocumento.FormatInfoValoreUnitario;
            FormatInfoList[PropertyNames.ImportoSconto] = Entity.CambioDocumentoEDI.ValutaDocumento.FormatInfoValuta;
        }


        #endregion
    }
}
