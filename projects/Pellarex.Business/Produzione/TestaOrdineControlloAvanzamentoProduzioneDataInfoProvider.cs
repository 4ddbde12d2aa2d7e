/*
 * Loads the data for checking progress on a production order header. It uses the same parameter
 * entity type as the row provider. CreateEDI builds the result through the overridable factory,
 * keeps it in mEntityInstance and fills it with two queries. The first returns the header with its
 * finished-goods load and scrap causals and depots, the article's lot, serial and variant
 * settings, and the bill-of-materials description. The second returns the header detail movements
 * that carry tracking data, after dropping entries marked as dummy details.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    public class TestaOrdineControlloAvanzamentoProduzioneDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Set in CreateEDI before the fill step writes into it, and replaced on every call.
        /// </summary>
        protected TestaOrdineControlloAvanzamentoProduzioneResult mEntityInstance;

        protected override Type GetEDIType(string EDIName)
        {
            // Every entity name maps to the same result type.
            return typeof(TestaOrdineControlloAvanzamentoProduzioneResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // An EDIParam of another type gives null here, and the fill step would then fail when
            // reading its ids.
            RigaOrdineControlloAvanzamentoProduzioneParamEntity parametri = EDIParam as RigaOrdineControlloAvanzamentoProduzioneParamEntity;

            // Crea l'istanza dell'oggetto
            mEntityInstance = CreateEntityInstance();

            // This runs after the instance is created, since both loads assign into
            // mEntityInstance.
            FillTestaOrdineControlloAvanzamentoProduzioneResult(parametri);

            return mEntityInstance;
        }

        #region "Metodi virtuali"

        /// <summary>
        /// Crea l'istanza dell'oggetto
        /// </summary>
        protected virtual TestaOrdineControlloAvanzamentoProduzioneResult CreateEntityInstance()
        {
            return new TestaOrdineControlloAvanzamentoProduzioneResult();
        }

        /// <summary>
        ///  Carica la testa del documento e i dettagli di movimentazione
        /// </summary>
        /// <param name="parametri"></param>
        protected virtual void FillTestaOrdineControlloAvanzamentoProduzioneResult(RigaOrdineControlloAvanzamentoProduzioneParamEntity parametri)
        {

            //TestaDocumento
            mEntityInstance.TestaDocumento = LeggiTestaDocumento(parametri.IdDocumento, parametri.IdRiga);

            // Dettagli Movimenti
            mEntityInstance.DettagliMovimentazione = LeggiDettagliDocumento(parametri.IdDocumento, parametri.IdRiga, parametri.TipoAvanzamento);
        }
        #endregion


        public TestaOrdineControlloAvanzamentoProduzioneDataInfoProvider() { }


        /// <summary>
        /// Returns one header by document id; the idRiga argument does not appear in the query.
        /// </summary>
        private TestaDocumentoSelezioniVersamentoProdottiFiniti LeggiTestaDocumento(int idDocumento, int idRiga)
        {
            StringBuilder sb = new StringBuilder();
            DataDB Db = DataDBFactory.DBCreate();

            // The description comes from the bill of materials matching both article code and
            // revision, and falls back to the article's own description when there is none.
            sb.Append("SELECT DISTINCT T.IdDoc, T.NumeroDocumento, T.DataRegistrazione, T.CodArt, ISNULL(DT.Descrizione, AA.Descrizione), T.IdRevisioneDistinta, ");
            sb.Append("AA.CodUnMisBase, T.QtaDaProdurre, T.QtaProdotta, ");
            // Load and scrap causal and depot attributes get prefixed aliases, so the same source
            // column names stay distinct in the mapped object.
            sb.Append("T.CodCausaleCaricoPF, CodCausaleCaricoPF_MovDaDepADep = C.MovDaDepADep, CodCausaleCaricoPF_FlagQtaDisponibile = C.FlagQtaDisponibile, ");
            sb.Append("T.CodDepCaricoPF, CodDepCaricoPF_GestisceUbicazioni = Deposito1.GestisceUbicazioni, CodDepCaricoPF_NumeroCoordinate = Deposito1.NumeroCoordinate, ");
            sb.Append("CodDepCaricoPF_UbicazioniFacoltative = Deposito1.UbicazioniFacoltative, T.DataPresConsegna, T.DataInizio, T.DataFine, T.DataPresInizioProd, T.StatoOrdine, T.Registrato, T.PrelievoWIP, ");
            // These aliases expose the WIP and material causal and depot columns under the names
            // the result expects.
            sb.Append("CausaleCaricoMPWIP = T.CodCausaleWIP, DepositoWIP = T.CodDepWIP, CausaleScaricoPrelievoWIP = T.CodCauMPPrel,CausaleScaricoVersamento = T.CodCauMP, ");
            sb.Append("T.CodCauSfrido, CodCausaleSfrido_MovDaDepADep = CS.MovDaDepADep, CodCausaleSfrido_FlagQtaDisponibile = CS.FlagQtaDisponibile, ");
            sb.Append("T.CodDepSfrido, CodDepSfrido_GestisceUbicazioni = DS.GestisceUbicazioni, CodDepSfrido_NumeroCoordinate = DS.NumeroCoordinate, ");
            sb.Append("CodDepSfrido_UbicazioniFacoltative = DS.UbicazioniFacoltative, T.TotCostoOrdine, T.TipoValCostoPF, T.ValorizConsuntivo, T.ValorizConsuntivoFasi, T.CodClasse, T.TipoValConsPrelMP, ");
            // PL and PM both provide CaricoAutomatico and ScaricoAutomatico without aliases, so
            // the result carries two columns of each name.
            sb.Append("AA.GestitoLotti, PL.CaricoAutomatico, PL.ScaricoAutomatico, AA.GeneraCodiceLottoPreSalvataggio, AA.CodClasseNumerazioneLotti, ");
            sb.Append("AA.GestitoMatricole, PM.CaricoAutomatico, PM.ScaricoAutomatico, AA.GeneraCodiceMatricolaPreSalvataggio, AA.CodClasseNumerazioneMatricole, ");
            sb.Append("AA.GestitoVarianti, AA.NrVarianti, T.CodCausaleAnaCom, T.CodCommessa, T.CodSottoCommessa, T.GeneraAnaliticaComPrelVers ");
            sb.Append("FROM PRDDocTeste T ");
            // All five INNER JOINs are required: a header with no fulfilment view entry, no
            // article, no detail 1 of row 1, or an unknown load causal or load depot returns no
            // record.
            sb.Append("INNER JOIN PRDViewDettaglioEvasioneTeste DE ON T.IdDoc = DE.IdDoc ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON T.CodArt = AA.CodArt ");
            sb.Append("INNER JOIN PRDDocTesteDettaglio Dettaglio1 ON(T.IdDoc = Dettaglio1.IdDoc AND Dettaglio1.IdRiga = 1 AND Dettaglio1.NrDettaglio = 1) ");
            sb.Append("INNER JOIN MAGCausaliMagazzino C ON(T.CodCausaleCaricoPF = C.CodCausale) ");
            sb.Append("INNER JOIN MAGDepositi Deposito1 ON(T.CodDepCaricoPF = Deposito1.CodDep) ");
            sb.Append("LEFT JOIN MAGCategorieMerceologiche MCM ON(AA.CodMerc = MCM.CodCatMerc) ");
            // The scrap causal and scrap depot are optional, so their attribute columns are null
            // when the header has none.
            sb.Append("LEFT JOIN MAGCausaliMagazzino CS ON(T.CodCauSfrido = CS.CodCausale) ");
            sb.Append("LEFT JOIN MAGDepositi DS ON(T.CodDepSfrido = DS.CodDep) ");
            sb.Append("LEFT JOIN PRDDistintaTesta DT ON T.CodArt = DT.CodDistinta AND T.IdRevisioneDistinta = DT.IdRevisione ");
            sb.Append("LEFT JOIN MAGParametriLotti PL ON AA.CodClasseNumerazioneLotti = PL.CodClasse ");
            sb.Append("LEFT JOIN MAGParametriMatricole PM ON AA.CodClasseNumerazioneMatricole = PM.CodClasse ");
            sb.Append("LEFT JOIN ANACausaliMovimenti ACM ON ACM.CodCausale = T.CodCausaleAnaCom ");
            // DISTINCT collapses the rows repeated by the fulfilment view join, leaving one record
            // per header.
            sb.Append("WHERE T.IdDoc = @IdDocumento ");

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));

            // The single row maps onto TestaDocumentoSelezioniVersamentoProdottiFiniti.
            return Db.ExecuteRead<TestaDocumentoSelezioniVersamentoProdottiFiniti>(sb.ToString(), param);
        }

        /// <summary>
        /// Same shape as the row version, but it reads the header detail tables. tipoAvanzamento
        /// does not change this query.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idDocumento, int idRiga, TipoAvanzamento tipoAvanzamento)
        {
            DataDB Db = DataDBFactory.DBCreate();
            StringBuilder objSql = new StringBuilder();
            DataParameters objParam = new DataParameters();

            objSql.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            // Quantities are always the planned Qta and QtaBase, whatever the progress type.
            objSql.Append("QtaDettaglio = DE.Qta, QtaDettaglioBase = DE.QtaBase, ");
            objSql.Append("DM.FattoreConversione, ");
            objSql.Append("DM.IdMatricola, DM.IdLotto, ");
            objSql.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            objSql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            objSql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
            objSql.Append("T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            objSql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            objSql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            objSql.Append("C.FlagQtaDisponibile ");
            objSql.Append("FROM PRDDocTesteDettaglioMovimentazione DM ");
            objSql.Append("INNER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            objSql.Append("INNER JOIN PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            // The header is joined through the id, and the requested row number is matched
            // directly on the detail.
            objSql.Append("INNER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc AND DR.IdRiga = @IdRiga ");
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
            objSql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            // As for rows, only movements with a lot, serial number, coordinate, variant,
            // attribute or job code are returned; null strings count as empty.
            objSql.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");
            objSql.Append("AND (DM.IdLotto <> 0  OR DM.IdMatricola <> 0 OR ");
            objSql.Append("DM.IdCoordinataX <> 0  OR DM.IdCoordinataY <> 0 OR DM.IdCoordinataZ <> 0 OR DM.IdCoordinataW <> 0 OR ");
            objSql.Append("DM.IdVariante1 <> 0  OR DM.IdVariante2 <> 0 OR DM.IdVariante3 <> 0 OR DM.IdVariante4 <> 0 OR DM.IdVariante5 <> 0 OR ");
            objSql.Append("ISNULL(DM.Attributo,'') <> '' OR ISNULL(DM.CodCommessa,'') <> '' OR ISNULL(DM.CodSottoCommessa,'') <> '') ");

            objParam.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            objParam.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            List<RigaDettaglioMovimentazioneBase> list = Db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(objSql.ToString(), objParam);

            // IsDettaglioFittizio is read on the mapped objects, so dummy details are removed in
            // memory after the query. An empty result stays an empty list.
            list = list.Where(i => i.IsDettaglioFittizio == false).ToList();

            return list;
        }
    }
}
