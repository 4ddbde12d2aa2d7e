/*
 * Loads company start-up data sent as JSON through a web-service parameter set. It switches on
 * TipoImportazione to one of three loaders: agent commissions on an opening journal entry's due
 * dates, the prior depreciation history of a fixed asset, or an inventory warehouse movement. Each
 * loader parses the JSON parameter and reads values through the lenient GetDecimal, GetShort and
 * GetDateTime readers. It then fills an engine entity or a list of rows, writes to the database
 * and returns a serialized result object carrying messages. Asset and inventory entities are
 * checked with ExecuteCheckEntity and saved only when valid, inside a transaction opened by
 * SalvaPregressoCespiti or SalvaMovimentoInventario.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Cespiti;
using Pellarex.Magazzino;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Service engine whose public entry point is ExecuteAction; the class declares no fields, so
    /// calls share no state through members of its own.
    /// </summary>
    public class StartUpAzienda : CommonBusinessBase, IWSCustomEngine
    {
        protected StartUpAzienda() : base("StartUpAzienda") { }

        /// <summary>
        /// Dispatches on TipoImportazione; a value other than the three handled cases leaves result
        /// as the empty WSResult created first and returns it unchanged.
        /// </summary>
        public WSResult ExecuteAction(DataParameters parameters)
        {
            WSResult result = new WSResult("");
            // Read before the try block, so an exception while fetching or unboxing this parameter
            // propagates to the caller instead of becoming an error WSResult.
            var tipoImportazione = (TipoImportazione)parameters.FindByName("TipoImportazione").Value;

            try
            {
                switch (tipoImportazione)
                {
                    case TipoImportazione.PrimaNotApertura:
                        result = AggiornaProvvigioniAgenti(parameters, result);
                        break;
                    case TipoImportazione.PregressoCespiti:
                        result = InserisciPregressoCespiti(parameters);
                        break;
                    case TipoImportazione.InventarioMagazzino:
                        result = InserisciArticoliInventario(parameters);
                        break;
                }

                if (result != null)
                {
                    return result;
                }
                else
                {
                    return new WSResult(JsonHelper.Serialize(result));

                }


            }
            catch (Exception ex)
            {
                // Exceptions from the loaders, including JSON parse errors, bad dates from
                // DateTime.Parse and the wrapped SQL errors of the save methods, come back as a
                // WSResult built from the exception.
                return new WSResult(ex);
            }

        }

        /// <summary>
        /// Returns null rather than throwing when the name is not a known culture, and GetDecimal
        /// then skips that parse attempt.
        /// </summary>
        private CultureInfo GetCulture(string name)
        {
            if (!CultureExists(name))
                return null;

            return CultureInfo.GetCultureInfo(name);
        }

        private bool CultureExists(string name)
        {
            // Linear scan over every culture the runtime knows; string Equals is ordinal and
            // case-sensitive, so only the exact casing of a name matches.
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                if (culture.Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A missing key or JSON null yields 0, a JSON float is cast directly, and anything else is
        /// parsed as text, first with Italian separators and then, only if that gives zero, with US
        /// ones.
        /// </summary>
        private decimal GetDecimal(string nomeCampo, JObject jObject)
        {
            var decimale = new decimal();
            if ((string)jObject[nomeCampo] != null)
            {
                if (jObject[nomeCampo].Type == JTokenType.Float)
                    return (decimal)jObject[nomeCampo];
                var numberStyle = NumberStyles.Number;
                CultureInfo culture;

                culture = GetCulture("it-IT");
                if (culture != null)
                {
                    // With it-IT the comma is the decimal separator, so the text 12,5 gives 12.5;
                    // if TryParse fails it sets decimale to 0.
                    decimal.TryParse((string)jObject[nomeCampo], numberStyle, culture, out decimale);
                }

                // Zero stands both for a failed parse and for a real zero, so a genuine 0 is
                // parsed again with en-US and stays 0, and text neither culture accepts returns 0
                // with no error.
                if (decimale == decimal.Zero)
                {
                    culture = GetCulture("en-US");

                    if (culture != null)
                    {
                        decimal.TryParse((string)jObject[nomeCampo], numberStyle, culture, out decimale);
                    }
                }


            }

            return decimale;
        }

        /// <summary>
        /// Same rules as the overload above, for a property already in hand; a JSON null value
        /// casts to a null string, which TryParse rejects, giving 0.
        /// </summary>
        private decimal GetDecimal(JProperty jProperty)
        {
            if (jProperty.Value.Type == JTokenType.Float)
                return (decimal)jProperty.Value;
            var decimale = new decimal();
            var numberStyle = NumberStyles.Number;
            CultureInfo culture;

            culture = GetCulture("it-IT");
            if (culture != null)
            {
                decimal.TryParse((string)jProperty.Value, numberStyle, culture, out decimale);
            }

            if (decimale == decimal.Zero)
            {
                culture = GetCulture("en-US");

                if (culture != null)
                {
                    decimal.TryParse((string)jProperty.Value, numberStyle, culture, out decimale);
                }
            }


            return decimale;
        }

        /// <summary>
        /// Parses with the thread's current culture; a missing field, non-integer text, or a value
        /// outside -32768 to 32767 such as 40000 gives 0 without error.
        /// </summary>
        private short GetShort(string nomeCampo, JObject jObject)
        {
            short shrt = 0;
            if ((string)jObject[nomeCampo] != null)
                short.TryParse((string)jObject[nomeCampo], out shrt);

            return shrt;
        }

        /// <summary>
        /// Same fallback to 0 as the overload above, for a property already in hand.
        /// </summary>
        private short GetShort(JProperty jProperty)
        {
            short shrt = 0;
            short.TryParse((string)jProperty.Value, out shrt);

            return shrt;
        }

        /// <summary>
        /// Unlike the numeric readers, a present but unparseable value throws FormatException and
        /// aborts the whole import; only a missing or null field returns DBHelper.NullDateValue,
        /// which callers test with DBHelper.IsNullDate.
        /// </summary>
        private DateTime GetDateTime(string nomeCampo, JObject jObject)
        {
            if ((string)jObject[nomeCampo] != null)
                return DateTime.Parse((string)jObject[nomeCampo]);


            return DBHelper.NullDateValue;
        }

        /// <summary>
        /// Has no missing-value fallback: a null value or unparseable text throws.
        /// </summary>
        private DateTime GetDateTime (JProperty jProperty)
        {
            return DateTime.Parse((string)jProperty.Value);
        }

        /// <summary>
        /// Steps run in order: copy JSON fields into RigaPregressoCespiti, complete it from master
        /// data, fill the entity, prepare quotas, validate, then save.
        /// </summary>
        private WSResult InserisciPregressoCespiti(DataParameters parameters)
        {
            //Attenzione: il CostoStorico deve essere in Euro
            //Deserializza il parametro JSON
            var jObject = JObject.Parse(parameters.FindByName("JSON").Value.ToString());

            //In questo caso lavora così perchè ci sono una serie di campi che non corrispondono fisicamente tra l'entity e il db,
            //e che devono attraversare tutti i livelli fino al db. Li abbiamo inseriti all'interno di una classe apposita
            //per evitare di complicarci troppo la vita.
            //Anche per fare in modo che i campi della entity non rimangano inevitabilmente in stato isDirty per un riordino,
            //e successive chiamate di aggiornamento siano risparmiate
            var cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            // This engine is later handed to SalvaPregressoCespiti, so the entity read from it is
            // the one validated and saved.
            var cespiteInAmmEngine = CreateEngine<CespitiInAmmortamentoEngine>("CespitiInAmm");
            cespiteInAmmEngine.LinkedEngineName = "Cespite in Ammortamento";
            var cespiteInAmmEntity = cespiteInAmmEngine.ExecuteRead<CespitiInAmmortamentoEntity>();

            RigaPregressoCespiti rigaPregressoCespiti = new RigaPregressoCespiti();

            rigaPregressoCespiti.AnagraficaCespite = (string)jObject["AnagraficaCespite"];
            rigaPregressoCespiti.Descrizione = (string)jObject["Descrizione"] == null ? string.Empty : (string)jObject["Descrizione"];
            // Only the exact string 0 means false; a missing key, a null, or any other text such
            // as 1 or N sets the flag to true.
            rigaPregressoCespiti.AmmCivilisticoDiversoDaFiscale = (string)jObject["AmmtoCivilisticoDiversoDaFiscale"] == "0" ? false : true;
            rigaPregressoCespiti.Categoria = (string)jObject["Categoria"];
            rigaPregressoCespiti.DataAcquisto = GetDateTime("DataAcquisto", jObject);
            rigaPregressoCespiti.DataFineVitaUtile = GetDateTime("DataFineVitaUtile", jObject);
            rigaPregressoCespiti.DataInizioVitaUtile = GetDateTime("DataInizioVitaUtile", jObject);
            rigaPregressoCespiti.DurataVitaUtile = GetShort("DurataVitaUtile", jObject);
            rigaPregressoCespiti.SottoClasseCespite = (string)jObject["SottoClasseCespite"] == null ? string.Empty : (string)jObject["SottoClasseCespite"];
            rigaPregressoCespiti.DurataVitaUtile = GetShort("DurataVitaUtile", jObject);
            // No currency conversion is applied to the amount.
            rigaPregressoCespiti.CostoStorico = GetDecimal("CostoStorico", jObject);
            rigaPregressoCespiti.QuotaPersa = GetDecimal("QuotaPersa", jObject);
            // JSON names differ from the property names here: VariazioneFondoFiscale fills
            // VariazioneFondo and VariazioneFondoCivilistico fills VariazioneFondoBil; a missing
            // amount reads as 0.
            rigaPregressoCespiti.VariazioneFondo = GetDecimal("VariazioneFondoFiscale", jObject);
            rigaPregressoCespiti.VariazioneFondoBil = GetDecimal("VariazioneFondoCivilistico", jObject);
            rigaPregressoCespiti.CSNonAmmortizzabile = GetDecimal("CSNonAmmortizzato", jObject);
            rigaPregressoCespiti.QuotaAmmortamentoOrdinaria = GetDecimal("AmmortamentoFiscale", jObject); // Fiscale. Mantenuto per retrocompatibilità
            rigaPregressoCespiti.QuotaAmmortamentoFinanziario = GetDecimal("AmmortamentoFinanziario", jObject);
            rigaPregressoCespiti.QuotaAmmortamentoCivilistica = GetDecimal("AmmortamentoCivilistico", jObject);
            // Counts go through GetShort, so an absent or non-integer value becomes 0.
            rigaPregressoCespiti.NrEsercizi = GetShort("NrEserciziAmmortizzati", jObject); 
            rigaPregressoCespiti.NrGGEsercizio = GetShort("NrGGEsercizioAmmortizzati", jObject);
            rigaPregressoCespiti.Qta = GetShort("Quantita", jObject);
            rigaPregressoCespiti.PercentualeCivilistica = GetDecimal("PercentualeCivilistica", jObject);
            rigaPregressoCespiti.PercentualeFiscale = GetDecimal("PercentualeFiscale", jObject);
            rigaPregressoCespiti.PercentualeDeducibilita = GetDecimal("PercentualeDeducibilita", jObject); //si prende quella dell'es precedente.

            // Must run before FillCespiteInAmmortamento, since it supplies TipoAmmortamento and
            // ManutenzioneOrdinaria from the asset master and may replace the useful-life dates
            // passed below.
            RecuperaDatiCespiteInAmmortamento(ref rigaPregressoCespiti);

            // Fills the entity's registry fields from the completed row; purchase date, cost and
            // quantity are assigned after this call.
            cespitiDataLayer.FillCespiteInAmmortamento(cespiteInAmmEntity, rigaPregressoCespiti.AnagraficaCespite, rigaPregressoCespiti.Descrizione,
                rigaPregressoCespiti.AmmCivilisticoDiversoDaFiscale, rigaPregressoCespiti.Categoria, rigaPregressoCespiti.ClasseCespite,
                rigaPregressoCespiti.SottoClasseCespite, rigaPregressoCespiti.ManutenzioneOrdinaria, rigaPregressoCespiti.DataInizioVitaUtile,
                rigaPregressoCespiti.DataFineVitaUtile, rigaPregressoCespiti.DurataVitaUtile, rigaPregressoCespiti.PercentualeCivilistica, rigaPregressoCespiti.PercentualeFiscale,
                rigaPregressoCespiti.PercentualeDeducibilita, 0, 0, 0, 0, rigaPregressoCespiti.TipoAmmortamento, string.Empty, string.Empty);

            cespiteInAmmEntity.DataAcquisto = rigaPregressoCespiti.DataAcquisto;

            cespiteInAmmEntity.CostoStoricoAcquisto = rigaPregressoCespiti.CostoStorico;
            cespiteInAmmEntity.QuantitaAcquisto = rigaPregressoCespiti.Qta;

            // These two values go straight from the JSON to the entity without passing through
            // RigaPregressoCespiti.
            cespiteInAmmEntity.ContributoConcedente = GetDecimal("ContributoConcedente", jObject);
            cespiteInAmmEntity.DurataConcessione = GetShort("DurataConcessione", jObject);

            // Assets depreciated both fiscally and financially get financial quotas, every other
            // TipoAmmortamento gets fiscal quotas; civil quotas are prepared in both cases.
            if (rigaPregressoCespiti.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Entrambi)
            {
                cespitiDataLayer.PreparaSalvataggioQuoteFinanziarie(rigaPregressoCespiti, ref cespiteInAmmEntity);
            }
            else
            {
                cespitiDataLayer.PreparaSalvataggioQuoteFiscali(rigaPregressoCespiti, ref cespiteInAmmEntity);
            }

            cespitiDataLayer.PreparaSalvataggioQuoteCivilistiche(rigaPregressoCespiti, ref cespiteInAmmEntity);

            // Runs after every field and quota is set; IsValidated is read only after this call.
            var messages = cespiteInAmmEngine.ExecuteCheckEntity();
            ResultEntity result = new ResultEntity();

            // When the entity is valid the returned ResultEntity carries no messages, even if the
            // check produced some; when it is not, nothing is saved and every message is returned
            // with code -1.
            if (cespiteInAmmEntity.IsValidated)
            {
                SalvaPregressoCespiti(cespiteInAmmEngine);
            }
            else
            {
                foreach (var item in messages)
                {
                    result.MessageList.Add(new MessageItem(item.Text, -1));
                }

            }

            return new WSResult(JsonHelper.Serialize(result));

        }

        /// <summary>
        /// Builds one warehouse movement document from a header and a Righe array, merging
        /// consecutive rows of one article into one document row and recording lots and serial
        /// numbers as movement detail lines.
        /// </summary>
        private WSResult InserisciArticoliInventario(DataParameters parameters)
        {
            var jObject = JObject.Parse(parameters.FindByName("JSON").Value.ToString());

            var movimentiMagazzinoEngine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
            var movimentiMagazzinoEntity = movimentiMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();

            movimentiMagazzinoEntity.WarningOff = true;
            movimentiMagazzinoEntity.EntityState = CardEntityState.Added;

            // A missing DataRegistrazione falls back to the application date of the current user
            // context; a present but invalid date throws from GetDateTime.
            movimentiMagazzinoEntity.DataRegistrazione = DBHelper.IsNullDate(GetDateTime("DataRegistrazione", jObject)) ? UserContext.Current.DataApplicazione : GetDateTime("DataRegistrazione", jObject);
            movimentiMagazzinoEntity.CausaleMagazzino = (string)jObject["CausaleTesta"];
            // The causale record is looked up from the code just assigned, so CausaleMagazzino
            // must be set first.
            movimentiMagazzinoEntity.SetCausaleMagazzinoTesta(Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, movimentiMagazzinoEntity.CausaleMagazzino), true);
            movimentiMagazzinoEntity.Deposito = (string)jObject["Deposito"];
            movimentiMagazzinoEntity.Commento = (string)jObject["Commento"];

            // Righe
            RigaDocumento rigaMagazzino = new RigaDocumento();
            // idRiga and rigaMagazzino refer to the current document row and stay in use while
            // later JSON rows of the same article add detail lines to it.
            Int32 idRiga = 0;
            var causaleRiga = (string)jObject["CausaleRiga"];
            var deposito = (string)jObject["Deposito"];
            var articolo = "";
            var descrizione = "";
            var lotto = "";
            var matricola = "";
            var unitaMisura = "";
            decimal quantita = 0;
            decimal quantitaLotto = 0;
            decimal valoreUnitario = 0;
            // Numbers lot and serial detail lines within one document row, restarting at 1 for
            // each new article.
            int nrDettaglioMovimentazione = 1;
            // If the JSON has no Righe property, FirstOrDefault returns null and reading Value
            // throws, which ExecuteAction turns into an error result.
            var righe = ((JToken)jObject).Children<JProperty>().FirstOrDefault(x => x.Name == "Righe").Value;
            var articoloAppoggio = "";

            // Collects unknown article codes and validation messages for the response.
            var result = new StartupAziendaResult();

            // The field variables are declared outside this loop, so a row that omits a field
            // keeps the value read from the row before, except Lotto and Matricola, which are
            // cleared for each row. Only consecutive rows of one article
            // merge: A, A, B gives two document rows, and A, B, A gives three.
            foreach (var riga in righe.Children())
            {
                lotto = "";
                matricola = "";
                foreach (var prop in riga)
                {
                    var chiaveRiga = (JProperty)prop;

                    switch (chiaveRiga.Name)
                    {
                        case "Articolo":
                            articolo = (string)chiaveRiga.Value;
                            break;

                        case "Descrizione":
                            descrizione = (string)chiaveRiga.Value;
                            break;

                        case "Lotto":
                            lotto = (string)chiaveRiga.Value;
                            break;

                        case "Matricola":
                            matricola = (string)chiaveRiga.Value;
                            break;

                        case "UnitaMisura":
                            unitaMisura = (string)chiaveRiga.Value;
                            break;

                        case "Quantita":
                            // quantitaLotto keeps this row's own quantity for a detail line, while
                            // quantita below holds the running total for the document row.
                            quantitaLotto = GetDecimal(chiaveRiga);
                            // This comparison uses the Articolo of the same JSON object when
                            // present, otherwise the previous row's article.
                            // Consecutive rows of one article add up: A 3 then A 2 gives 5, while
                            // a new article restarts from its own quantity.
                            if (((string)riga["Articolo"] ?? articolo) != articoloAppoggio)
                            {
                                quantita = GetDecimal(chiaveRiga);
                            }
                            else
                            {
                                quantita += GetDecimal(chiaveRiga);
                            }
                            break;

                        case "ValoreUnitario":
                            valoreUnitario = GetDecimal(chiaveRiga);
                            break;
                    }
                }


                // Each JSON row costs one database lookup; an unknown article is only listed in
                // ArticoliNonValidi and leaves articoloAppoggio unchanged, so it does not by
                // itself start a new document row.
                if (CheckEsistenzaArticolo(articolo))
                {
                    // A new document row is created only when the article differs from the
                    // previous accepted one; otherwise the row built earlier is reused.
                    if (articolo != articoloAppoggio)
                    {
                        articoloAppoggio = articolo;
                        nrDettaglioMovimentazione = 1;
                        // Nuova riga movimentazione
                        rigaMagazzino = (RigaDocumento)movimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                        movimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(rigaMagazzino);
                        idRiga = rigaMagazzino.IdRiga;
                        rigaMagazzino.Articolo = articolo;

                        // The row result is applied before the JSON values below, so causale,
                        // deposito, unit and description from the JSON win whenever they are not
                        // blank.
                        var rigaMovimentoResult = Pellarex.Common.AlbeTorCommon.GetRigaMovimentoResult(AlbeTor, rigaMagazzino, movimentiMagazzinoEntity, false);
                        movimentiMagazzinoEntity.SetRigaDocumento(rigaMagazzino, rigaMovimentoResult);

                        if (!String.IsNullOrWhiteSpace(causaleRiga))
                        {
                            rigaMagazzino.Causale1 = causaleRiga;
                        };

                        if (!String.IsNullOrWhiteSpace(deposito))
                        {
                            rigaMagazzino.Deposito1 = deposito;
                        };

                        if (!String.IsNullOrWhiteSpace(unitaMisura))
                        {
                            rigaMagazzino.UnitaMisura = unitaMisura;
                        };

                        rigaMagazzino.Quantita = quantita;
                        rigaMagazzino.QuantitaBase = quantita;
                        // Quantity is stored as both entered and base quantity with a conversion
                        // factor of 1, so no unit conversion is applied.
                        rigaMagazzino.FattoreConversione = 1;

                        if (!String.IsNullOrWhiteSpace(descrizione))
                        {
                            rigaMagazzino.Descrizione = descrizione;
                        };

                        // A zero or negative unit value leaves ValoreUnitario as it was after
                        // SetRigaDocumento.
                        if (valoreUnitario > 0)
                        {
                            rigaMagazzino.ValoreUnitario = valoreUnitario;
                        }

                        // Called only when the row is created; CalcolaTotali runs once after the
                        // loop.
                        movimentiMagazzinoEntity.CalcolaTotaliRiga(rigaMagazzino);

                    }


                    // A detail line is added only when the row carries a lot or a serial number.
                    if (!String.IsNullOrWhiteSpace(lotto) || !String.IsNullOrWhiteSpace(matricola))
                    {
                        RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = null;

                        rigaDettaglioMovimentazione = new RigaDettaglioMovimentazioneBase();
                        rigaDettaglioMovimentazione.IdDocumento = rigaMagazzino.IdDocumento;
                        rigaDettaglioMovimentazione.IdRiga = idRiga;
                        // NrDettaglio is always 1; lines are told apart by
                        // NrDettaglioMovimentazione, which increments after use, so two lot rows
                        // for article A get 1 and 2.
                        rigaDettaglioMovimentazione.NrDettaglio = 1;
                        rigaDettaglioMovimentazione.NrDettaglioMovimentazione = nrDettaglioMovimentazione++;
                        // A serial number always moves one unit, whatever the row's Quantita;
                        // otherwise the detail gets this row's own quantity. Example: A lot L1 qty
                        // 3 then A lot L2 qty 2 gives one document row of 5 with details of 3 and
                        // 2.
                        if (!String.IsNullOrWhiteSpace(matricola))
                        {
                            quantitaLotto = 1;
                            rigaDettaglioMovimentazione.QtaDettaglio = quantitaLotto;
                            rigaDettaglioMovimentazione.QtaDettaglioBase = quantitaLotto;
                        }
                        else
                        {
                            rigaDettaglioMovimentazione.QtaDettaglio = quantitaLotto;
                            rigaDettaglioMovimentazione.QtaDettaglioBase = quantitaLotto;

                        }
                        rigaMagazzino.Quantita = quantita;
                        rigaMagazzino.QuantitaBase = quantita;
                        rigaDettaglioMovimentazione.FattoreConversione = 1;
                        rigaDettaglioMovimentazione.Lotto = lotto;
                        rigaDettaglioMovimentazione.Matricola = matricola;

                        movimentiMagazzinoEntity.DettagliMovimentazione.Add(rigaDettaglioMovimentazione);
                    }
                    // Set on every accepted row, so a merged document row ends with the running
                    // total of its consecutive JSON rows.
                    rigaMagazzino.Quantita = quantita;
                    rigaMagazzino.QuantitaBase = quantita;
                }
                else
                {
                    // The row's quantities were already read above, but no document row or detail
                    // is created for it.
                    result.ArticoliNonValidi.Add(articolo);
                }


            }

            // Per ogni riga dettaglio movimentazione, deve settare lo stato su inserito altrimenti non lo inserisce nel salvataggio
            movimentiMagazzinoEntity.DettagliMovimentazione.ForEach(a => a.State = EntityState.Added);
            // Document totals are recomputed once, after every row and detail is in place.
            movimentiMagazzinoEntity.CalcolaTotali();

            var messages = movimentiMagazzinoEngine.ExecuteCheckEntity();
            // Saved only when validation passes; unlike the asset import, check messages are
            // returned in both cases, together with the invalid articles.
            if (movimentiMagazzinoEntity.IsValidated)
            {
                SalvaMovimentoInventario(movimentiMagazzinoEngine);
            }


            foreach (var item in messages)
            {
                result.MessageList.Add(new MessageItem(item.Text, -1));
            }

            return new WSResult(JsonHelper.Serialize(result));
        }

        /// <summary>
        /// True when MAGAnagraficaArticoli has a row whose CodArt equals the code; the code travels
        /// as a SQL parameter, not as text inside the command.
        /// </summary>
        private bool CheckEsistenzaArticolo(string articolo)
        {
            var db = DataDBFactory.DBCreate();
            var table = new DataTable();
            var parms = new DataParameters();
            parms.Add(new DataParameter("@CodArt", DataType.String, articolo));

            string sqlCommand = @"SELECT CodArt FROM MAGAnagraficaArticoli WHERE CodArt = @CodArt";
            db.ExecuteRead(table, sqlCommand, parms);

            return table.Rows.Count > 0;
        }

        /// <summary>
        /// Runs the engine's update inside one transaction on a new connection, committing only
        /// when ExecuteUpdate returns without error.
        /// </summary>
        private void SalvaPregressoCespiti(CespitiInAmmortamentoEngine cespiteInAmmEngine)
        {
            var dataBase = DataDBFactory.DBCreate();

            try
            {
                dataBase.Open();
                dataBase.BeginTransaction();

                cespiteInAmmEngine.ExecuteUpdate(dataBase);

                dataBase.CommitTransaction();

            }
            catch (System.Data.SqlClient.SqlException exsql)
            {
                // SQL errors are rolled back and rethrown wrapped in a generic message with the
                // SqlException as inner exception; ExecuteAction then returns it as an error
                // result.
                dataBase.RollbackTransaction();

                throw new Exception("Operazione non riuscita", exsql);
            }
            catch (Exception ex)
            {
                // Other errors roll back only if a transaction is active, since the failure may
                // come from Open or BeginTransaction before one exists.
                if (dataBase.IsTranctionActive)
                {
                    dataBase.RollbackTransaction();
                }

                throw ex;
            }
            finally
            {
                // The connection is closed on every path, success or failure.
                dataBase.Close();
                dataBase = null;
            }
        }

        /// <summary>
        /// Same transaction pattern as SalvaPregressoCespiti, applied to the warehouse movement
        /// engine.
        /// </summary>
        private void SalvaMovimentoInventario(MovimentiMagazzinoEngine movimentiMagazzinoEngine)
        {
            var dataBase = DataDBFactory.DBCreate();

            try
            {
                dataBase.Open();
                dataBase.BeginTransaction();

                movimentiMagazzinoEngine.ExecuteUpdate(dataBase);

                dataBase.CommitTransaction();

            }
            catch (System.Data.SqlClient.SqlException exsql)
            {
                dataBase.RollbackTransaction();

                throw new Exception("Operazione non riuscita", exsql);
            }
            catch (Exception ex)
            {
                if (dataBase.IsTranctionActive)
                {
                    dataBase.RollbackTransaction();
                }

                throw ex;
            }
            finally
            {
                dataBase.Close();
                dataBase = null;
            }
        }

        /// <summary>
        /// Depreciation type and ordinary maintenance come from the asset record, and the category
        /// decides whether useful-life dates are derived.
        /// </summary>
        private void RecuperaDatiCespiteInAmmortamento(ref RigaPregressoCespiti rigaPregresso)
        {
            var datiAnagraficaCespite = AlbeTorCespiti.GetAnagraficaCespiti(AlbeTor, rigaPregresso.AnagraficaCespite);
            rigaPregresso.TipoAmmortamento = datiAnagraficaCespite.TipoAmmortamento;
            rigaPregresso.ManutenzioneOrdinaria = datiAnagraficaCespite.ManutenzioneOrdinaria;

            var datiCategoriaCespite = Common.AlbeTorCommon.GetCategorieCespiti(AlbeTor, rigaPregresso.Categoria);

            // Only when civil depreciation differs from fiscal and the category is managed by
            // useful life; the start date is then replaced by the purchase date, overriding any
            // DataInizioVitaUtile from the JSON.
            if (rigaPregresso.AmmCivilisticoDiversoDaFiscale && datiCategoriaCespite.GestitoAVitaUtile)
            {
                rigaPregresso.DataInizioVitaUtile = rigaPregresso.DataAcquisto;
                // An end date already supplied is kept; otherwise it is derived only when the
                // start exists and the duration is nonzero.
                if (DBHelper.IsNullDate(rigaPregresso.DataFineVitaUtile) && !DBHelper.IsNullDate(rigaPregresso.DataInizioVitaUtile) && rigaPregresso.DurataVitaUtile != 0)
                {
                    // The duration counts the start day itself: DurataVitaUtile 365 gives an end
                    // date 364 days after the start.
                    rigaPregresso.DataFineVitaUtile = rigaPregresso.DataInizioVitaUtile.AddDays(rigaPregresso.DurataVitaUtile - 1);
                }
            }
        }

        #region Provvigioni

        /// <summary>
        /// Reads the journal entry by IdPrimaNota, matches each JSON ProvvigioniAgenti entry to one
        /// of its opening due dates by IdRiga, inserts the matched commissions and reports when
        /// some entries were left out.
        /// </summary>
        private WSResult AggiornaProvvigioniAgenti(DataParameters parameters, WSResult result)
        {
            // Prende il parametro JSON
            var json = JObject.Parse(parameters.FindByName("JSON").Value.ToString());
            var idPrimaNota = (int)parameters.FindByName("IdPrimaNota").Value;

            var primeNoteContabiliEngine = CreateEngine<PrimeNoteContabiliEngine>("PrimeNoteContabili");
            PrimaNotaContabileDefEntity primanotaEntity = null;

            //Effettua la lettura della prima nota
            primanotaEntity = (PrimaNotaContabileDefEntity)primeNoteContabiliEngine.ExecuteRead<PrimaNotaContabileDefEntity>(idPrimaNota);

            var scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
            // The due dates are loaded separately through ScadenzeDataLayer and set on the entity
            // before ScadenzeApertura is read.
            primanotaEntity.SetScadenze(scadenzeDataLayer.Read(primanotaEntity.TipoDocumento, Convert.ToInt32(idPrimaNota)));
            var listaScadenze = primanotaEntity.ScadenzeApertura;

            // If ProvvigioniAgenti is absent, reading Value throws; ExecuteAction returns that as
            // an error.
            var righeProvvigioni = ((JToken)json).Children<JProperty>().FirstOrDefault(x => x.Name == "ProvvigioniAgenti").Value;
            var listaProvvigioni = new List<RigaScadenzaProvvigioniStartUpAzienda>();
            // Total number of JSON entries, compared at the end with how many were matched.
            var numeroRecordProvvigioni = righeProvvigioni.Children().Count();
            var recordProvvigioniAggiunti = 0;

            //Chiama funzione di riempimento della ListaProvvigioni
            recordProvvigioniAggiunti = RiempiListaProvvigioni(listaScadenze, righeProvvigioni, listaProvvigioni, numeroRecordProvvigioni, recordProvvigioniAggiunti);

            //Scrive nel db
            CreaRecordProvvigioniAgenti(listaProvvigioni);

            // Matched commissions are inserted before this check, so a partial match still writes
            // the matched rows and only adds a warning message.
            var resultEntity = new ResultEntity();

            //Controllo di fondo per fa si che tutte le provvigioni siano state prese
            if (numeroRecordProvvigioni != recordProvvigioniAggiunti)
            {
                resultEntity.MessageList.Add(new MessageItem("Una o più righe Provvigione non sono state aggiunte. Controllare che gli IdRiga delle Scadenze Scadenze e delle relative Provvigioni siano congruenti tra loro.", -1));
            }

            return new WSResult(JsonHelper.Serialize(resultEntity));
        }

        /// <summary>
        /// Inserts one COGScadenzeProvvigioni row per commission, each with its own ExecuteCommand;
        /// no transaction is opened here, and an empty list inserts nothing.
        /// </summary>
        private void CreaRecordProvvigioniAgenti(List<RigaScadenzaProvvigioniStartUpAzienda> listaProvvigioni)
        {
            foreach (var provvigione in listaProvvigioni)
            {
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdScadenza", DataType.Int, provvigione.IdScadenza));
                parameters.Add(new DataParameter("@NrRata", DataType.Int, provvigione.NrRata));
                parameters.Add(new DataParameter("@IdRiga", DataType.Int, provvigione.IdRiga));
                // The agent id is stored in the IdAnagrafica column.
                parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, provvigione.IdAgente));
                parameters.Add(new DataParameter("@PercentualeIncidenza", DataType.Decimal, provvigione.PercentualeIncidenza));
                parameters.Add(new DataParameter("@ImportoProvvigioneVB", DataType.Decimal, provvigione.ImportoProvvigioneVB));

                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, provvigione.TipoDocumento));
                parameters.Add(new DataParameter("@IDDoc", DataType.Int, provvigione.IdDoc));
                // User and modification date come from the current user context, not from the
                // JSON.
                parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
                parameters.Add(new DataParameter("@UltimaModifica", DataType.Date, UserContext.Current.DataApplicazione));

                var db = DataDBFactory.DBCreate();
                var sqlText = new StringBuilder();
                // The line breaks inside the verbatim strings only add whitespace to the SQL text.
                sqlText.Append("INSERT INTO COGScadenzeProvvigioni(IdScadenza, NrRata, IdRiga, IdAnagrafica, PercentualeIncidenza, ImportoProvvigioneVB, Utente, " +
                                @"
                            UltimaModifica, TipoDocumento, IdDoc) ");
                sqlText.Append(@"VALUES (@IdScadenza, @NrRata, @IdRiga, @IdAnagrafica, @PercentualeIncidenza, @ImportoProvvigioneVB, @UserName, " +
                                @"
                            @UltimaModifica, @TipoDocumento, @IdDoc)");
                db.ExecuteCommand(sqlText.ToString(), parameters);
            }
        }

        /// <summary>
        /// Returns recordProvvigioniAggiunti increased by the number of entries appended to
        /// listaProvvigioni.
        /// </summary>
        private int RiempiListaProvvigioni(List<RigaScadenza> scadenze, JToken arrayProvvigioni, List<RigaScadenzaProvvigioniStartUpAzienda> listaProvvigioni, int numeroRecordProvvigioni, int recordProvvigioniAggiunti)
        {
            foreach (var riga in arrayProvvigioni.Children())
            {
                var provvigione = new RigaScadenzaProvvigioniStartUpAzienda();
                var scadenza = new RigaScadenza();
                var controllaProvvigioneAssociataAScadenza = false;
                var provvigioneAssociataAScadenza = false;
                // OrderByDescending on a bool sorts true before false, which is what brings the
                // IdRiga property to the front.
                foreach (var prop in riga.OrderByDescending(x => ((JProperty)x).Name == "IdRiga"))
                {
                    var p = (JProperty)prop;
                    if (p.Name == "IdRiga")
                    {
                        // The first due date with that IdRiga wins, and a non-integer IdRiga makes
                        // the cast throw; two JSON entries with the same IdRiga are both matched
                        // and both inserted.
                        scadenza = scadenze.FirstOrDefault(a => a.IdRiga == (int)p.Value);
                        if (scadenza != null)
                        {
                            controllaProvvigioneAssociataAScadenza = true;
                        }
                        provvigione.IdRiga = (int)p.Value;
                    }
                    // IdRiga is visited first, and the other properties are taken only if it has
                    // matched an opening due date. provvigioneAssociataAScadenza is set only after this loop, so here it
                    // is always false.
                    if (controllaProvvigioneAssociataAScadenza && !provvigioneAssociataAScadenza)
                    {
                        switch (p.Name)
                        {
                            case "IdAgente":
                                // Unknown property names are ignored; properties missing from the
                                // entry leave their field at 0.
                                provvigione.IdAgente = (int)p.Value;
                                break;
                            case "NrRata":
                                provvigione.NrRata = (int)p.Value;
                                break;
                            case "PercentualeIncidenza":
                                provvigione.PercentualeIncidenza = (decimal)p.Value;
                                break;
                            case "ImportoProvvigioneVB":
                                provvigione.ImportoProvvigioneVB = (decimal)p.Value;
                                break;
                        }
                    }
                }
                // An entry with no IdRiga, or one matching no opening due date, is dropped here
                // and not counted.
                if (controllaProvvigioneAssociataAScadenza)
                {
                    provvigione.IdScadenza = scadenza.IdScadenza;
                    provvigione.IdRiga = scadenza.IdRiga;
                    // Every stored commission is tagged as belonging to a definitive journal
                    // entry, with IdDoc taken from the matched due date.
                    provvigione.TipoDocumento = (int)TipologiaDocumento.PrimaNotaDefinitiva;
                    provvigione.IdDoc = scadenza.IdDocumento;
                    provvigioneAssociataAScadenza = true;
                }
                if (provvigioneAssociataAScadenza)
                {
                    listaProvvigioni.Add(provvigione);
                    recordProvvigioniAggiunti++;
                }
            }
            return recordProvvigioniAggiunti;
        }

        /// <summary>
        /// Carries values from the JSON entry and the due date it matched to the parameters of the
        /// INSERT in CreaRecordProvvigioniAgenti.
        /// </summary>
        protected class RigaScadenzaProvvigioniStartUpAzienda
        {
            public Int32 IdScadenza { get; set; }
            public Int32 NrRata { get; set; }
            public Int32 IdRiga { get; set; }
            public Int32 IdAgente { get; set; }
            public Decimal PercentualeIncidenza { get; set; }
            public Decimal ImportoProvvigioneVB { get; set; }
            public Int32 TipoDocumento { get; set; }
            public Int32 IdDoc { get; set; }
            public RigaScadenzaProvvigioniStartUpAzienda() : base()
            {

            }
        }
        #endregion
    }
}
