/*
 * Builds the print data for account ledger cards (schede contabili) by overriding the steps of the
 * base report engine. CheckEntity validates the four date bounds against the fiscal years and sets
 * the temporary-year flag that GetFormulas later passes as @MsgErrore. GetRecordSelections and
 * GetFormulas turn the entity's choices into selection filters and stored-procedure flags.
 * GetLocations prepares opening and period balances through SchedaContabileDataLayer and registers
 * deferred copies into the report tables. Read and ReadFromTemplate fill the entity with defaults
 * and the chart of accounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Definisce i dati e il comportamento del motore che restituisce i dati di stampa per le schede/mastrini contabile
    /// </summary>
    public class SchedaContabileEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Costruttore. E' protetto per evitare che il motore venga istanziato direttamente.
        /// </summary>
        /// <param name="itemName">Nome della voce chiamante</param>
        protected SchedaContabileEngine(String itemName)
            : base(itemName)
        {
            // Kept so GetLocations can tag the prepared data with the calling item when every
            // counterpart is suppressed.
            mItemName = itemName;
        }


        /// <summary>
        /// Entità principale del motore
        /// </summary>
        protected SchedaContabileEntity Entity
        {
            // The cast uses 'as', so this yields null when mEntity holds any other entity type.
            get { return mEntity as SchedaContabileEntity; }
        }

        /// <summary>
        /// Esecuzione di controlli specifici su un'entità
        /// </summary>
        /// <param name="entity">Istanza dell'entità da controllare</param>
        /// <param name="messageList">Messaggi emessi</param>
        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            // The base checks run first, so their messages come before the date messages added
            // below.
            base.CheckEntity(entity, messageList);

            // The lookup runs even for null dates, because each result is reused below only
            // through IsValid. A date yields a message only when it is set and falls outside every
            // known fiscal year.
            SchedaContabileEntity entityScheda = entity as SchedaContabileEntity;
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            Esercizio esercizioComp = AlbeTorCommon.GetEsercizio(AlbeTor, entityScheda.DataRegistrazioneDal);
            if (!entityScheda.DataRegistrazioneDal.IsNullDate() && !esercizioComp.IsValid)
                messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataRegistrazioneDal", entityScheda.DataRegistrazioneDal.ToString(formatInfo)));

            Esercizio esercizioReg = AlbeTorCommon.GetEsercizio(AlbeTor, entityScheda.DataRegistrazioneAl);
            if (!entityScheda.DataRegistrazioneAl.IsNullDate() && !esercizioReg.IsValid)
                messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataRegistrazioneAl", entityScheda.DataRegistrazioneAl.ToString(formatInfo)));

            Esercizio eserciziocomdal = AlbeTorCommon.GetEsercizio(AlbeTor, entityScheda.DataCompetenzaDal);
            if (!entityScheda.DataCompetenzaDal.IsNullDate() && !eserciziocomdal.IsValid)
                messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaDal", entityScheda.DataCompetenzaDal.ToString(formatInfo)));

            Esercizio eserciziocomal = AlbeTorCommon.GetEsercizio(AlbeTor, entityScheda.DataCompetenzaAl);
            if (!entityScheda.DataCompetenzaAl.IsNullDate() && !eserciziocomal.IsValid)
                messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaAl", entityScheda.DataCompetenzaAl.ToString(formatInfo)));

            // The temporary-year check compares the two ends of the range the report is ordered
            // by. With competence ordering it uses the competence years; otherwise it uses the
            // years of DataRegistrazioneDal and DataRegistrazioneAl. EsercizioTemporaneo is
            // assigned only when both years are valid and differ, so a single-year range leaves
            // the flag unchanged.
            if(entityScheda.Ordinamento == TipoOrdinamento.DataCompetenza)
            {
                if (eserciziocomdal.IsValid && eserciziocomal.IsValid && eserciziocomdal.CodiceEsercizio != eserciziocomal.CodiceEsercizio)
                {
                    entityScheda.EsercizioTemporaneo = EsisteEsercizioTemporaneo(eserciziocomdal.CodiceEsercizio, eserciziocomal.CodiceEsercizio);
                }
            }
            else if(esercizioComp.IsValid && esercizioReg.IsValid && esercizioComp.CodiceEsercizio != esercizioReg.CodiceEsercizio)
            {
                entityScheda.EsercizioTemporaneo = EsisteEsercizioTemporaneo(esercizioComp.CodiceEsercizio, esercizioReg.CodiceEsercizio);
            }

            // esercizioComp comes from DataRegistrazioneDal, so this fires only when neither start
            // date maps to a valid fiscal year.
            if(!eserciziocomdal.IsValid && !esercizioComp.IsValid)
            {
                messageList.Add(new MessageItem("Selezionare un periodo valido", -1, "DataCompetenzaDal"));
            }
        }

        /// <summary>
        /// Restituisce l'elenco dei parametri da passare alle stored per la stampa
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetFormulas()
        {
            // For RegistrazioneA the base formulas are skipped and only the currency, user-stamp
            // and shared flags further down are sent.
            DataParameters parameters = new DataParameters();
            if(Entity.TipoSchedaRichiesta != TipoSchedaContabile.RegistrazioneA)
            {
                parameters = base.GetFormulas();

                switch (Entity.TipoSchedaRichiesta)
                {
                    case TipoSchedaContabile.Sintetica:
                        // When all counterparts are suppressed, @Sintetica is left out entirely
                        // instead of being sent as false.
                        if (!Entity.SopprimiTutteLeContropartite)
                            parameters.Add(new DataParameter("@Sintetica", DataType.Boolean, true));

                        parameters.Add(new DataParameter("@PartitaDaNrDocumento", DataType.Boolean, Entity.PartitaDaNumeroDocumento));
                        break;
                    case TipoSchedaContabile.Completa:
                        parameters.Add(new DataParameter("@Sintetica", DataType.Boolean, false));

                        parameters.Add(new DataParameter("@NoAperture", DataType.Boolean, Entity.SopprimiContropartitaAperturaChiusura));
                        break;
                }

                // Opening balances are printed only for competence ordering with no registration
                // range. Competence ordering plus an empty DataRegistrazioneDal and
                // DataRegistrazioneAl gives true; any registration date, or registration ordering,
                // gives false.
                if (Entity.Ordinamento == TipoOrdinamento.DataCompetenza &&
                    Entity.DataRegistrazioneDal.IsNullDate() &&
                    Entity.DataRegistrazioneAl.IsNullDate())
                    parameters.Add(new DataParameter("@StampaSaldi", DataType.Boolean, true));
                else
                    parameters.Add(new DataParameter("@StampaSaldi", DataType.Boolean, false));

                parameters.Add(new DataParameter("@PerDataReg", DataType.Boolean, Entity.Ordinamento == TipoOrdinamento.DataRegistrazione));

                parameters.Add(new DataParameter("@SaltaPagina", DataType.Boolean, Entity.UnContoPerPagina));
                // Carries the flag computed in CheckEntity, so CheckEntity must run before this
                // method for it to reflect the chosen range.
                parameters.Add(new DataParameter("@MsgErrore", DataType.Boolean, Entity.EsercizioTemporaneo));
                if (Entity.DettaglioCliFor)
                {
                    //se ho selezionato cliente o fornitore ma non ho indicato il codice cli/for stampo comunque il totale come per i soggetti
                    if(Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna && Entity.IdAnagrafica == 0)
                        parameters.Add(new DataParameter("@StampaTotConto", DataType.Boolean, false));
                    else
                        parameters.Add(new DataParameter("@StampaTotConto", DataType.Boolean, true));
                }
            }
            // A foreign-currency card sends that currency's decimals and symbol; a base-currency
            // card sends only @StDivisaBase = true.
            if (Entity.InValuta)
            {
                parameters.Add(new DataParameter("@StDivisaBase", DataType.Boolean, false));

                Valuta valuta = AlbeTorCommon.GetValuta(AlbeTor, Entity.Divisa);
                parameters.Add(new DataParameter("@DivisaDecimali", DataType.Int, valuta.FormatInfoValuta.DecimalNumber));
                parameters.Add(new DataParameter("@DivisaSimbolo", DataType.String, valuta.FormatInfoValuta.Symbol));
            }
            else
                parameters.Add(new DataParameter("@StDivisaBase", DataType.Boolean, true));

            parameters.Add(new DataParameter("@StDataOraUtente", DataType.Boolean, Entity.DataOraUtente));

            // These period and journal-status flags are not sent for RegistrazioneA, matching the
            // first branch.
            if(Entity.TipoSchedaRichiesta != TipoSchedaContabile.RegistrazioneA)
            {
                parameters.Add(new DataParameter("@Infrannuale", DataType.Boolean, Entity.Infrannuale));
                parameters.Add(new DataParameter("@PNDefinitive", DataType.Boolean, Entity.PrimeNoteDefinitive));
                parameters.Add(new DataParameter("@PNProvvisorie", DataType.Boolean, Entity.PrimeNoteProvvisorie));
                parameters.Add(new DataParameter("@DataCompetenzaDal", DataType.Date, Entity.DataCompetenzaDal));
                parameters.Add(new DataParameter("@DataCompetenzaAl", DataType.Date, Entity.DataCompetenzaAl));
            }

            return parameters;
        }

        /// <summary>
        /// Elenco dei campi da mostare nel riepilogo della selezione 
        /// </summary>
        /// <returns>Elenco delle proprietà da includere</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Builds the readable summary of the selection printed in the report header, appended
            // after the base entries.
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            List<TextItem> listProperty = base.GetHeaderSelection();

            // The last branch also covers the case where neither journal flag is set, so the
            // header then reads as provisional.
            if (Entity.PrimeNoteDefinitive && Entity.PrimeNoteProvvisorie)
                listProperty.Add(new TextItem("Tutte le Prime Note"));
            else if (Entity.PrimeNoteDefinitive)
                listProperty.Add(new TextItem("Prime Note Definitive"));
            else
                listProperty.Add(new TextItem("Prime Note Provvisorie"));

            if (Entity.TipoSchedaRichiesta == TipoSchedaContabile.Sintetica)
                listProperty.Add(new TextItem("Sintetico"));
            else if (Entity.TipoSchedaRichiesta == TipoSchedaContabile.Completa)
                listProperty.Add(new TextItem("Dettagliato"));

            // A range shows both ends when both are set and falls back to an open-ended label
            // otherwise. Dates appear only when both ends of the range are set.
            if (!String.IsNullOrWhiteSpace(Entity.ContoDal) && !String.IsNullOrWhiteSpace(Entity.ContoAl))
                listProperty.Add(new TextItem("Conto Dal {0} Al {1}", -1, Entity.ContoDal, Entity.ContoAl));
            else if (!String.IsNullOrWhiteSpace(Entity.ContoDal))
                listProperty.Add(new TextItem("Dal Conto {0}", -1, Entity.ContoDal));
            else if (!String.IsNullOrWhiteSpace(Entity.ContoAl))
                listProperty.Add(new TextItem("Fino al Conto {0}", -1, Entity.ContoAl));

            if (!Entity.DataCompetenzaDal.IsNullDate() && !Entity.DataCompetenzaAl.IsNullDate())
                listProperty.Add(new TextItem("Competenza Dal {0} Al {1}", -1, Entity.DataCompetenzaDal.ToString(formatInfo), Entity.DataCompetenzaAl.ToString(formatInfo)));

            if (!Entity.DataRegistrazioneDal.IsNullDate() && !Entity.DataRegistrazioneAl.IsNullDate())
                listProperty.Add(new TextItem("Registrazione Dal {0} Al {1}", -1, Entity.DataRegistrazioneDal.ToString(formatInfo), Entity.DataRegistrazioneAl.ToString(formatInfo)));

            if (Entity.DettaglioCliFor)
            {
                // Double quotes in the company name become two single quotes before being placed
                // in the header text.
                if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && Entity.IdAnagrafica != 0)
                    listProperty.Add(new TextItem("Cliente {0}: {1}", -1, Entity.IdAnagrafica.ToString(), Entity.RagioneSociale.Replace("\"", "''")));
                if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && Entity.IdAnagrafica != 0)
                    listProperty.Add(new TextItem("Fornitore {0}: {1}", -1, Entity.IdAnagrafica.ToString(), Entity.RagioneSociale.Replace("\"", "''")));
            }

            if (Entity.InValuta)
                listProperty.Add(new TextItem("Movimenti in {0}", -1, Entity.Divisa));

            return listProperty;
        }

        /// <summary>
        /// Preparazione delle informazioni per la stampa
        /// </summary>
        /// <param name="parameters">Parametri ricevuti dalla stored di calcolo</param>
        /// <returns>Informazioni da sottomettere al report</returns>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Data preparation runs here, eagerly, before the deferred fill actions below are
            // registered.
            List<Location> list = base.GetLocations(parameters);

            // The user and item tags are set only when all counterparts are suppressed; otherwise
            // both are empty strings.
            string login = Entity.SopprimiTutteLeContropartite ? UserContext.Current.User : String.Empty;
            string itemName = Entity.SopprimiTutteLeContropartite ? this.mItemName : String.Empty;

            SchedaContabileDataLayer dataLayer = CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");
            dataLayer.InizializzaFiltri(Entity, login, itemName);
            // EseguiPreparazioneDati must follow InizializzaFiltri, since the source tables read
            // by the fill actions come from this data layer.
            dataLayer.EseguiPreparazioneDati();

            // The fill action captures dataLayer and runs later, when the report table is filled.
            // The source table name is inserted as text, while @UserName and @ItemName come from
            // the parameters passed into this method.
            list.Add(new Location() { ReportTable = "_RPTTMPSaldiScheda", FillReportTable = () =>
                {
                    StringBuilder strBuilder = new StringBuilder();
                    strBuilder.Append("INSERT INTO _RPTTMPSaldiScheda (CodConto,IdCliFor,Dare,Avere,Saldo,TipoCliFor,TipoConto,NroControllo,UserName,ItemName) ");
                    strBuilder.Append("SELECT CodConto,IdCliFor,Dare,Avere,Saldo,TipoCliFor,TipoConto,NroControllo,@UserName, @ItemName ");
                    strBuilder.AppendFormat("FROM  {0} ", dataLayer.SaldiIniziali.TableName);

                    DataDBFactory.DBCreate().ExecuteCommand(strBuilder.ToString(), parameters);
                }
            });

            // Same copy as above, but from the period balances into the period report table.
            list.Add(new Location() { ReportTable = "_RPTTMPSaldiSchedaPeriodo", FillReportTable = () =>
                {
                    StringBuilder strBuilder = new StringBuilder();
                    strBuilder.Append("INSERT INTO _RPTTMPSaldiSchedaPeriodo (CodConto,IdCliFor,Dare,Avere,Saldo,TipoCliFor,TipoConto,NroControllo,UserName,ItemName) ");
                    strBuilder.Append("SELECT CodConto,IdCliFor,Dare,Avere,Saldo,TipoCliFor,TipoConto,NroControllo,@UserName, @ItemName ");
                    strBuilder.AppendFormat("FROM  {0} ", dataLayer.SaldiPeriodo.TableName);

                    DataDBFactory.DBCreate().ExecuteCommand(strBuilder.ToString(), parameters);
                }
            });

            return list;
        }

        /// <summary>
        /// Definizione dei parametri da passare alle stored di selezione.
        /// Normalmente mappa i dati della selezione su parametri dati da passare al motore.
        /// </summary>
        /// <returns>Elenco dei parametri</returns>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            // Filters target the table chosen below, so the account and client/supplier filters
            // hit different tables per card type.
            String tableName = null;

            DateTime dataRegistrazioneDaEsPrec = DBHelper.NullDateValue;

            List<DateTime> listDateTime = new List<DateTime>();

            // The previous fiscal year is taken from the competence start when set, otherwise from
            // the registration start. If it is invalid, the lower bound stays the null date value.
            Esercizio esercizio = !Entity.DataCompetenzaDal.IsNullDate() ? AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaDal).EsercizioPrecedente : AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazioneDal).EsercizioPrecedente;

            if (esercizio.IsValid)
                dataRegistrazioneDaEsPrec = esercizio.DataInizio;

            // RegistrazioneA filters the prepared balances table and gets no currency or date
            // filters; every other card filters journal rows.
            if (Entity.TipoSchedaRichiesta == TipoSchedaContabile.RegistrazioneA)
                tableName = "_RPTTMPSaldiScheda";
            else
            {
                tableName = "COGPrimeNoteRCont";
                if (Entity.InValuta)
                    parameters.Add(new DataParameter("CodDivisa", "CodDivisa", "COGPrimeNoteRCont", DataType.String, Operator.Equal, Entity.Divisa));
                if (!Entity.DataCompetenzaDal.IsNullDate() && !Entity.DataCompetenzaAl.IsNullDate())
                {
                    listDateTime = new List<DateTime>();
                    // With IncludiContiNonMovimentati and competence ordering, the lower bound
                    // moves to the start of the previous year. A DataCompetenzaDal in year N
                    // therefore selects from the first day of year N-1 to DataCompetenzaAl. This
                    // presumably lets accounts with no movement in the range still be picked up.
                    listDateTime.Add((Entity.IncludiContiNonMovimentati && Entity.Ordinamento == TipoOrdinamento.DataCompetenza) ? dataRegistrazioneDaEsPrec : Entity.DataCompetenzaDal);
                    listDateTime.Add(Entity.DataCompetenzaAl);
                    parameters.Add(new DataParameter("DataCompetenza", "DataCompetenza", "COGPrimeNoteTeste", DataType.Date, Operator.Between, listDateTime));
                }
                if (!Entity.DataRegistrazioneDal.IsNullDate() && !Entity.DataRegistrazioneAl.IsNullDate())
                {
                    listDateTime = new List<DateTime>();
                    // Same widening as above, applied when the report is ordered by registration
                    // date.
                    listDateTime.Add((Entity.IncludiContiNonMovimentati && Entity.Ordinamento == TipoOrdinamento.DataRegistrazione) ? dataRegistrazioneDaEsPrec : Entity.DataRegistrazioneDal);
                    listDateTime.Add(Entity.DataRegistrazioneAl);
                    parameters.Add(new DataParameter("DataRegistrazione", "DataRegistrazione", "COGPrimeNoteTeste", DataType.Date, Operator.Between, listDateTime));
                }
            }
            // Account bounds are inclusive string comparisons on CodConto, so they follow the
            // textual order of account codes.
            if (!String.IsNullOrWhiteSpace(Entity.ContoDal))
                parameters.Add(new DataParameter("ContoDal", "CodConto", tableName, DataType.String, Operator.GreatEqual, Entity.ContoDal));
            if (!String.IsNullOrWhiteSpace(Entity.ContoAl))
                parameters.Add(new DataParameter("ContoAl", "CodConto", tableName, DataType.String, Operator.LessEqual, Entity.ContoAl));

            if (Entity.DettaglioCliFor && Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
            {
                int[] cliForList = null;
                switch (Entity.TipoAnagrafica)
                {
                    case TipoAnagraficaOperativa.Cliente:
                        // A client selection also takes subjects that are both clients and
                        // suppliers; a supplier selection takes only pure suppliers.
                        cliForList = new int[] { (int)TipoAnagrafica.Cliente, (int)TipoAnagrafica.ClientiEFornitori };
                        break;
                    case TipoAnagraficaOperativa.Fornitore:
                        cliForList = new int[] { (int)TipoAnagrafica.Fornitore };
                        break;
                }
                parameters.Add(new DataParameter("TipoCliFor", "TipoCliFor", tableName, DataType.Int, Operator.In, cliForList));

                // An IdAnagrafica of 0 means every subject of the chosen type.
                if (Entity.IdAnagrafica != 0)
                    parameters.Add(new DataParameter("IdCliFor", "IdCliFor", tableName, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }

            if (Entity.TipoSchedaRichiesta != TipoSchedaContabile.RegistrazioneA)
            {
                if (Entity.EscludiVerificate)
                {
                    // The verified-row filter is added only for journal-based cards.
                    parameters.Add(new DataParameter("Verificata", "Verificata", "COGPrimeNoteRCont", DataType.Boolean, Operator.Equal, false));
                }

            }
                

            // The opening and closing exclusions are added whenever EscludiVerificate is set, for
            // every card type including RegistrazioneA.
            if (Entity.EscludiVerificate)
            {
                parameters.Add(new DataParameter("TipoMovimentoChiusura", "IdTipoMovimento", "COGCausaliContabili", DataType.Int, Operator.NotEqual, TipoMovimentoContabile.Chiusure));
                parameters.Add(new DataParameter("TipoMovimentoApertura", "IdTipoMovimento", "COGCausaliContabili", DataType.Int, Operator.NotEqual, TipoMovimentoContabile.Aperture));
            }

            return parameters;
        }

        /// <summary>
        /// Legge un template da DB
        /// </summary>
        /// <param name="templateName">Nome del template da estrarre</param>
        /// <returns>Valori di default da restituire sul template caricato</returns>
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // The base result is discarded; the method works on and returns Entity.
            base.ReadFromTemplate(templateName);

            // Padre is the code up to its last dot and Livello is the dot count plus one. For
            // 01.02.03 this gives Padre 01.02 and Livello 3. A code with no dot has CHARINDEX 0,
            // so Padre is the whole code and Livello is 1.
            List<RigaPianoConti> righe = DataDBFactory.DBCreate().ExecuteRead<List<RigaPianoConti>>(String.Format(@"SELECT CodConto, Descrizione = CodConto + ' - ' + Descrizione, Padre = LEFT(CodConto, LEN(CodConto) - CHARINDEX('.', REVERSE(CodConto))), Livello = LEN(codconto) - LEN(replace(Codconto, '.', '')) + 1 FROM STDPianoDeiConti"));

            if (Entity.ContiSelezionati != null)
            {
                // Restores the tick marks from the saved template: each saved code that matches a
                // row's Conto checks that row, and codes with no match are ignored.
                foreach (string conto in Entity.ContiSelezionati)
                {
                    RigaPianoConti riga = righe.Where(a => a.Conto == conto).FirstOrDefault();
                    if (riga != null)
                        riga.IsChecked = true;
                }
            }
            else
                Entity.ContiSelezionati = new List<string>();

            Entity.RigheConti = new ObservableList<RigaPianoConti>(righe);

            return Entity;
        }

        /// <summary>
        /// Inizializza i campi
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Sets the defaults for a fresh request: definitive entries only, user stamp on,
            // zero-balance accounts included, and the base currency format.
            mEntity = base.Read(param);
            Entity.PrimeNoteDefinitive = true;
            Entity.DataOraUtente = true;

            Entity.DivisaDecimali = CurrentUserContext.ValutaBase(UserContext.Current).DecimalNumber;
            Entity.DivisaSimbolo = CurrentUserContext.ValutaBase(UserContext.Current).Symbol;
            Entity.IncludiContiConSaldoZero = true;
            // The current fiscal year is looked up without a date here, unlike the date-based
            // lookups in CheckEntity.
            Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor).DataInizio;
            ParametriAziendaContabili parAziend = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            // PartitaDaNumeroDocumento keeps the entity's value when the company parameters are
            // not valid.
            if (parAziend.IsValid)
            {
                Entity.PartitaDaNumeroDocumento = parAziend.PartitaDaNumeroDocumento;
            }

            // Same chart-of-accounts query as ReadFromTemplate, but no row starts checked and the
            // selection list is new.
            List<RigaPianoConti> righe = DataDBFactory.DBCreate().ExecuteRead<List<RigaPianoConti>>(String.Format(@"SELECT CodConto, Descrizione = CodConto + ' - ' + Descrizione, Padre = LEFT(CodConto, LEN(CodConto) - CHARINDEX('.', REVERSE(CodConto))), Livello = LEN(codconto) - LEN(replace(Codconto, '.', '')) + 1 FROM STDPianoDeiConti"));
            Entity.RigheConti = new ObservableList<RigaPianoConti>(righe);
            Entity.ContiSelezionati = new List<string>();
            return mEntity;
        }

        /// <summary>
        /// Segnala che il report è da conservare sostitutivamente
        /// </summary>
        /// <param name="itemName">Voce che invoca l'operazione</param>
        /// <param name="file">Contenuto binario del report stampato</param>
        /// <param name="entity">Entità principale del contesto</param>
        /// <returns>true se l'operazione è andata a buon fine</returns>
        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base result is discarded; the outcome returned is the one from
            // InviaReportContabileADMS.
            base.UploadConservation(itemName, file, entity);
            Object[] o = null;
            SchedaContabileEntity report = (SchedaContabileEntity)entity;
            // The four dates are passed in this fixed order: competence from/to, then registration
            // from/to.
            o = new object[] { report.DataCompetenzaDal, report.DataCompetenzaAl, report.DataRegistrazioneDal, report.DataRegistrazioneAl };
            return CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, o);
        }

        /// <summary>
        /// Returns true when any fiscal year from codiceEsercizioDa to codiceEsercizioA, both
        /// included, is flagged as temporary. BETWEEN matches nothing when the first code is
        /// greater than the second, so the callers pass the range start first.
        /// </summary>
        private bool EsisteEsercizioTemporaneo(short codiceEsercizioDa, short codiceEsercizioA)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@EsercizioDa", DataType.Int, codiceEsercizioDa));
            parameters.Add(new DataParameter("@EsercizioA", DataType.Int, codiceEsercizioA));
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("SELECT COUNT(*) ");
            strBuilder.Append("FROM STDEsercizi ");
            strBuilder.Append("WHERE CodEsercizio BETWEEN @EsercizioDa AND @EsercizioA ");
            strBuilder.Append("AND EsercizioTemporaneo <> 0 ");

            return DataDBFactory.DBCreate().ExecuteScalar<Int32>(strBuilder.ToString(), parameters) > 0;
        }

    }
}
