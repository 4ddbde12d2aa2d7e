/*
 * Returns the detail rows of one production document line, or of one warehouse movement line, that
 * still have quantity left to process, with article, lot, serial, coordinate, variant and
 * reason-code descriptions. CreateEDI makes the result through CreateEntityInstance, which
 * subclasses can override. It then calls FillRigaAvanzamentoOrdineProduzioneResult, which loads
 * the rows through LeggiDettagliDocumento. If the caller passed already edited details, their
 * quantities overwrite the loaded ones. All of these steps share the mEntityInstance field, so it
 * must be assigned before the fill method runs.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Pellarex.Produzione
{
    public class DettagliRigaAvanzamentoOrdineProduzioneDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Result being built for the current CreateEDI call; it is assigned at the start of
        /// CreateEDI and filled in place by FillRigaAvanzamentoOrdineProduzioneResult.
        /// </summary>
        protected DettagliRigaAvanzamentoOrdineProduzioneResult mEntityInstance;

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(DettagliRigaAvanzamentoOrdineProduzioneResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DettagliRigaAvanzamentoOrdineProduzioneParamEntity parametri = this.EDIParam as DettagliRigaAvanzamentoOrdineProduzioneParamEntity;
            // The instance must exist before the fill call, because the fill method writes into
            // mEntityInstance instead of returning a value.
            this.mEntityInstance = CreateEntityInstance();
            FillRigaAvanzamentoOrdineProduzioneResult(parametri);
            return mEntityInstance;
        }

        /// <summary>
        /// Factory hook: a subclass can return a derived result type and still reuse the whole fill
        /// logic.
        /// </summary>
        protected virtual DettagliRigaAvanzamentoOrdineProduzioneResult CreateEntityInstance()
        {
            return new DettagliRigaAvanzamentoOrdineProduzioneResult();
        }

        /// <summary>
        /// Loads the remaining quantities from the database and then, when the caller sends edited
        /// details, replaces them row by row with the caller's values.
        /// </summary>
        protected virtual void FillRigaAvanzamentoOrdineProduzioneResult(DettagliRigaAvanzamentoOrdineProduzioneParamEntity parametri)
        {
            //Leggo i Dettagli di Movimentazione non ancora prodotti (vale lo stesso discorso per quelli di carico)
            this.mEntityInstance.DettagliMovimentazione = LeggiDettagliDocumento(parametri.IdDocumento, parametri.IdRiga, parametri.TipoAvanzamento, parametri.MovimentoMagazzino);

            // With no edited details, each row keeps the remaining quantity computed by the query.
            if (parametri.DettagliModificati != null)
            {
                foreach (RigaDettaglioMovimentazioneBase rigaDettaglioOrdine in this.mEntityInstance.DettagliMovimentazione)
                {
                    // A loaded row matches an edited one only on all four keys: document, line,
                    // detail number and movement detail number. If several edited rows match, the
                    // first one wins.
                    List<RigaDettaglioMovimentazioneBase> dettagliTrovati = parametri.DettagliModificati.DettagliMovimentazione.Where(a => a.IdDocumento == rigaDettaglioOrdine.IdDocumento && a.IdRiga == rigaDettaglioOrdine.IdRiga && a.NrDettaglio == rigaDettaglioOrdine.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglioOrdine.NrDettaglioMovimentazione).ToList();
                    // A loaded row the caller did not send back is treated as not being processed,
                    // so both its quantity and its base quantity become 0 rather than keeping the
                    // database remainder.
                    if (dettagliTrovati.Count == 0)
                    {
                        rigaDettaglioOrdine.QtaDettaglio = 0;
                        rigaDettaglioOrdine.QtaDettaglioBase = 0;
                    }
                    else
                    {
                        rigaDettaglioOrdine.QtaDettaglio = dettagliTrovati[0].QtaDettaglio;
                        rigaDettaglioOrdine.QtaDettaglioBase = dettagliTrovati[0].QtaDettaglioBase;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one grouped SQL query whose table names and quantity formula depend on two
        /// things: whether the line belongs to a warehouse movement (MAG tables) or a production
        /// document (PRD tables), and on the advancement type. It returns only the rows whose
        /// remaining quantity is above zero.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idDocumento, int idRiga, TipoAvanzamento tipoAvanzamento, bool movimentoMagazzino)
        {
            DataDB database = DataDBFactory.DBCreate();

            StringBuilder stringSQL = new StringBuilder();
            DataParameters parameters = new DataParameters();

            string nomeTabellaRiga_Riguardo = movimentoMagazzino ? @"MAGMovRighe" : @"PRDDocRighe";
            string nomeTabellaRigaDettagli_Riguardo = movimentoMagazzino ? @"MAGMovDettaglioRighe" : @"PRDDocDettaglioRighe";
            string nomeTabellaDettaglioMovimentazione_Riguardo = movimentoMagazzino ? @"MAGMovDettaglioMovimentazione" : @"PRDDocDettaglioMovimentazione";
            string nomeTabellaDettaglioEvasione_Riguardo = movimentoMagazzino ? @"MAGMovDettaglioEvasione" : @"PRDDocDettaglioEvasione";
            // Warehouse detail and line tables key the header as IdMovMag, while production tables
            // use IdDoc. This column is used in the DR and R joins.
            string nomeTabellaRigaDettagli_Colonna = movimentoMagazzino ? @"IdMovMag" : @"IdDoc";

            stringSQL.Append(@"SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");

            // In warehouse mode the movement detail number comes from the evasion link column but
            // is aliased to NrDettaglioMov, so the mapped result sees the same column name in both
            // modes.
            if (movimentoMagazzino)
                stringSQL.Append(@"DE.NrDettaglioMovLink AS NrDettaglioMov, ");
            else
                stringSQL.Append(@"DM.NrDettaglioMov, ");

            // For Evasione, and for Prelievo on a warehouse movement, the remainder is the detail
            // quantity minus the summed Qta. Otherwise both picked and produced quantities are
            // subtracted. Example: QtaDettaglio 10 with evasion rows 2+3 picked and 1 produced
            // leaves 10-5-1 = 4.
            if (tipoAvanzamento == TipoAvanzamento.Evasione || (tipoAvanzamento == TipoAvanzamento.Prelievo && movimentoMagazzino))
                stringSQL.Append(@"QtaDettaglio = DM.QtaDettaglio - SUM(DE.Qta), QtaDettaglioBase = DM.QtaDettaglioBase - SUM(DE.QtaBase), ");
            else
                stringSQL.Append(@"QtaDettaglio = DM.QtaDettaglio - SUM(DE.QtaPrelevata) - SUM(DE.QtaProduzione), QtaDettaglioBase = DM.QtaDettaglioBase - SUM(DE.QtaPrelevataBase) - SUM(DE.QtaProduzioneBase), ");

            stringSQL.Append(@"DM.FattoreConversione, ");
            stringSQL.Append(@"DM.IdMatricola, DM.IdLotto, ");
            stringSQL.Append(@"DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            stringSQL.Append(@"DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            stringSQL.Append(@"DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
            stringSQL.Append(@"R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            stringSQL.Append(@"CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            stringSQL.Append(@"V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, C.FlagQtaDisponibile ");
            stringSQL.Append(@"FROM " + nomeTabellaDettaglioMovimentazione_Riguardo + @" DM ");
            stringSQL.Append(@"INNER JOIN " + nomeTabellaRigaDettagli_Riguardo + @" DR ON DM.IdDoc = DR." + nomeTabellaRigaDettagli_Colonna + @" AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            // This is an INNER JOIN, so a detail with no evasion row at all is not returned,
            // because the SUMs need at least one DE row.
            stringSQL.Append(@"INNER JOIN " + nomeTabellaDettaglioEvasione_Riguardo + @" DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            stringSQL.Append(@"INNER JOIN " + nomeTabellaRiga_Riguardo + @" R ON DR." + nomeTabellaRigaDettagli_Colonna + @" = R." + nomeTabellaRigaDettagli_Colonna + @" AND DR.IdRiga = R.IdRiga ");

            //Join per leggere i lotti, le matricole e le coordinate
            stringSQL.Append(@"LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");

            //Join per leggere le varianti 
            stringSQL.Append(@"LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            stringSQL.Append(@"LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");

            stringSQL.Append(@"LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            stringSQL.Append(@"WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");
            // Every non-aggregated column of the SELECT must also appear here, so any column added
            // above needs the same expression in this list.
            stringSQL.Append(@"GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");
            // Must mirror the SELECT choice above: DE.NrDettaglioMovLink in warehouse mode,
            // DM.NrDettaglioMov otherwise.
            if (movimentoMagazzino)
                stringSQL.Append(@"DE.NrDettaglioMovLink, ");
            else
                stringSQL.Append(@"DM.NrDettaglioMov, ");

            stringSQL.Append(@"DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
            stringSQL.Append(@"DM.IdMatricola, DM.IdLotto, ");
            stringSQL.Append(@"DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            stringSQL.Append(@"DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            stringSQL.Append(@"DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
            stringSQL.Append(@"R.CodArt, AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna,  ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), ");
            stringSQL.Append(@"CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, ");
            stringSQL.Append(@"V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, ");
            stringSQL.Append(@"C.FlagQtaDisponibile ");

            // Repeats the SELECT formula and keeps a row only if both quantity and base quantity
            // remain positive. Example: 10 - (3+7) = 0, so the row is dropped. A row with 4 units
            // left but 0 base units is dropped too.
            if (tipoAvanzamento == TipoAvanzamento.Evasione || (tipoAvanzamento == TipoAvanzamento.Prelievo && movimentoMagazzino))
                stringSQL.Append(@"HAVING (DM.QtaDettaglio - SUM(DE.Qta)) > 0 AND (DM.QtaDettaglioBase - SUM(DE.QtaBase)) > 0 ");
            else
                stringSQL.Append(@"HAVING (DM.QtaDettaglio - SUM(DE.QtaPrelevata) - SUM(DE.QtaProduzione)) > 0 AND (DM.QtaDettaglioBase - SUM(DE.QtaPrelevataBase) - SUM(DE.QtaProduzioneBase)) > 0 ");

            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            List<RigaDettaglioMovimentazioneBase> dettagliRigaDocumento = database.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(stringSQL.ToString(), parameters);

            // Every returned row that is not a fictitious detail is flagged as prefilled;
            // fictitious ones keep their flag unchanged.
            dettagliRigaDocumento.Where(a => !a.IsDettaglioFittizio).ToList().ForEach(a => { a.Precompilato = true; });

            return dettagliRigaDocumento;
        }
    }
}
