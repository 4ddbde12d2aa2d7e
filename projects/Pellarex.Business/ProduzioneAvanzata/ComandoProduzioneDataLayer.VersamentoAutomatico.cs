/*
 * Checks how many finished units the worked phases of a production order allow, and if that is
 * above zero builds a warehouse movement that moves the finished product into stock.
 * PreparaVersamentoProdottoFinitoAutomatico drives the flow: it builds filter parameters with
 * SetParametriRefresh and loads the order into the OrdiniProduzione master/slave temp tables. It
 * then fills a movement entity step by step and hands it to a MovimentiMagazzinoEngine for
 * checking. CompilaDettaglioEvasione_MovimentoMagazzinoAvanzamentoOrdineProduzione reads those
 * temp tables through OrdiniProduzione, so it only works after they have been created. The engine,
 * its entity and the check messages reach the caller through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using Pellarex.ProduzioneAvanzata;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class ComandoProduzioneDataLayer : DataLayerBase
    {
        /// <summary>
        /// Fills DettagliEvasione of the given movement with header-level rows first and line-level
        /// rows after them, both limited to selected rows of the OrdiniProduzione temp tables for
        /// the movement's IdDocumento.
        /// </summary>
        protected void CompilaDettaglioEvasione_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento tipoAvanzamento, ComandoProduzioneEntity comandoProduzioneEntity, MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione)
        {
            var texto = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();

            texto.Clear();
            
            // Header query: only the first detail (NrDettaglio = 1) is read, and CodArt comes from
            // the temp master table, not from the detail table.
            texto.Append("SELECT D.IdDoc, D.IdRiga, D.NrDettaglio, ");
            
            texto.Append("D.NrDettaglioMov, ");
            
            texto.Append("D.NrDettaglioEvasione, D.TipoDocumentoLink, D.IdDocumentoLink, D.IdRigaLink, D.NrDettaglioLink, D.NrDettaglioMovLink, D.NrDettaglioEvasioneLink, ");
            
            texto.Append("D.QtaDettaglio, D.QtaDettaglioBase, D.Qta, D.QtaBase, D.Chiusa, Simulazione.CodArt ");
            
            texto.Append("FROM PRDDocTesteDettaglioEvasione D ");
            
            // The master temp table name is only known at run time, so it is formatted into the
            // text; IdDoc itself stays a bound parameter.
            texto.AppendFormat("INNER JOIN {0} AS Simulazione ON D.IdDoc = Simulazione.IdDoc ", this.OrdiniProduzione.Master.TableName);
            
            // A header counts only if it is still selected and has something left to put into
            // stock (QtaDaVersare > 0).
            texto.Append("WHERE Simulazione.IsSelected <> 0 AND D.IdDoc = @IdDoc AND Simulazione.QtaDaVersare > 0 AND D.NrDettaglio = 1");
            
            // Assignment replaces any list already on the movement, so this query must run before
            // the line query below.
            movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliEvasione = dataDB.ExecuteRead<List<RigaDettaglioEvasioneAvanzamento>>(texto.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento));
            
            // The same builder is reused, so it is cleared to drop the header SQL.
            texto.Clear();
            
            texto.Append("SELECT D.*, Simulazione.CodArt ");
            
            texto.Append("FROM PRDDocDettaglioEvasione D ");
            
            // The join to PRDDocDettaglioRighe limits line details to those whose row detail is
            // number 1.
            texto.Append("INNER JOIN PRDDocDettaglioRighe AS DR ON D.IdDoc = DR.IdDoc AND D.IdRiga = DR.IdRiga AND D.NrDettaglio = DR.NrDettaglio ");
            
            texto.AppendFormat("INNER JOIN {0} AS Simulazione ON D.IdDoc = Simulazione.IdDoc AND D.IdRiga = Simulazione.IdRiga ", this.OrdiniProduzione.Slave.TableName);
            
            // Temp rows with TempTableColumnState 3 are left out, together with unselected rows
            // and rows with nothing left to unload (QtaDaScaricare > 0).
            texto.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.TempTableColumnState <> 3 AND DR.NrDettaglio = 1 AND D.IdDoc = @IdDoc AND Simulazione.QtaDaScaricare > 0 ");
            
            // Details already closed are skipped, so only open ones can be fulfilled by this
            // movement.
            texto.Append("AND D.Chiusa = 0");
            
            // AddRange appends, so the final list holds header rows followed by line rows.
            movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliEvasione.AddRange(dataDB.ExecuteRead<List<RigaDettaglioEvasioneAvanzamento>>(texto.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento)));
        }

        /// <summary>
        /// Returns only the "not enough worked quantity" error; messages from the engine check are
        /// added to messageListLink instead, and the engine and entity are handed back through
        /// their ref parameters. When the error is returned, those ref arguments are left as the
        /// caller passed them.
        /// </summary>
        protected MessageList PreparaVersamentoProdottoFinitoAutomatico(ref MovimentiMagazzinoEngine movimentoMagazzinoEngine, ref MovimentiMagazzinoEntity movimentoMagazzinoEntity, ref MessageList messageListLink, ComandoProduzioneEntity comandoProduzioneEntity, AvanzamentoFasiEntity avanzamentoFasiEntity)
        {
            var dataDB = DataDBFactory.DBCreate();
            
            var messageList = new MessageList();

            // Zero or a negative value means the worked phases do not cover even one more finished
            // unit, so nothing is built.
            if (GetMaxQtaPFProducibilePerFasiLavorate(comandoProduzioneEntity) > 0)
            {
                // Both detail temp tables come from the same creation method with the same
                // command, so they start with the same structure.
                this.RigheDettagliateTestaTempTable = this.CreaTabellaRigheDettagliateTempTable(comandoProduzioneEntity);
                
                this.RigheDettagliateRigheTempTable = this.CreaTabellaRigheDettagliateTempTable(comandoProduzioneEntity);
                
                // The parameters limit the temp table load to this single production order, as
                // built in SetParametriRefresh.
                var dataParameters = this.SetParametriRefresh(comandoProduzioneEntity);
                
                var propertyRelation = new PropertyRelation("IdDoc", "IdDoc", DataType.Int);
                
                // Loads headers and lines into one master/slave pair linked on IdDoc; later steps
                // read them through OrdiniProduzione, so this must come before them.
                this.OrdiniProduzione = this.CreateTempTable1NSP<TestaDocumentoSelezioniVersamentoProdottiFiniti, RigaDocumentoSelezioniVersamentoProdottiFiniti>("OrdiniProduzione", "PRDVersamentoProdottiFiniti", dataParameters, propertyRelation, null, "IdDoc, IdRiga");

                // Every loaded header and line is marked selected, because the queries that follow
                // only use rows with IsSelected <> 0.
                dataDB.ExecuteCommand("UPDATE " + this.OrdiniProduzione.Master.TableName + " SET IsSelected = 1 ");
                
                dataDB.ExecuteCommand("UPDATE " + this.OrdiniProduzione.Slave.TableName + " SET IsSelected = 1 ");

                this.CreaTabellaDettagliMovimentazioneTeste();
                
                this.CreaTabellaDettagliMovimentazioneRighe();

                // Every compile step uses TipoAvanzamento.NuovoScarico, and the header is read
                // from the master temp table with the command date.
                var movimentoMagazzinoAvaznamentoOrdineProduzioneEntity = this.CompilaTesta_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento.NuovoScarico, this.OrdiniProduzione.Master.TableName, comandoProduzioneEntity.DataComando);
                
                // The order matters: lines, movement details and fulfilment details are added to
                // the header entity built just above.
                this.CompilaRighe_MovimentoMagazzinoVersamentoDaAvanzamentoFase(TipoAvanzamento.NuovoScarico, comandoProduzioneEntity, movimentoMagazzinoAvaznamentoOrdineProduzioneEntity);
                
                this.CompilaDettaglioMovimentazione_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento.NuovoScarico, comandoProduzioneEntity, movimentoMagazzinoAvaznamentoOrdineProduzioneEntity);
                
                this.CompilaDettaglioEvasione_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento.NuovoScarico, comandoProduzioneEntity, movimentoMagazzinoAvaznamentoOrdineProduzioneEntity);
                
                // Passes the temp table name rather than its rows, so whatever reads the entity
                // later can read the header movement details from that table.
                movimentoMagazzinoAvaznamentoOrdineProduzioneEntity.DettagliMovimentazioneTestaTableName = this.DettagliMovimentazioneTeste.TableName;
                
                movimentoMagazzinoEngine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
                
                movimentoMagazzinoEngine.LinkedEngineName = "Versamento Prodotto Finito da Comandi di Produzione";
                
                // Reads a fresh movement entity from the engine, which
                // FillMovimentoMagazzinoEntity then fills from the compiled data.
                movimentoMagazzinoEntity = movimentoMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();
                
                CreateDataLayer<MovimentoMagazzinoPrepare>("MovimentoMagazzinoPrepare").FillMovimentoMagazzinoEntity(movimentoMagazzinoAvaznamentoOrdineProduzioneEntity, movimentoMagazzinoEntity);
                
                // Warnings are switched off on the entity before the check, so only what the check
                // still reports is added to messageListLink.
                movimentoMagazzinoEntity.WarningOff = true;
                
                // Runs the engine check and adds its messages to the caller's list; it does not
                // save the movement here.
                messageListLink.AddRange(movimentoMagazzinoEngine.ExecuteCheckEntity());
            }
            else
            {
                messageList.Add(new MessageItem("Versamento non possibile, la quantintà lavorata delle fasi non sufficiente.", -1, MessageType.Error));
            }
            
            return messageList;
        }

        /// <summary>
        /// Returns how many more finished units the phases allow, rounded down to a whole lot when
        /// the article uses lot sizes.
        /// </summary>
        protected decimal GetMaxQtaPFProducibilePerFasiLavorate(ComandoProduzioneEntity comandoProduzioneEntity)
        {
            var dataDB = DataDBFactory.DBCreate();

            // Starts at zero, but both queries below overwrite it.
            var result = 0M;

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdDoc", DataType.Int, comandoProduzioneEntity.IdDocOrdineProduzione));
            // IdRiga is the phase the command is working on; only that phase gets the command's
            // QtaLavorata added in the query.
            dataParameters.Add(new DataParameter("IdRiga", DataType.Int, comandoProduzioneEntity.IdRigaFase));
            // The last phase type is passed so it can be excluded, which leaves only the earlier
            // phases to limit the result.
            dataParameters.Add(new DataParameter("TipoRiga", DataType.Decimal, TipoFaseProduzione.Ultima));
            dataParameters.Add(new DataParameter("QtaLavorata", DataType.Decimal, comandoProduzioneEntity.QtaLavorata));

            var texto = new StringBuilder();
            
            // For each phase, the worked quantity is divided by the phase quantity needed per
            // finished unit, and the units already produced are taken off; the lowest phase wins.
            // Example: QtaDaProdurre 100 and a phase with QtaDaLavorare 200 need 2 per unit; with
            // 50 worked plus 11 from this command, 61/2 = 30.5, minus QtaProdotta 10 gives
            // FLOOR(20.5) = 20. Another phase at 1 per unit with 40 worked gives 30, so MIN
            // returns 20.
            texto.Append("SELECT MaxQtaPFProducibilePerFasiLavorate = MIN(FLOOR(((F.QtaLavorata + (CASE WHEN F.IdRiga = @IdRiga THEN CAST(1 AS decimal(19,8)) ELSE CAST(0 AS decimal(19,8)) END * @QtaLavorata)) / (F.QtaDaLavorare / T.QtaDaProdurre)) - T.QtaProdotta)) ");
            
            texto.Append("FROM PRDDocFasi F ");
            
            texto.Append("INNER JOIN PRDDocTeste T ON F.IdDoc = T.IdDoc ");
            
            texto.Append("WHERE F.IdDoc = @IdDoc AND F.TipoRiga <> @TipoRiga ");
            
            result = dataDB.ExecuteScalar<decimal>(texto.ToString(), dataParameters);
            
            // The first result becomes a parameter of the second query, which only adjusts it and
            // does not recompute it.
            dataParameters.Add(new DataParameter("MaxQtaPFProducibilePerFasiLavorate", DataType.Decimal, result));

            // Example of the second step: with TipoFabbPrd 2 and QtaLottoStdPrd 6, a limit of 20
            // becomes FLOOR(20/6) * 6 = 18; for any other TipoFabbPrd, or a lot size of zero, 20
            // stays 20.
            texto = new StringBuilder();
            
            // Fabb DP? Minore o uguale a DL, ossia SI, il raggruppamento è sempre su minimo multiplo
            texto.Append("SELECT MaxQtaPFProducibilePerFasiLavorate = CASE WHEN AP.TipoFabbPrd = 2 AND AP.QtaLottoStdPrd > 0 THEN FLOOR(@MaxQtaPFProducibilePerFasiLavorate / AP.QtaLottoStdPrd) * AP.QtaLottoStdPrd ELSE @MaxQtaPFProducibilePerFasiLavorate END ");
            
            texto.Append("FROM PRDDocTeste T ");
            
            // The inner join means the rounding query gives a row only when the order's article
            // has a row in MAGArticoliProduzione.
            texto.Append("INNER JOIN MAGArticoliProduzione AP ON T.CodArt = AP.CodArt ");
            
            texto.Append("WHERE T.IdDoc = @IdDoc ");
            
            result = dataDB.ExecuteScalar<decimal>(texto.ToString(), dataParameters);

            return result;
        }

        /// <summary>
        /// Empty in this class, so calling it here changes nothing; a derived class can override it
        /// to set extra fields on the movement entity.
        /// </summary>
        protected virtual void CompilaCampiPersonalizzati(MovimentiMagazzinoEntity movimentoMagazzinoEntity, int idDocOP)
        {
            
        }
        
        private bool IsPari(int number)
        {
	        // Example: 4 % 2 is 0, so true; -4 % 2 is also 0.
	        return number % 2 == 0;
        }
        
        private bool IsDispari(int number)
        {
	        // Compares with != 0 and not == 1, because in C# -3 % 2 is -1; that way negative odd
	        // numbers also give true.
	        return number % 2 != 0;
        }

        /// <summary>
        /// Builds the filter set used to load the finished-product temp tables, narrowed to one
        /// production order: number and date bounds are both set to that order's values.
        /// </summary>
        private DataParameters SetParametriRefresh(ComandoProduzioneEntity comandoProduzioneEntity)
        {
            var dataParameters = new DataParameters();

            var utilityGestionaleDataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // Takes the detailed row with Sequenza 0 as the article filter; when there is none,
            // empty strings go to CodBetween.
            var rigaDettagliata = comandoProduzioneEntity.RigheDettagliate.FirstOrDefault(a => a.Sequenza == 0);
            
            // Only the production order source is switched on; the _IC and _MPS groups below have
            // their own flags set to false and neutral values.
            dataParameters.Add(new DataParameter("@OrdiniProduzione", DataType.Boolean, true));
            
            // From and to get the same number, so the range matches only this order.
            dataParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, comandoProduzioneEntity.NumeroOrdineProduzione));
            
            dataParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, comandoProduzioneEntity.NumeroOrdineProduzione));

            dataParameters.Add(new DataParameter("@DataRegistrazioneDa", DataType.Date, comandoProduzioneEntity.DataOrdineProduzione));
            
            dataParameters.Add(new DataParameter("@DataRegistrazioneA", DataType.Date, comandoProduzioneEntity.DataOrdineProduzione));
            
            // The calculation date is the command date, not the order date.
            dataParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, comandoProduzioneEntity.DataComando));
            
            dataParameters.Add(new DataParameter("@StatoDocumento", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@DepositoWIP", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ClasseOrdine_OP", DataType.String, string.Empty));

            // CodBetween gets the same code as lower and upper bound, with a length of 50 on
            // MAGAnagraficaArticoli.CodArt.
            var listaArticoli = rigaDettagliata != null ? utilityGestionaleDataLayer.CodBetween(rigaDettagliata.Articolo, rigaDettagliata.Articolo, 50, false, "MAGAnagraficaArticoli", "CodArt") : utilityGestionaleDataLayer.CodBetween(string.Empty, string.Empty, 50, false, "MAGAnagraficaArticoli", "CodArt");

            // When the list is empty, @ArticoloDa and @ArticoloA are not added at all; otherwise
            // its first two items become the bounds.
            if (listaArticoli.Count > 0)
            {
                dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, listaArticoli[0]));
                
                dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, listaArticoli[1]));
            }
            
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ConsideraRevisioni_OP", DataType.Boolean, false));
            
            dataParameters.Add(new DataParameter("@IdRevisioneProdottoFinito_OP", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@ImpegniCliente", DataType.Boolean, false));
            
            dataParameters.Add(new DataParameter("@IdAnagrafica_IC", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@NumeroDocumentoDa_IC", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@NumeroDocumentoA_IC", DataType.String, string.Empty));
            
            // Unused date bounds take DBHelper.NullDateValue rather than a real date.
            dataParameters.Add(new DataParameter("@DataRegistrazioneDa_IC", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataRegistrazioneA_IC", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataDocumentoDa_IC", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataDocumentoA_IC", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataPresuntaConsegnaDa_IC", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataPresuntaConsegnaA_IC", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@StatoDocumento_IC", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@Deposito_IC", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Priorita_IC", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@ClasseOrdine_IC", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@CategoriaCliente_IC", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ArticoloDa_IC", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ArticoloA_IC", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Descrizione_IC", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ConsideraRevisioni_IC", DataType.Boolean, false));
            
            dataParameters.Add(new DataParameter("@IdRevisioneProdottoFinito_IC", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@PianiMPS", DataType.Boolean, false));
            
            dataParameters.Add(new DataParameter("@NumeroDocumentoDa_MPS", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@NumeroDocumentoA_MPS", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@DataRegistrazioneDa_MPS", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataRegistrazioneA_MPS", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataPresuntaConsegnaDa_MPS", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@DataPresuntaConsegnaA_MPS", DataType.Date, DBHelper.NullDateValue));
            
            dataParameters.Add(new DataParameter("@Priorita_MPS", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@Classe_MPS", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ArticoloDa_MPS", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ArticoloA_MPS", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Descrizione_MPS", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@ConsideraRevisioni_MPS", DataType.Boolean, false));
            
            dataParameters.Add(new DataParameter("@IdRevisioneProdottoFinito_MPS", DataType.Int, 0));
            
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Classe", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Natura", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Marca", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Modello", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@Commessa", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@SottoCommessa", DataType.String, string.Empty));
            
            dataParameters.Add(new DataParameter("@CodCausaleAnaCom", DataType.String, string.Empty));

            // Asks for the available quantity to be worked out while the temp tables are loaded.
            dataParameters.Add(new DataParameter("@CalcolaDisponibile", DataType.Boolean, true));

            return dataParameters;
        }
    }
}
