/*
 * Loads the data for checking progress on one production order row. CreateEDI takes the parameter
 * entity, builds an empty result through the overridable factory and stores it in mEntityInstance.
 * It then fills that result with two separate queries, each on its own DataDB. The first returns
 * the row with its first and optional second detail, their causals and depots, and the article's
 * lot, serial and variant settings. The second returns the row's movement details, with quantities
 * chosen by the progress type.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    public class RigaOrdineControlloAvanzamentoProduzioneDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Holds the result being built. CreateEDI sets it before calling the fill method, so
        /// overrides of that method can write into it; each CreateEDI call replaces the previous
        /// instance.
        /// </summary>
        protected RigaOrdineControlloAvanzamentoProduzioneResult mEntityInstance;

        protected override Type GetEDIType(string EDIName)
        {
            // The EDIName argument is ignored, so every entity name maps to the same result type.
            return typeof(RigaOrdineControlloAvanzamentoProduzioneResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            // Returning null declares that this result has no generic parameter type.
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The as cast gives null if EDIParam is any other type, and the fill step would then
            // fail when it reads parametri.IdDocumento.
            RigaOrdineControlloAvanzamentoProduzioneParamEntity parametri = EDIParam as RigaOrdineControlloAvanzamentoProduzioneParamEntity;

            // Crea l'istanza dell'oggetto
            mEntityInstance = CreateEntityInstance();

            // The fill must come after CreateEntityInstance, because it writes through
            // mEntityInstance.
            FillRigaOrdineControlloAvanzamentoProduzioneResult(parametri);

            return mEntityInstance;
        }

        #region "Metodi virtuali"
        /// <summary>
        /// Crea l'istanza dell'oggetto
        /// </summary>
        protected virtual RigaOrdineControlloAvanzamentoProduzioneResult CreateEntityInstance()
        {
            // A subclass can override this to return a derived result; the fill step casts the
            // instance to RigaDocumentoMorphingResult, so any replacement must allow that cast.
            return new RigaOrdineControlloAvanzamentoProduzioneResult();
        }

        /// <summary>
        ///  Carica la riga del documento e i dettagli di movimentazione
        /// </summary>
        /// <param name="parametri"></param>
        protected virtual void FillRigaOrdineControlloAvanzamentoProduzioneResult(RigaOrdineControlloAvanzamentoProduzioneParamEntity parametri)
        {
            //RigaDocumento
            ((RigaDocumentoMorphingResult)mEntityInstance).RigaDocumento = LeggiRigaDocumento(parametri.IdDocumento, parametri.IdRiga);

            // Dettagli Movimenti
            ((RigaDocumentoMorphingResult)mEntityInstance).DettagliMovimentazione = LeggiDettagliDocumento(parametri.IdDocumento, parametri.IdRiga, parametri.TipoAvanzamento);
        }


        #endregion

        public RigaOrdineControlloAvanzamentoProduzioneDataInfoProvider() { }

        /// <summary>
        /// Returns the row identified by document id and row id, joined with everything needed to
        /// decide how its stock movements behave.
        /// </summary>
        private RigaDocumentoBase LeggiRigaDocumento(int idDocumento, int idRiga)
        {
            StringBuilder objSql = new StringBuilder();
            DataDB Db = DataDBFactory.DBCreate();

            // DISTINCT collapses rows that the joins repeat with identical values. For example,
            // several PRDDistintaTesta rows for the same article code all project the same
            // IdDistintaSL flag.
            objSql.Append("SELECT DISTINCT PRDDocRighe.*, ");
            // Detail 1 columns keep plain names with suffix 1; depot and causal attributes get
            // prefixed aliases so that columns from the two detail sides do not collide in the
            // mapped object.
            objSql.Append("Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, ");
            objSql.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, ");
            objSql.Append("Causale1.MovimentoAValore AS Causale1_MovimentoAValore, ");
            objSql.Append("Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, ");
            objSql.Append("Deposito1.GestisceUbicazioni AS Deposito1_GestisceUbicazioni, ");
            objSql.Append("Deposito1.NumeroCoordinate AS Deposito1_NumeroCoordinate, ");
            objSql.Append("Deposito1.UbicazioniFacoltative AS Deposito1_UbicazioniFacoltative, ");
            // These columns come from PRDViewDettaglioEvasione and carry the row's fulfilment
            // state.
            objSql.Append("DE.Chiusa, DE.QtaEvasa, DE.QtaDaEvadere, DE.RigaImportata, ");
            objSql.Append("Dettaglio2.CodCausale AS CodCausale2, ");
            // When causal 1 moves stock from depot to depot, the destination side comes from
            // detail 2. Otherwise side 2 mirrors detail 1. Example: MovDaDepADep = 1, detail 1
            // depot A, detail 2 depot B gives CodDep1 = A and CodDep2 = B; with 0 both are A.
            objSql.Append("CASE WHEN Causale1.MovDaDepADep = 1 THEN Dettaglio2.CodDep ELSE Dettaglio1.CodDep END AS CodDep2, ");
            objSql.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, ");
            objSql.Append("Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
            // The same depot-to-depot choice applies to each depot attribute of side 2, so these
            // values always describe the depot named in CodDep2.
            objSql.Append("CASE WHEN Causale1.MovDaDepADep = 1 THEN Deposito2.GestisceUbicazioni ELSE Deposito1.GestisceUbicazioni END AS Deposito2_GestisceUbicazioni, ");
            objSql.Append("CASE WHEN Causale1.MovDaDepADep = 1 THEN Deposito2.NumeroCoordinate ELSE Deposito1.NumeroCoordinate END AS Deposito2_NumeroCoordinate, ");
            objSql.Append("CASE WHEN Causale1.MovDaDepADep = 1 THEN Deposito2.UbicazioniFacoltative ELSE Deposito1.UbicazioniFacoltative END AS Deposito2_UbicazioniFacoltative, ");
            // These two flags come from the causal stored on the row itself, not from either
            // detail.
            objSql.Append("CausaleScaricoMateriePrime.MovDaDepADep AS CodCausale_MovimentoDaDepositoADeposito, ");
            objSql.Append("CausaleScaricoMateriePrime.FlagQtaDisponibile AS CodCausale_FlagQtaDisponibile, ");
            objSql.Append("MAGAnagraficaArticoli.GestitoLotti, ");
            objSql.Append("MAGAnagraficaArticoli.LottiAutomatici, ");
            objSql.Append("MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio, ");
            objSql.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, ");
            objSql.Append("MAGAnagraficaArticoli.GestitoMatricole, ");
            objSql.Append("MAGAnagraficaArticoli.MatricoleAutomatiche, ");
            objSql.Append("MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio, ");
            objSql.Append("MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            // ISNULL turns a missing article or a null flag into 0, so variant handling reads as
            // off instead of null.
            objSql.Append("ISNULL(MAGAnagraficaArticoli.GestitoVarianti, 0) as GestitoVarianti, ");
            objSql.Append("ISNULL(MAGAnagraficaArticoli.NrVarianti, 0) as NrVarianti, ");
            objSql.Append("MAGAnagraficaArticoli.FattoreConversioneVariabile, ");
            objSql.Append("MAGAnagraficaArticoli.CodUnMisBase, ");
            objSql.Append("MAGAnagraficaArticoli.TipoArticoloProduzione, ");
            // Lot and serial parameter tables both have CaricoAutomatico and ScaricoAutomatico
            // columns, so the aliases keep the four values apart.
            objSql.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
            objSql.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
            objSql.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            objSql.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            // If the article has no PRDDistintaTesta header, ISNULL substitutes the same literal
            // the WHEN tests, which gives 0; a matched header gives 1.
            objSql.Append("IdDistintaSL = CASE ISNULL(PRDDistintaTesta.CodDistinta, '''') WHEN '''' THEN 0 ELSE 1 END ");
            objSql.Append("FROM PRDDocRighe ");
            // Both INNER JOINs are required: a row without detail number 1, or without a
            // fulfilment view entry, returns no record at all.
            objSql.Append("INNER JOIN PRDDocDettaglioRighe Dettaglio1 ON PRDDocRighe.IdDoc = Dettaglio1.IdDoc AND PRDDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1 ");
            objSql.Append("INNER JOIN PRDViewDettaglioEvasione DE ON PRDDocRighe.IdDoc = DE.IdDoc AND PRDDocRighe.IdRiga = DE.IdRiga ");
            objSql.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale1 ON Dettaglio1.CodCausale = Causale1.CodCausale ");
            objSql.Append("LEFT OUTER JOIN MAGDepositi Deposito1 ON Dettaglio1.CodDep = Deposito1.CodDep ");
            // Detail 2 is optional, so its causal and depot columns are null when it is missing.
            objSql.Append("LEFT JOIN PRDDocDettaglioRighe Dettaglio2 ON PRDDocRighe.IdDoc = Dettaglio2.IdDoc AND PRDDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2 ");
            objSql.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale2 ON Dettaglio2.CodCausale = Causale2.CodCausale ");
            objSql.Append("LEFT OUTER JOIN MAGDepositi  Deposito2 ON Dettaglio2.CodDep = Deposito2.CodDep ");
            objSql.Append("LEFT OUTER JOIN MAGCausaliMagazzino CausaleScaricoMateriePrime ON PRDDocRighe.CodCausale = CausaleScaricoMateriePrime.CodCausale ");
            objSql.Append("LEFT JOIN MAGAnagraficaArticoli ON PRDDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
            objSql.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            objSql.Append("LEFT JOIN MAGParametriMatricole ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            objSql.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            // The ids are bound as parameters, not concatenated into the SQL text.
            objSql.Append("WHERE PRDDocRighe.IdDoc = @IdDocumento AND PRDDocRighe.IdRiga = @IdRiga");

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            param.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            // The single result row is mapped onto a RigaDocumentoBase.
            return Db.ExecuteRead<RigaDocumentoBase>(objSql.ToString(), param);
        }

        /// <summary>
        /// Returns the row's movement details that carry some tracking data, with quantities chosen
        /// by tipoAvanzamento.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idDocumento, int idRiga, TipoAvanzamento tipoAvanzamento)
        {
            DataDB Db = DataDBFactory.DBCreate();
            StringBuilder objSql = new StringBuilder();
            DataParameters objParam = new DataParameters();

            objSql.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            // For Completamento the quantities are the amounts already withdrawn; any other
            // progress type uses the planned amounts. Both branches use the same aliases, so the
            // mapped fields do not change.
            if (tipoAvanzamento == TipoAvanzamento.Completamento)
            {
                objSql.Append("QtaDettaglio = DE.QtaPrelevata, QtaDettaglioBase = DE.QtaPrelevataBase, ");
            }
            else
            {
                objSql.Append("QtaDettaglio = DE.Qta, QtaDettaglioBase = DE.QtaBase, ");
            }
            objSql.Append("DM.FattoreConversione, ");
            objSql.Append("DM.IdMatricola, DM.IdLotto, ");
            objSql.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            objSql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            objSql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
            // Anno falls back from the lot year to the serial number year, then to 0 when the row
            // has neither.
            objSql.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            objSql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            objSql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, C.FlagQtaDisponibile ");
            objSql.Append("FROM PRDDocDettaglioMovimentazione DM ");
            // A movement is returned only if its detail row, its fulfilment record for the same
            // movement number and its document row all exist.
            objSql.Append("INNER JOIN PRDDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            objSql.Append("INNER JOIN PRDDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            objSql.Append("INNER JOIN PRDDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            objSql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            objSql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            objSql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            objSql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            objSql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            objSql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            objSql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            objSql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            objSql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            objSql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            objSql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            // The causal is taken from the detail row, so FlagQtaDisponibile can differ between
            // detail 1 and detail 2.
            objSql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            objSql.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");
            // The filter keeps only movements that carry at least one lot, serial number,
            // coordinate, variant, attribute or job code. ISNULL makes a null string count as
            // empty. Example: all ids 0, Attributo null and job codes empty excludes the row;
            // IdLotto = 5 alone keeps it.
            objSql.Append("AND (DM.IdLotto <> 0  OR DM.IdMatricola <> 0 OR ");
            objSql.Append("DM.IdCoordinataX <> 0  OR DM.IdCoordinataY <> 0 OR DM.IdCoordinataZ <> 0 OR DM.IdCoordinataW <> 0 OR ");
            objSql.Append("DM.IdVariante1 <> 0  OR DM.IdVariante2 <> 0 OR DM.IdVariante3 <> 0 OR DM.IdVariante4 <> 0 OR DM.IdVariante5 <> 0 OR ");
            objSql.Append("ISNULL(DM.Attributo,'') <> '' OR ISNULL(DM.CodCommessa,'') <> '' OR ISNULL(DM.CodSottoCommessa,'') <> '') ");

            objParam.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            objParam.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            // The result maps to a list, one entry per movement row that passes the filter.
            return Db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(objSql.ToString(), objParam);
        }
    }
}
