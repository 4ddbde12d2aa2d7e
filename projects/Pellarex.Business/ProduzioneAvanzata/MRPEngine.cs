/*
 * Runs the MRP (material requirements planning) wizard. It turns selected requirement and proposal
 * rows into production orders, subcontract work orders, supplier orders or purchase requests, and
 * optionally saves a production plan. Read sets the generation defaults. Each move to the next or
 * last state calls Esito, which refreshes the temp tables and checks the selections. If no
 * messages were raised, Esito builds the positive and negative result tables and runs each
 * generator in turn. When Entity.ListaControllo is true, the pass is a dry run: orders are
 * validated and reported but not written. The Entity and mResultEntity fields are shared by every
 * step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;


using Pellarex.Enum;
using Pellarex.Produzione;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : AnalisiFabbisogniBaseEngine
    {
        List<RigaSelezioneSottoScorta> mRigheSelezionateSottoScorta = new List<RigaSelezioneSottoScorta>();

        List<RigaEccezioni> mRigheEccezioniCalendario = new List<RigaEccezioni>();
        List<RigaInclusioni> mRigheInclusioniCalendario = new List<RigaInclusioni>();
        CalendarioFabbrica mCalendarioFabbrica;

        /// <summary>
        /// Created by CreateOrdineProduzionePrepare once per production proposal and then used by
        /// GeneraOrdiniProduzione. It is protected so that subclasses can supply their own prepare
        /// object.
        /// </summary>
        protected OrdineProduzionePrepare mOrdineProduzionePrepare;
        OrdineDiLavorazionePrepare ordineDiLavorazionePrepare;
        OrdineAFornitorePrepare ordineAFornitorePrepare;
        RichiestaDiAcquistoPrepare richiestaDiAcquistoPrepare;

        /// <summary>
        /// The 'as' cast gives null when mEntity is not an MRPEntity, so every member access
        /// through this property would then throw.
        /// </summary>
        protected MRPEntity Entity
        {
            get { return mEntity as MRPEntity; }
        }

        protected MRPEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// base.Read must run first because it loads mEntity. The modified-row tracker and
        /// DaRicalcolare are reset on every read, while the generation defaults are applied only
        /// when the entity was not loaded from a template, so saved template choices are kept.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            Entity.RigaPropostaModificata = new ProprietaRigaModificataPropostaAnalisiFabbisogni();
            Entity.DaRicalcolare = true;

            if (!Entity.FromTemplate)
            {
                Entity.GeneraOrdiniProduzioneInterna = true;

                Entity.RegistraDocumento_OP = true;

                Entity.NumeraDocumento_OP = true;

                Entity.GeneraOrdiniLavorazioneTerzista = true;

                Entity.RegistraDocumento_OLT = true;

                Entity.NumeraDocumento_OLT = true;

                Entity.GeneraOrdiniFornitore = true;

                Entity.RegistraDocumento_OF = true;

                Entity.NumeraDocumento_OF = true;

                // Purchase requests start off while supplier orders start on, so the default
                // purchasing output goes to supplier orders.
                Entity.GeneraRichiestaAcquisto = false;

                Entity.RegistraDocumento_RDA = true;

                Entity.NumeraDocumento_RDA = true;

                Entity.TipoNettificaApprovvigionamentoScorte = TipoNettifica.NettificaPerFamiglia;

                Entity.ConsideraCriterioAS = true;

                Entity.CriterioApprovigionamentoAS = TipoApprovvigionamentoSottoscorta.PerFablbisogniTotali;

                Entity.EsplodiDistintaGhost = true;

                // The WIP, consumption valuation and header-detail options are copied from the
                // company production parameters rather than hard-coded.
                ParametriAziendaProduzione parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);

                Entity.PrelievoWIP_OP = parametriAziendaProduzione.GestisciPrelievoWIP;
                Entity.ValorizzaConsuntivoMP_OP = parametriAziendaProduzione.ValorizzaConsuntivoMP;
                Entity.ValorizzaConsuntivoFasi_OP = parametriAziendaProduzione.ValorizzaConsuntivoFasi;

                // Fixed property codes for the generated supplier orders, purchase requests and
                // subcontract orders.
                Entity.CodiceProprieta_OF = "PORD";
                Entity.CodiceProprieta_RDA = "PRAC";
                Entity.CodiceProprieta_OLT = "POLV";

                Entity.DettagliMovimentazioneObbligatoriTestaOP = parametriAziendaProduzione.DettagliMovimentazioneObbligatoriTestaOP;

                Entity.CaricaDettagliAutomaticiTestaOP = parametriAziendaProduzione.CaricaDettagliAutomaticiTestaOP;

                Entity.PropagaCommessaRigheOF = true;
            }

            return Entity;
        }

        /// <summary>
        /// base.ToNextState runs first and its result is kept. The "Simulazione" and
        /// "ListaControllo" cases replace that result with Esito's output.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResultEntity = base.ToNextState();

            switch (Entity.CurrentState)
            {
                case "Filtri":

                    // Only the filter state resets the defaults. No generation happens here.
                    ImpostaProprietaDefault();

                    break;
                case "Simulazione":

                    // A dry run: Esito validates the orders and fills the result tables without
                    // saving anything.
                    Entity.ListaControllo = true;

                    mResultEntity = Esito();

                    break;
                case "ListaControllo":

                    // A real run: Esito saves the validated orders, and can save the production
                    // plan.
                    Entity.ListaControllo = false;

                    mResultEntity = Esito();

                    break;
            }
            return mResultEntity;
        }

        protected override ResultEntity ToLastState()
        {
            // A fresh ResultEntity gives Esito an empty MessageList, so the generation is not
            // blocked by messages from earlier states.
            mResultEntity = new ResultEntity();

            Entity.ListaControllo = false;
            mResultEntity = Esito();

            return mResultEntity;
        }

        /// <summary>
        /// Only loads the parameters for the named action. The returned result is always empty.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            Entity.GetDataParameters(actionName);

            return new ResultEntity();
        }


        protected ResultEntity Esito()
        {
            // The fabbisogni, proposte and generic-item temp tables are brought up to date before
            // the selection check and the generators read them.
            AggiornaTempTableFabbisogni();

            AggiornaTempTableProposte();

            AggiornaDettagliArticoliGenerici();

            // The selection check is skipped when only the non-produced input was updated.
            if (!Entity.AggiornamentoInputNonProdotti)
            {
                CheckRigheProposteSelezionate();
            }

            // Any message already in mResultEntity, such as one from the selection check, stops
            // all generation. The result is then returned with no data tables.
            if (mResultEntity.MessageList.Count == 0)
            {
                // The result tables are created on the first pass and emptied on later passes, so
                // rows from an earlier dry run do not pile up.
                if (Entity.EsitoPositivo == null)
                {
                    Entity.EsitoPositivo = CreaTabelleEsitoPositivo();
                }
                else
                {
                    SvuotaEsitoPositivo();
                }

                if (Entity.EsitoNegativo == null)
                {
                    Entity.EsitoNegativo = CreaTabelleEsitoNegativo();
                }
                else
                {
                    SvuotaEsitoNegativo();
                }

                GeneraOrdiniProduzione();

                GeneraOrdiniLavorazioneTerzista();

                // When neither option is set, GeneraOrdiniFornitore still runs. With both flags
                // false, purchasing follows the supplier-order path. When one or both are set,
                // each selected generator runs on its own.
                if ((!Entity.GeneraOrdiniFornitore && !Entity.GeneraRichiestaAcquisto))
                {
                    GeneraOrdiniFornitore();
                }
                else
                {
                    if (Entity.GeneraOrdiniFornitore)
                    {
                        GeneraOrdiniFornitore();
                    }

                    if (Entity.GeneraRichiestaAcquisto)
                    {
                        GeneraRichiestaDiAcquisto();
                    }
                }

                if (!Entity.ListaControllo)
                {
                    // Only netting details not tied to any proposal (IdProposta 0) are taken here.
                    // Details tied to a proposal are handled per order inside
                    // GeneraOrdiniProduzione.
                    List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettificaSenzaProposte = GetRigheDettagliUtilizzatiInNettifica().
                        Where(a => a.IdProposta == 0).ToList();

                    //riepiloga fabbisogni network lavorazioni da quelle nettificate
                    AggiornaDettagliDocumentoInputCollegato(GetRigheFabbisognoFromDettagliUtilizzati(righeDettagliUtilizzatiInNettificaSenzaProposte), righeDettagliUtilizzatiInNettificaSenzaProposte, null, null, TipologiaDocumento.Nessuno);

                    // The production plan is saved only on a real run, after all orders have been
                    // generated.
                    if (Entity.SalvaPianoProduzione)
                    {
                        SalvaPianoProduzione();
                    }
                }
                else
                {
                    // In a dry run with a Gantt chart, the factory calendar exceptions and
                    // inclusions are loaded into the entity.
                    if (Entity.GeneraGantt)
                    {
                        Entity.CalendarioFabbricaRigheEccezioni = LeggiEccezioniCalendario();
                        Entity.CalendarioFabbricaRigheInclusioni = LeggiInclusioniCalendario();
                    }
                }

                // Positive results are added before negative ones, so Data[0] is always the
                // positive table and Data[1] the negative one.
                Refresh(Entity.EsitoPositivo);
                Refresh(Entity.EsitoNegativo);

                mResultEntity.Data.Add(Entity.EsitoPositivo);
                mResultEntity.Data.Add(Entity.EsitoNegativo);
            }
            return mResultEntity;
        }

        /// <summary>
        /// Builds a production plan entity from the selected input rows and the selected proposals.
        /// Rows are numbered from 1 and linked to the plan's id, and the plan is saved in a
        /// transaction only if it passes validation.
        /// </summary>
        protected virtual void SalvaPianoProduzione()
        {
            MessageList checkMessageList = new MessageList();

            PianoProduzioneEngine engine = CreateEngine<PianoProduzioneEngine>("PianoProduzione");
            engine.LinkedEngineName = "Piano di Produzione";
            PianoProduzioneEntity pianoProduzioneEntity = engine.ExecuteRead<PianoProduzioneEntity>();
            pianoProduzioneEntity.Descrizione = Entity.DescrizionePianoProduzione;
            pianoProduzioneEntity.DataPiano = Entity.DataPianificazioneAl;
            pianoProduzioneEntity.State = EntityState.Added;


            DataDB db = DataDBFactory.DBCreate();

            StringBuilder builder = new StringBuilder();

            builder.Clear();
            // The outer query fixes IdRiga and NrRiga at 0. The real numbers are set in the loop
            // further down.
            builder.Append("SELECT 0 As IdRiga, 0 As NrRiga, TipoDocumentoLink, IdDocumentoLink, IdRigaLink, CodArt ");
            builder.Append("FROM( ");
            // Requirement selections have no article column, so an empty varchar(50) is cast in.
            // This keeps the columns of both UNION ALL branches aligned with the under-stock
            // branch, which does carry CodArt.
            builder.Append("SELECT NrDistinta, TipoDocumento As TipoDocumentoLink, IdDoc As IdDocumentoLink, IdRiga As IdRigaLink, CAST('' As varchar(50)) As CodArt ");
            builder.AppendFormat("FROM {0} ", Entity.RigheSelezioneAnalisiFabbisogni.TableName);
            builder.Append("WHERE IsSelected <> 0 ");
            builder.Append("UNION ALL ");
            builder.Append("SELECT NrDistinta, TipoDocumento As TipoDocumentoLink, IdDoc As IdDocumentoLink, IdRiga As IdRigaLink, CodArt ");
            builder.AppendFormat("FROM {0} ", Entity.RigheSelezioneSottoScorta.TableName);
            builder.Append("WHERE IsSelected <> 0 ");
            builder.Append(") As InputSel");
            pianoProduzioneEntity.RigheInputPianoProduzione = db.ExecuteRead<ObservableSlave1N<RigaInputPianoProduzione>>(builder.ToString());

            builder.Clear();
            // IdColumn fills both IdRiga and NrRiga as read. Both are overwritten by the numbering
            // loop below.
            builder.Append("SELECT IdColumn As IdRiga, IdColumn As NrRiga, TipoProvenienza, IdDocLink As IdDocumentoLink, IdRigaLink, IdProposta, TipoDocumento As TipoDocInput, IdDoc As IdDocInput, IdRiga As IdRigaInput ");
            builder.AppendFormat("FROM {0} ", Entity.RigheProposte.TableName);
            builder.Append("WHERE IsSelected <> 0 ");
            pianoProduzioneEntity.RigheOutputPianoProduzione = db.ExecuteRead<ObservableSlave1N<RigaOutputPianoProduzione>>(builder.ToString());

            checkMessageList = engine.ExecuteCheckEntity();

            // Numbering starts at 1 for the input rows and restarts at 1 for the output rows. For
            // example, three input rows get 1, 2 and 3, and the first output row gets 1 again.
            int riga = 1;
            foreach(RigaInputPianoProduzione rigaInputPianoProduzione in pianoProduzioneEntity.RigheInputPianoProduzione)
            {
                rigaInputPianoProduzione.IdRiga = riga;
                rigaInputPianoProduzione.NumeroRiga = (short)riga;
                rigaInputPianoProduzione.IdPianoProduzione = pianoProduzioneEntity.IdPianoProduzione;
                rigaInputPianoProduzione.State = EntityState.Added;
                riga++;
            }

            riga = 1;
            foreach (RigaOutputPianoProduzione rigaOutputPianoProduzione in pianoProduzioneEntity.RigheOutputPianoProduzione)
            {
                rigaOutputPianoProduzione.IdRiga = riga;
                rigaOutputPianoProduzione.NumeroRiga = (short)riga;
                rigaOutputPianoProduzione.IdPianoProduzione = pianoProduzioneEntity.IdPianoProduzione;

                // Sets the link document type from the row's origin. Origins not listed keep the
                // TipoDocumentoLink value they were read with.
                switch (rigaOutputPianoProduzione.TipoProvenienza)
                {
                    case TipoProvenienza.Testa_Proposta://ordini di produzione
                        rigaOutputPianoProduzione.TipoDocumentoLink = TipologiaDocumento.OrdineProduzione;

                        break;
                    case TipoProvenienza.Testa_Proposta_TerzistaEsterno:
                        // External subcontracting becomes a supplier order when supplier orders
                        // are enabled, and a purchase request otherwise. This matches how Esito
                        // chooses the purchasing generator.
                        if (Entity.GeneraOrdiniFornitore)
                        {
                            rigaOutputPianoProduzione.TipoDocumentoLink = TipologiaDocumento.OrdineAFornitore;
                        }
                        else
                        {
                            rigaOutputPianoProduzione.TipoDocumentoLink = TipologiaDocumento.RichiestaDiAcquisto;
                        }
                        break;
                    case TipoProvenienza.Testa_Proposta_Terzista:
                        rigaOutputPianoProduzione.TipoDocumentoLink = TipologiaDocumento.OrdineLavorazione;

                        break;
                }

                rigaOutputPianoProduzione.State = EntityState.Added;
                riga++;
            }

            // Nothing is saved unless the check marked the plan as validated.
            if (pianoProduzioneEntity.IsValidated)
            {
                try
                {
                    db.Open();

                    db.BeginTransaction();

                    engine.ExecuteUpdate();

                    db.CommitTransaction();

                    // The Gantt file is attached only after the commit, because the attachment is
                    // keyed on the saved plan's id.
                    if (Entity.GeneraGantt)
                    {
                        AllegaGantt(pianoProduzioneEntity.IdPianoProduzione);
                    }
                }
                catch (Exception ex)
                {
                    // On failure the open transaction is rolled back, and the exception text is
                    // added to checkMessageList as an error.
                    if (db.IsTranctionActive)
                        db.RollbackTransaction();

                    MessageItem message = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
                    checkMessageList.Add(message);

                }
                finally
                {
                    db.Close();
                }
            }
        }

        /// <summary>
        /// Writes the Gantt bytes to a temp file, renames it to the file name from PercorsoNomeFile
        /// inside the temp directory, and attaches it to the "PianoProduzione" card whose key is
        /// the plan id.
        /// </summary>
        private void AllegaGantt(int idPianoProduzione)
        {
            string tempFilePath = Path.GetTempFileName();
            // Only the file-name part of PercorsoNomeFile is kept, so the attachment carries the
            // user's file name while the file itself stays in the temp directory.
            string path = Path.Combine(Path.GetDirectoryName(tempFilePath), Path.GetFileName(Entity.PercorsoNomeFile)); //path and temp

            try
            {
                BinaryResultEntity fileToAttach = new BinaryResultEntity();
                Entity.GanttFile.BytesToFile(tempFilePath);
                File.Move(tempFilePath, path);
                var dmsEngine = new DMSEngine();
                dmsEngine.SaveCardAttachment("PianoProduzione", idPianoProduzione.ToString(), path, true);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The renamed file is deleted whether or not the attachment succeeded.
                File.Delete(path);
            }
        }

        /// <summary>
        /// Reads the exception days of the calendar chosen on the entity, through the factory
        /// calendar data layer.
        /// </summary>
        private List<RigaEccezioni> LeggiEccezioniCalendario()
        {
            return CreateDataLayer<CalendarioFabbricaDataLayer>("CalendarioFabbricaDataLayer").GetEccezioniCalendario(Entity.CalendarioFabbrica);
        }

        /// <summary>
        /// Reads the inclusion days of the calendar chosen on the entity, through the same data
        /// layer.
        /// </summary>
        private List<RigaInclusioni> LeggiInclusioniCalendario()
        {
            return CreateDataLayer<CalendarioFabbricaDataLayer>("CalendarioFabbricaDataLayer").GetInclusioniCalendario(Entity.CalendarioFabbrica);
        }

        /// <summary>
        /// Acts only on a real run when the option is set. Proposals count as selected unless
        /// IsSelected is TempTableColumnIsSelected.Unselected, so partially selected rows are included.
        /// </summary>
        void AggiornaPresuntaConsegnaImpegniCliente()
        {
            if (Entity.AggiornaPresuntaConsegnaImpegniCliente &&
               !Entity.ListaControllo)
            {
                DataDB db = DataDBFactory.DBCreate();

                // The production detail rows are fetched once and then matched to each selected
                // proposal by IdProposta.
                List<RigaPropostaAnalisiFabbisogniDettaglio> righeProposteDettagli = GetRigheProposteDettagliGenerazioneOrdini(TipoProvenienza.Testa_Proposta);

                foreach (RigaPropostaAnalisiFabbisogni RigaProposte in Entity.RigheProposteList.Where(a => a.IsSelected != TempTableColumnIsSelected.Unselected))
                {
                    foreach (RigaPropostaAnalisiFabbisogniDettaglio rigaProposteDettaglio in righeProposteDettagli.Where
                             (a => a.IdProposta == RigaProposte.IdProposta))
                    {
                        AggiornaDataPresuntaConsegnaImpegniCliente(db, rigaProposteDettaglio, RigaProposte.CodiceFiglio,
                            RigaProposte.DataPresuntaConsegna);
                    }
                }
            }
        }

        /// <summary>
        /// Updates only detail rows linked to a customer order. Rows of any other document type are
        /// ignored.
        /// </summary>
        void AggiornaDataPresuntaConsegnaImpegniCliente(DataDB db, RigaPropostaAnalisiFabbisogniDettaglio rigaProdottiFinitiDettagli, string CodArt,
            DateTime DataPresuntaConsegna)
        {
            if (rigaProdottiFinitiDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineDaCliente)
            {
                StringBuilder sql = new StringBuilder();
                DataParameters parameters = new DataParameters();
                parameters.Add("CodArt", DataType.String, CodArt);
                parameters.Add("DataPresConsegna", DataType.Date, DataPresuntaConsegna);
                parameters.Add("IdDocumento", DataType.Int, rigaProdottiFinitiDettagli.IdDocumentoCollegato);
                parameters.Add("IdRiga", DataType.Int, rigaProdottiFinitiDettagli.IdRigaDocumentoCollegata);

                sql.Append("UPDATE ATTDocRighe  ");
                sql.Append("SET DataPresConsegna =  @DataPresConsegna ");
                // The filter matches document, row and article together. A linked row whose
                // article differs from the proposal's child article is therefore left unchanged.
                sql.Append("WHERE IdDoc = @IdDocumento AND IdRiga = @IdRiga AND CodArt = @CodArt ");

                db.ExecuteCommand(sql.ToString(), parameters);
            }
        }

        /// <summary>
        /// Turns netting details into minimal requirement rows. Each tracking flag is true when any
        /// of its ids is non-zero. For example, IdLotto 7 sets GestitoLotti, and IdVariante3 2 with
        /// the other variants at 0 still sets GestitoVarianti. The Select is lazy, so new objects
        /// are built each time the result is enumerated.
        /// </summary>
        IEnumerable<RigaFabbisognoAnalisiFabbisogni> GetRigheFabbisognoFromDettagliUtilizzati(List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica)
        {
            return righeDettagliUtilizzatiInNettifica.Select
                (a => new RigaFabbisognoAnalisiFabbisogni()
                {
                    IdDocumento = a.IdDoc,
                    IdRiga = a.IdRiga,
                    TipoDocumento = a.TipoDocumento,
                    GestitoLotti = a.IdLotto != 0,
                    GestitoMatricole = a.IdMatricola != 0,
                    GestitoVarianti = a.IdVariante1 != 0 || a.IdVariante2 != 0 || a.IdVariante3 != 0 || a.IdVariante4 != 0 || a.IdVariante5 != 0,
                    Deposito_GestisceUbicazioni = a.IdCoordinataX != 0 || a.IdCoordinataY != 0 || a.IdCoordinataZ != 0 || a.IdCoordinataW != 0
                });
        }

        /// <summary>
        /// Generates one production order for each production proposal. Each order is validated,
        /// then saved in its own transaction on a real run, or only reported on a dry run. The
        /// subcontract orders for that proposal are generated right after it.
        /// </summary>
        protected virtual void GeneraOrdiniProduzione()
        {
            DataDB db = DataDBFactory.DBCreate();

            MessageList checkMessageList = new MessageList();

            List<RigaPropostaAnalisiFabbisogni> righeProposte = GetRigheProposte(TipoProvenienza.Testa_Proposta);

            List<RigaPropostaAnalisiFabbisogniDettaglio> righeProposteDettagli = GetRigheProposteDettagliGenerazioneOrdini(TipoProvenienza.Testa_Proposta);

            List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzati = GetRigheDettagliUtilizzatiInNettifica();

            //Scorri proposte di produzione
            foreach (RigaPropostaAnalisiFabbisogni rigaProdottoFinito in righeProposte)
            {
                // Keeps only the detail rows of the current proposal, so each order receives just
                // its own details.
                List<RigaPropostaAnalisiFabbisogniDettaglio> righeProposteDettagliGenerazioneOrdini = righeProposteDettagli.Where
                    (a => a.IdProposta == rigaProdottoFinito.IdProposta).ToList();
                List<RigaDettaglioEvasioneProduzione> righeDettaglioTestaEvasioneProduzione = CompilaDettaglioEvasioneTesta(rigaProdottoFinito.IdProposta);

                //Genero engine e entity ordine di produzione
                OrdineProduzioneEngine ordineProduzioneEngine = CreateEngine<OrdineProduzioneEngine>("OrdineProduzione");
                ordineProduzioneEngine.LinkedEngineName = "Ordine Produzione generato da Elaborazione MRP";
                OrdineProduzioneEntity ordineProduzioneEntity = ordineProduzioneEngine.ExecuteRead<OrdineProduzioneEntity>();
                ////Commento ordine di produzione
                ordineProduzioneEntity.Commento = "Elaborazione MRP del " + Entity.DataPianificazioneAl.ToString(UserContext.Current.Data());
                ordineProduzioneEntity.State = EntityState.Added;
                bool isValidationSuccessful = false;

                //Creo documenti link
                //Verifico documenti originali se sono link diretti dei fabbisogni
                //da ordine di vendita o da programma di lavoro
                IEnumerable<RigaFabbisognoAnalisiFabbisogni> righeFabbDocumentiOriginali = Entity.RigheFabbisogniList.Where(
                    a => a.IdFabbisogno != 0 &&
                        (a.TipoDocumento == TipologiaDocumento.OrdineDaCliente ||
                        a.TipoDocumento == TipologiaDocumento.ProgrammaLavoro));

                foreach (RigaFabbisognoAnalisiFabbisogni rigaFabbisogno in righeFabbDocumentiOriginali)
                {
                    // Skips a link when the same document, row and type are already present, so
                    // each source row is linked at most once.
                    if (!ordineProduzioneEntity.DocumentiLink.Exists(a => a.IdDocumentoLink == rigaFabbisogno.IdDocumento &&
                                    a.IdRigaLink == rigaFabbisogno.IdRiga && a.TipoDocumentoLink == rigaFabbisogno.TipoDocumento))
                    {
                        OrdineProduzioneDocumentiLink documentiLink = new OrdineProduzioneDocumentiLink();
                        documentiLink.IdDocumentoLink = rigaFabbisogno.IdDocumento;
                        documentiLink.IdRigaLink = rigaFabbisogno.IdRiga;
                        documentiLink.TipoDocumentoLink = rigaFabbisogno.TipoDocumento;
                        ordineProduzioneEntity.DocumentiLink.Add(documentiLink);
                    }

                }

                // A new prepare object is created for each proposal, and the pre and post hooks
                // run around the fill, so subclasses can change the entity on either side.
                CreateOrdineProduzionePrepare(rigaProdottoFinito.IdProposta);
                PreFillOrdineProduzioneEntity(ordineProduzioneEntity);

                mOrdineProduzionePrepare.FillOrdineProduzioneEntity(
                    ordineProduzioneEntity,
                    rigaProdottoFinito,
                    righeProposteDettagliGenerazioneOrdini,
                    righeDettaglioTestaEvasioneProduzione,
                    righeDettagliUtilizzati,
                    Entity.PrelievoWIP_OP,
                    Entity.ValorizzaConsuntivoMP_OP, Entity.ValorizzaConsuntivoFasi_OP, Entity.NumeraDocumento_OP, Entity.RegistraDocumento_OP,
                    Entity.GeneraNoteRiferimentoDocumenti, Entity.GeneraNoteCollegateArticoli);

                // Warnings are turned off on the order unless they are meant to block it.
                ordineProduzioneEntity.WarningOff = !Entity.WarningBloccanti;

                PostFillOrdineProduzioneEntity(ordineProduzioneEntity);

                // Set after the post hook, so a subclass hook cannot leave FromMRP unset.
                ordineProduzioneEntity.OpzioniDocumento.FromMRP = true;

                checkMessageList = ordineProduzioneEngine.ExecuteCheckEntity();

                if (ordineProduzioneEntity.IsValidated)
                {
                    if (!Entity.ListaControllo)
                    {
                        try
                        {
                            // The order save, the requirement update, the input detail update and
                            // the proposal link all share one transaction. Either all of them
                            // commit or all are rolled back.
                            db.Open();

                            db.BeginTransaction();

                            ordineProduzioneEngine.ExecuteUpdate(db);

                            //aggiorno idordproduzione su fabbisognoanalisf
                            AggiornaIdOrdineProduzioneSuFabbisogni(db, rigaProdottoFinito, ordineProduzioneEntity.IdDocumento);

                            //aggiorno dettmovtesta e dettevtesta;
                            IEnumerable<RigaDettaglioMovimentazioneBase> detevt = ordineProduzioneEntity.DettagliMovimentazioneTesta;

                            IEnumerable<RigaDettaglioEvasioneCommon> detmov = ordineProduzioneEntity.DettaglioEvasioneTesta;

                            // Only the requirements and netting details of this proposal are
                            // updated, together with the order's header movement and fulfillment
                            // details.
                            AggiornaDettagliDocumentoInputCollegato(db, Entity.RigheFabbisogniList.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta),
                                righeDettagliUtilizzati.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta).ToList(), detevt, detmov, TipologiaDocumento.OrdineProduzione);

                            //aggiungo idDocLink di righeProposte
                            AggiornaIdDocLinkProposte(db, TipologiaDocumento.OrdineProduzione, rigaProdottoFinito.IdProposta, ordineProduzioneEntity.IdDocumento);

                            db.CommitTransaction();

                            isValidationSuccessful = true;

                            // The positive result row is written only after the commit succeeds.
                            RiempiTabellaEsitoPositivo(ordineProduzioneEntity, rigaProdottoFinito);
                        }
                        catch (Exception ex)
                        {
                            // On failure the order's work is rolled back, and the exception text
                            // is added to the check messages before the negative result row is
                            // written.
                            if (db.IsTranctionActive)
                                db.RollbackTransaction();

                            MessageItem message = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
                            checkMessageList.Add(message);

                            RiempiTabelleEsitoNegativo(ordineProduzioneEntity, rigaProdottoFinito, checkMessageList);
                        }
                        finally
                        {
                            db.Close();
                        }

                        // Subcontract orders are generated only after a successful commit, because
                        // they need the new production order's id.
                        if (isValidationSuccessful)
                        {
                            GeneraOrdiniLavorazioneTerzista(rigaProdottoFinito.IdProposta, ordineProduzioneEntity.IdDocumento);
                        }
                    }
                    else
                    {
                        RiempiTabellaEsitoPositivo(ordineProduzioneEntity, rigaProdottoFinito);

                        // A dry run has no saved order, so -1 is passed as the production order id
                        // for the simulated subcontract orders.
                        GeneraOrdiniLavorazioneTerzista(rigaProdottoFinito.IdProposta, -1);
                    }
                }
                else
                {
                    RiempiTabelleEsitoNegativo(ordineProduzioneEntity, rigaProdottoFinito, checkMessageList);
                }
            }

            // Runs once after every proposal has been processed, not once per order.
            AggiornaIdDocFiglioSuOrdiniProduzioneGenerati(db);

        }

        /// <summary>
        /// The base version ignores idProposta and creates the default prepare object. Overrides
        /// can use it to choose a prepare object for each proposal.
        /// </summary>
        protected virtual void CreateOrdineProduzionePrepare(int idProposta)
        {
            mOrdineProduzionePrepare = CreateDataLayer<OrdineProduzionePrepare>("OrdineProduzionePrepare");
        }

        /// <summary>
        /// An empty extension point called just before the prepare object fills the order.
        /// </summary>
        protected virtual void PreFillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity)
        {
        }

        /// <summary>
        /// An empty extension point called after the fill and the WarningOff setting, but before
        /// FromMRP is set and the order is checked.
        /// </summary>
        protected virtual void PostFillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity)
        {
        }


    }

}
