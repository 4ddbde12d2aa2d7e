using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    /// <summary>
    /// La classe <see cref="RigaDocumentoAnalisiFabbisogniDataInfoProvider"/> rappresenta il provider che consente di recuperare
    /// i dati di una riga di un documento di magazzino per effettuare la precompilazione di una riga di magazzino di un
    /// documento di Analisi Fabbisogni.
    /// </summary>
    public class RigaDocumentoAnalisiFabbisogniDataInfoProvider : EntityDataInfoProviderBase
    {
        #region protected fields

        /// <summary>
        /// Restituisce o imposta l'istanza di EntityDataInfo
        /// </summary>
        protected RigaDocumentoAnalisiFabbisogniResult mEntityInstance;

        #endregion


        #region protected methods

        /// <summary>
        /// Restituisce il tipo del modello della EDI (es. se è BOLLA restituisce BolleTypes).
        /// </summary>
        /// <param name="EDIName">nome della EDI</param>
        /// <returns>il Type restituito</returns>
        protected override Type GetEDIType(string EDIName)
        {
            // The EDI name is ignored, so every name maps to RigaDocumentoAnalisiFabbisogniResult.
            return typeof(RigaDocumentoAnalisiFabbisogniResult);
        }

        /// <summary>
        /// Restituisce il tipo del parametro generico della EDI.
        /// </summary>
        /// <param name="ediName">nome della EDI</param>
        /// <returns>il Type restituito</returns>
        protected override Type GetGenericParameterType(string ediName)
        {
            // The name is ignored here too: whatever the EDI name, the parameters are expected to
            // be a RigaDocumentoAnalisiFabbisogniParamEntity, and CreateEDI casts EDIParam to that
            // type.
            return typeof(RigaDocumentoAnalisiFabbisogniParamEntity);
        }

        /// <see cref="DataSourceInfoProviderBase.CreateEDI(string)"/>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The as cast yields null when EDIParam has any other type. FillRigaDocumentoMorphing
            // would then throw on the first property access, because it reads parametri without
            // checking it.
            var parametri = EDIParam as RigaDocumentoAnalisiFabbisogniParamEntity;

            // The field must be assigned before the fill step, because FillRigaDocumentoMorphing
            // writes its results into mEntityInstance rather than returning them.
            mEntityInstance = CreateEntityInstance();

            // Runs both database reads and stores the document line and its movement details on
            // the new instance.
            FillRigaDocumentoMorphing(parametri);

            // The returned object is the same instance held in mEntityInstance, so later changes
            // through either reference affect the same data.
            return mEntityInstance;
        }

        /// <summary>
        /// Restituisce la nuova istanza dell'EDI <see cref="RigaDocumentoAnalisiFabbisogniResult"/>
        /// </summary>
        /// <returns>La nuova istanza della EDI</returns>
        protected virtual RigaDocumentoAnalisiFabbisogniResult CreateEntityInstance()
        {
            // Returns an empty result; a subclass can override this to supply a derived result
            // type, which FillRigaDocumentoMorphing then fills in the same way.
            var result = new RigaDocumentoAnalisiFabbisogniResult();

            return result;
        }

        /// <summary>
        /// Effettua la costruzione della EDI leggendo la riga del documento e i relativi dettagli di movimentazione.
        /// </summary>
        protected virtual void FillRigaDocumentoMorphing(RigaDocumentoAnalisiFabbisogniParamEntity parametri)
        {
            // Both reads receive the same document id, line id and document type. Each read opens
            // its own DataDB, and neither depends on the other's result.
            mEntityInstance.RigaDocumento = LeggiRigaDocumento(parametri.IdDocumento, parametri.IdRiga, parametri.TipoDocumento);
            // The movement details are loaded in a separate query, not derived from RigaDocumento,
            // so they are filtered independently by open status and remaining quantity.
            mEntityInstance.DettagliMovimentazione = LeggiDettagliDocumento(parametri.IdDocumento, parametri.IdRiga, parametri.TipoDocumento);
        }

        /// <summary>
        /// Reads one document line, joined with its first and second detail rows, the warehouse
        /// reasons (causali), the depots, the article master data and the lot, serial-number,
        /// Intrastat and bill-of-materials settings, and maps the row to RigaDocumentoBase.
        /// OrdineLavorazione documents of the Produzione family have no line table in this query; a
        /// single line is built from their header.
        /// </summary>
        private RigaDocumentoBase LeggiRigaDocumento(int idDocumento, int idRiga, TipologiaDocumento tipoDocumento)
        {
            StringBuilder sb = new StringBuilder();
            // A new DataDB is created for each call; it is not shared with LeggiDettagliDocumento.
            DataDB db = DataDBFactory.DBCreate();
            // The family decides which table set the query uses. Families not handled in the
            // switch leave all three table names as empty strings.
            TipoFamigliaDocumento tipoFamiglia = UtilityGestionale.TipoFamiglia(tipoDocumento);

            string tabellaTeste = "";
            string tabellaRighe = "";
            string tabellaDettaglio = "";
            // Most documents are keyed by IdDoc; only the MPSPdF branch switches the key column to
            // IdMPS.
            string colonnaPK = "IdDoc";

            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    tabellaTeste = "ATTDocTeste";
                    tabellaRighe = "ATTDocRighe";
                    tabellaDettaglio = "ATTDocDettaglioRighe";
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    tabellaTeste = "PASDocTeste";
                    tabellaRighe = "PASDocRighe";
                    tabellaDettaglio = "PASDocDettaglioRighe";
                    break;
                case TipoFamigliaDocumento.Produzione:
                    // Within Produzione, MPSPdF has its own tables. Every other production type
                    // uses PRDDoc tables, and its detail table hangs off the header
                    // (PRDDocTesteDettaglio).
                    if (tipoDocumento == TipologiaDocumento.MPSPdF)
                    {
                        tabellaTeste = "PRDMPSTeste";
                        tabellaRighe = "PRDMPSRighe";
                        tabellaDettaglio = "PRDMPSDettaglioRighe";
                        colonnaPK = "IdMPS";
                    }
                    else
                    {
                        tabellaTeste = "PRDDocTeste";
                        tabellaRighe = "PRDDocRighe";
                        tabellaDettaglio = "PRDDocTesteDettaglio";
                    }
                    break;
                default:
                    break;
            }

            // OrdineLavorazione in Produzione takes the header-only query. Every other case reads
            // a real line from the line table.
            if (tipoFamiglia == TipoFamigliaDocumento.Produzione && tipoDocumento == TipologiaDocumento.OrdineLavorazione)
            {
                #region SELECT ODL
                sb.Append("SELECT DISTINCT ");
                // The header is presented as a line with fixed values: IdRiga, TipoRiga and
                // Sequenza are 1, and Qta and QtaBase both take QtaDaProdurre with a conversion
                // factor of 1. For example, QtaDaProdurre 50 gives Qta 50 and QtaBase 50.
                sb.Append("T.IdDoc, CAST(1 AS INT) AS IdRiga, CAST(1 AS SMALLINT) AS TipoRiga, CAST(1 AS INT) AS Sequenza, T.CodArt, MAGAnagraficaArticoli.Descrizione, ");
                sb.Append("Dettaglio1.CodCausale, MAGAnagraficaArticoli.CodUnMisBase AS CodUnMis, T.QtaDaProdurre AS Qta, T.QtaDaProdurre AS QtaBase, CAST(1 AS decimal(19,8)) AS FattoreConversione, ");
                // Cost, total and note columns are constants, so this line always carries zero
                // cost and an empty note.
                sb.Append("CAST(0 AS decimal(19,8)) AS CostoUnitario, CAST(0 AS decimal(19,8)) AS Totale, '' AS Nota, ");
                sb.Append("CAST(0 AS INT) AS LinkCodArtPadre, CAST(1 AS decimal(19,8)) AS PercSfrido, CAST(0 AS INT) AS IdDocFiglio, CAST(0 AS BIT) AS DocFiglioChiuso, T.DataPresConsegna, ");
                sb.Append("CAST(0 AS SMALLINT) AS TipoValCostoMP, CAST(0 AS decimal(19,8)) AS CostoUnitConsuntivo, ");
                // Provenienza is fixed at 1, and the header's IdRevisioneDistinta is exposed under
                // the line column name IdRevisioneSL.
                sb.Append("CAST(1 AS SMALLINT) AS Provenienza, T.IdRevisioneDistinta AS IdRevisioneSL, CAST(0 AS BIT) AS RigaAutomaticaPicking, ");
                sb.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, ");
                // The second detail slot is filled with zero constants, because this query joins
                // only detail 1.
                sb.Append("CAST(0 AS BIT) AS Causale2_MovDaDepADep, CAST(0 AS BIT) AS Causale2_MovimentoAValore, CAST(0 AS SMALLINT) AS Causale2_FlagQtaDisponibile, ");
                // NoMagazzino 0 yields 1 and NoMagazzino 1 yields 0. Any other value, including
                // NULL when no article row joins, also yields 0, so an unknown article is never
                // treated as a warehouse line.
                sb.Append("IsRigaDiMagazzino = CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END, ");
                sb.Append("Deposito1.GestisceUbicazioni AS Deposito1_GestisceUbicazioni, ");
                sb.Append("Deposito1.NumeroCoordinate AS Deposito1_NumeroCoordinate, ");
                sb.Append("CAST(0 AS BIT) AS Deposito2_GestisceUbicazioni, ");
                sb.Append("CAST(0 AS SMALLINT) AS Deposito2_NumeroCoordinate, ");
                // The ISNULL wrappers turn missing article flags into 0, so the mapped flags read
                // false rather than NULL when the article join finds nothing.
                sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
                sb.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
                sb.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
                sb.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
                sb.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
                sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
                sb.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
                sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
                // The bill-of-materials flags come from PRDDistintaTesta joined on CodDistinta
                // equal to the article code; TipoDistinta falls back to 0 when no header joins.
                sb.Append("IsDistintaBase = CONVERT(BIT,CASE ISNULL(PRDDistintaTesta.CodDistinta,'''') WHEN '''' THEN 0 ELSE 1 END), ");
                sb.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0) ");
                sb.Append("FROM {T} T ");
                sb.Append("LEFT JOIN {D} As Dettaglio1 ON T.{PK} = Dettaglio1.{PK} AND Dettaglio1.IdRiga = 1 AND Dettaglio1.NrDettaglio = 1 ");
                sb.Append("LEFT JOIN MAGCausaliMagazzino As Causale1 ON Dettaglio1.CodCausale = Causale1.CodCausale ");
                sb.Append("LEFT JOIN MAGDepositi As Deposito1 ON Dettaglio1.CodDep = Deposito1.CodDep ");
                sb.Append("LEFT JOIN MAGAnagraficaArticoli ON T.CodArt = MAGAnagraficaArticoli.CodArt ");
                sb.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
                sb.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
                sb.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
                sb.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
                sb.Append("WHERE T.{PK} = @IdDocumento ");

                // The placeholders are filled only with names from the switch above. {T}, {D} and
                // {PK} don't overlap, so the replacement order doesn't matter.
                sb.Replace("{T}", tabellaTeste);
                sb.Replace("{D}", tabellaDettaglio);
                sb.Replace("{PK}", colonnaPK); 
                #endregion
            }
            else
            {
                #region SELECT RIGHE
                // MPS lines use an explicit column list and alias IdMPS as IdDoc, so the row maps
                // to the same IdDoc property as the other document types.
                if (tipoDocumento == TipologiaDocumento.MPSPdF)
                {
                    sb.Append("SELECT DISTINCT R.IdMPS As IdDoc, R.IdRiga, R.NrRiga, R.CodArt, R.CodUnMis, R.Qta, R.QtaBase, R.FattoreConversione, R.Priorita, R.DataPresConsegna, ");
                    sb.Append("R.InProduzione, R.Note, R.TestaLinkDoc, R.RigaLinkDoc, R.CodCommessa, R.CodSottocommessa, R.Provenienza, R.IdRevisioneSL, ");
                }
                else
                {
                    // For every other family, all line-table columns are selected as they are, and
                    // the joined columns below are added after them.
                    sb.Append("SELECT DISTINCT R.*, ");
                }

                // These reason columns are appended for every document. The OrdineLavorazione
                // branch below then adds further columns with some of the same aliases.
                sb.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
                // For OrdineLavorazione, PrelievoWIP chooses which detail feeds slot 1: 0 takes
                // detail 1 and any other value takes detail 2. Slot 2 is blanked with constants.
                if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    sb.Append(@"CAST(0 AS SMALLINT) AS Causale1_MovDaDepADep,
				                 CASE WHEN T.PrelievoWIP = 0 THEN Causale1.MovimentoAValore ELSE Causale2.MovimentoAValore END AS Causale1_MovimentoAValore,
				                 CAST(1 AS SMALLINT) AS Causale1_FlagQtaDisponibile,
				                 CAST(0 AS SMALLINT) AS Causale2_FlagQtaDisponibile,
                                 CAST(0 AS SMALLINT) AS Causale2_MovDaDepADep,
				                 CASE WHEN T.PrelievoWIP = 0 THEN Dettaglio1.CodCausale ELSE Dettaglio2.CodCausale END AS CodCausale1,
				                 CASE WHEN T.PrelievoWIP = 0 THEN Dettaglio1.CodDep ELSE Dettaglio2.CodDep END AS CodDep1,
				                 CAST('' AS VARCHAR(10)) AS CodCausale2,
				                 CAST('' AS VARCHAR(10)) AS CodDep2, ");
                }
                else
                {
                    // For other documents, both detail slots are exposed side by side, with the
                    // reason and depot codes of detail 1 and detail 2.
                    sb.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
                }
                sb.Append("IsRigaDiMagazzino = CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END, ");
                // The same PrelievoWIP choice applies to the depot flags, so slot 1 describes the
                // depot of the detail that was selected.
                if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    sb.Append(@"CASE WHEN T.PrelievoWIP = 0 THEN Deposito1.GestisceUbicazioni ELSE Deposito2.GestisceUbicazioni END AS Deposito1_GestisceUbicazioni,
                             CAST(0 AS BIT) AS Deposito2_GestisceUbicazioni,
                             CASE WHEN T.PrelievoWIP = 0 THEN Deposito1.NumeroCoordinate ELSE Deposito2.NumeroCoordinate END AS Deposito1_NumeroCoordinate,
                             CAST(0 AS INT) AS Deposito2_NumeroCoordinate, ");
                }
                else
                {
                    // Without that choice, the location flags and coordinate counts of both depots
                    // are returned, one set per detail slot.
                    sb.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
                    sb.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
                }
                sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
                sb.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
                sb.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
                sb.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
                sb.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
                sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
                sb.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
                sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
                sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
                sb.Append("IsDistintaBase = CONVERT(BIT,CASE ISNULL(PRDDistintaTesta.CodDistinta,'''') WHEN '''' THEN 0 ELSE 1 END), ");
                sb.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0) ");
                sb.Append("FROM {T} T ");
                // The inner join to the header means a line with no matching header row returns
                // nothing.
                sb.Append("INNER JOIN {R} R ON T.{PK} = R.{PK} ");
                // Detail rows are matched by document key and line id. NrDettaglio 1 and 2 are
                // joined separately, so a missing detail leaves its columns NULL instead of
                // dropping the line.
                sb.Append("LEFT JOIN {D} As Dettaglio1 ON R.{PK} = Dettaglio1.{PK} AND R.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1 ");
                sb.Append("LEFT JOIN MAGCausaliMagazzino As Causale1 ON Dettaglio1.CodCausale = Causale1.CodCausale ");
                sb.Append("LEFT JOIN MAGDepositi As Deposito1 ON Dettaglio1.CodDep = Deposito1.CodDep ");
                // Each detail slot has its own reason and depot join, because the two details can
                // point to different reasons and depots.
                sb.Append("LEFT JOIN {D} As Dettaglio2 ON R.{PK} = Dettaglio2.{PK} AND R.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2 ");
                sb.Append("LEFT JOIN MAGCausaliMagazzino As Causale2 ON Dettaglio2.CodCausale = Causale2.CodCausale ");
                sb.Append("LEFT JOIN MAGDepositi As Deposito2 ON Dettaglio2.CodDep = Deposito2.CodDep ");
                sb.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                sb.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
                sb.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
                sb.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
                sb.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
                // Filters a single line: both document key and line id must match.
                sb.Append("WHERE R.{PK} = @IdDocumento AND R.IdRiga = @IdRiga");

                // {R} is replaced first, with the line table chosen in the switch; the other
                // placeholders follow as in the header branch.
                sb.Replace("{R}", tabellaRighe);
                sb.Replace("{T}", tabellaTeste);
                sb.Replace("{D}", tabellaDettaglio);
                sb.Replace("{PK}", colonnaPK);
                #endregion
            }
            // Both parameters are always supplied, even when the SQL text refers only to
            // @IdDocumento.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            // Maps the query result to RigaDocumentoBase by column name, which is why several
            // columns are aliased to shared names such as IdDoc and the Causale1_ and Deposito1_
            // fields.
            return db.ExecuteRead<RigaDocumentoBase>(sb.ToString(), parameters);
        }

        /// <summary>
        /// Loads the movement details (lot, serial number, location coordinates, variants, job
        /// codes) that belong to the requested line and still have open quantity. Each is labelled
        /// with its lot, serial, coordinate and variant descriptions, and entries not flagged
        /// IsDettaglioFittizio are marked as precompiled.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idDocumento, int idRiga, TipologiaDocumento tipoDocumento)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters esecuzioneParameters = new DataParameters();
            List<RigaDettaglioMovimentazioneBase> result = new List<RigaDettaglioMovimentazioneBase>();

            // As in LeggiRigaDocumento, the family picks the tables. Here they also include the
            // movement and fulfilment (evasione) tables, and colonnaQta names the
            // fulfilled-quantity column in the fulfilment table.
            TipoFamigliaDocumento tipoFamiglia = UtilityGestionale.TipoFamiglia(tipoDocumento);

            string tabellaTeste = "";
            string tabellaRighe = "";
            string tabellaDettaglio = "";
            string tabellaDettaglioMovimentazione = "";
            string tabellaDettaglioEvasione = "";
            string colonnaPK = "IdDoc";
            string colonnaQta = "";

            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    tabellaTeste = "ATTDocTeste";
                    tabellaRighe = "ATTDocRighe";
                    tabellaDettaglio = "ATTDocDettaglioRighe";
                    tabellaDettaglioMovimentazione = "ATTDocDettaglioMovimentazione";
                    tabellaDettaglioEvasione = "ATTDocDettaglioEvasione";
                    // For Ciclo Attivo, the quantity already handled is read from DE.QtaProdotta
                    // and DE.QtaProdottaBase.
                    colonnaQta = "QtaProdotta";
                    break;
                case TipoFamigliaDocumento.Produzione:
                    if (tipoDocumento == TipologiaDocumento.MPSPdF)
                    {
                        tabellaTeste = "PRDMPSTeste";
                        tabellaRighe = "PRDMPSRighe";
                        tabellaDettaglio = "PRDMPSDettaglioRighe";
                        tabellaDettaglioMovimentazione = "PRDMPSDettaglioMovimentazione";
                        tabellaDettaglioEvasione = "PRDMPSDettaglioEvasione";

                        // MPS uses DE.Qta and DE.QtaBase as the handled quantity, and IdMPS as the
                        // key on header, line and detail tables.
                        colonnaQta  = "Qta";
                        colonnaPK = "IdMPS";
                    }
                    else
                    {
                        // Other production documents have no line table here: the detail table
                        // hangs directly off the header.
                        tabellaTeste = "PRDDocTeste";
                        tabellaDettaglio = "PRDDocTesteDettaglio";
                        tabellaDettaglioMovimentazione = "PRDDocTesteDettaglioMovimentazione";
                        tabellaDettaglioEvasione = "PRDDocTesteDettaglioEvasione";
                    }
                    break;
                default:
                    break;
            }

            if (result.Count == 0)
            {
                if (tipoFamiglia == TipoFamigliaDocumento.Produzione && tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    #region SQL x ODL
                    sb.Clear();
                    // IdRiga and NrDettaglio come out fixed at 1, even when the movement was taken
                    // from detail 2. TipoDocumento echoes the parameter value.
                    sb.Append("SELECT TipoDocumento = @TipoDocumento, DM.IdDoc, CAST(1 AS INT) As IdRiga, CAST(1 AS INT) As NrDettaglio, DM.NrDettaglioMov, ");
                    // The full detail quantity is returned, without subtracting anything already
                    // fulfilled.
                    sb.Append("QtaDettaglio = DM.QtaDettaglio, QtaDettaglioBase = DM.QtaDettaglioBase, DM.FattoreConversione, ");
                    sb.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                    sb.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
                    sb.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                    sb.Append("DM.RigaSostituita, DM.Importato, DM.Precompilato, ");
                    // The article code comes from the header, because this branch does not join a
                    // line table.
                    sb.Append("T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
                    sb.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                    sb.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                    sb.Append("C.FlagQtaDisponibile, CAST(0 As INT) AS DettaglioSostituzione, CAST(0 As INT) AS IdDocDettaglioSostituzione, ");
                    sb.Append("CAST(0 As INT) AS IdRigaDettaglioSostituzione, CAST(0 As INT) AS NrDettaglioMovSostituzione ");
                    sb.AppendFormat("FROM {0} T ", tabellaTeste);
                    sb.AppendFormat("INNER JOIN {0} DR ON T.{1} = DR.{1} AND DR.IdRiga = 1 ", tabellaDettaglio, colonnaPK);
                    // The movement table is joined on its IdDoc column for every family; the
                    // chosen key column is used only on the detail side.
                    sb.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", tabellaDettaglioMovimentazione, colonnaPK);
                    // The inner join to the fulfilment table drops movements that have no
                    // fulfilment row.
                    sb.AppendFormat("INNER JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", tabellaDettaglioEvasione);
                    sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                    sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
                    // Open fulfilment rows only (Chiusa = 0). Because DM.IdRiga must also equal
                    // DR.IdRiga, which is 1, this query returns rows only when idRiga is 1.
                    sb.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga AND DE.Chiusa = 0 AND ");
                    // Chooses the detail by PrelievoWIP: 0 keeps NrDettaglio 1 and any other value
                    // keeps NrDettaglio 2, matching the choice made in LeggiRigaDocumento.
                    sb.Append(@"1 = CASE WHEN T.PrelievoWIP = 0 
                                        THEN CASE WHEN DR.NrDettaglio = 1 
                                                THEN 1
                                                ELSE 0
                                            END 
                                        ELSE CASE WHEN DR.NrDettaglio = 2 
                                                THEN 1 
                                                ELSE 0 
                                            END 
                                    END AND ");
                    
                    // Only movements with a positive detail quantity are kept; a quantity of 0 or
                    // less is excluded.
                    sb.Append("DM.QtaDettaglio > 0 "); 
                    #endregion
                }
                else
                {
                    #region SQL x Altro
                    sb.Clear();
                    sb.AppendFormat("SELECT TipoDocumento = @TipoDocumento, DM.IdDoc, DM.IdRiga, DR.NrDettaglio, DM.NrDettaglioMov, ");
                    // OrdineLavorazione outside the header path returns the raw movement quantity.
                    // Other types return what remains after subtracting the fulfilled quantity.
                    if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                    {
                        sb.Append("QtaDettaglio = DM.QtaDettaglio, QtaDettaglioBase = DM.QtaDettaglioBase, DM.FattoreConversione, ");
                    }
                    else
                    {
                        // Residual quantity is DM.QtaDettaglio minus DE.<colonnaQta>, and the Base
                        // column is handled the same way. For example, detail 10 with QtaProdotta
                        // 4 gives 6, and base 20 with QtaProdottaBase 8 gives 12.
                        sb.AppendFormat("QtaDettaglio = (DM.QtaDettaglio - DE.{0}), QtaDettaglioBase = (DM.QtaDettaglioBase - DE.{0}Base), DM.FattoreConversione, ", colonnaQta);
                    }
                    sb.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                    sb.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
                    sb.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                    sb.Append("DM.RigaSostituita, DM.Importato, DM.Precompilato, ");
                    // Here the article code comes from the line table, joined below.
                    sb.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
                    sb.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                    sb.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                    sb.Append("C.FlagQtaDisponibile, CAST(0 As INT) AS DettaglioSostituzione, CAST(0 As INT) AS IdDocDettaglioSostituzione, ");
                    sb.Append("CAST(0 As INT) AS IdRigaDettaglioSostituzione, CAST(0 As INT) AS NrDettaglioMovSostituzione ");
                    // Header, line, detail and movement are chained on the chosen key column and
                    // line id, so every movement returned belongs to an existing line and header.
                    sb.AppendFormat("FROM {0} T INNER JOIN {1} R ON T.{2} = R.{2} ", tabellaTeste, tabellaRighe, colonnaPK);
                    sb.AppendFormat("INNER JOIN {0} DR ON R.{1} = DR.{1} AND R.IdRiga = DR.IdRiga ", tabellaDettaglio, colonnaPK);
                    sb.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", tabellaDettaglioMovimentazione, colonnaPK);
                    // Movements are matched to their fulfilment rows on all four keys: document,
                    // line, detail number and movement number.
                    sb.AppendFormat("INNER JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", tabellaDettaglioEvasione);
                    sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                    sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                    sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                    // The reason is taken from the detail row, so all movements of one detail
                    // share the same FlagQtaDisponibile.
                    sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
                    // Restricts to the requested line and to fulfilment rows that are not closed.
                    sb.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga AND DE.Chiusa = 0 AND ");
                    if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                    {
                        sb.Append("DM.QtaDettaglio > 0 ");
                    }
                    else
                    {
                        // Keeps only movements with quantity left. For example, detail 10 with 10
                        // fulfilled gives 0 and the row is dropped, while 10 with 4 fulfilled is
                        // kept.
                        sb.AppendFormat("DM.QtaDettaglio - DE.{0} > 0 ", colonnaQta);
                    }
                    if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                    {
                        // Applies the same PrelievoWIP choice of detail 1 or detail 2 as the
                        // header-based query.
                        sb.Append(@"AND 1 = CASE WHEN T.PrelievoWIP = 0 
                                              THEN CASE WHEN DR.NrDettaglio = 1 
                                                        THEN 1
                                                        ELSE 0
                                                   END 
                                              ELSE CASE WHEN DR.NrDettaglio = 2 
                                                        THEN 1 
                                                        ELSE 0 
                                                   END 
                                          END");
                    } 
                    #endregion
                }

                // @TipoDocumento passes the enum value as an Int and is only echoed back in the
                // TipoDocumento column.
                esecuzioneParameters = new DataParameters();
                esecuzioneParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
                esecuzioneParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
                esecuzioneParameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

                // The whole list is read in one query and replaces the empty list created at the
                // start.
                result = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sb.ToString(), esecuzioneParameters);

                // Entries flagged IsDettaglioFittizio keep their Precompilato value from the
                // query; all others are set to true. The intermediate list serves only to iterate
                // over them.
                result.Where(a => !a.IsDettaglioFittizio).ToList().ForEach(a => a.Precompilato = true);
            }

            // Returns the detail list; when the query returns no rows, what comes back is whatever
            // db.ExecuteRead produced for an empty result.
            return result;
        }
        #endregion
    }
}
