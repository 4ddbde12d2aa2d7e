/*
 * Builds the subcontractor work-order reports and chooses the variant from the item name the
 * engine was created with. Read first lets the base class load the entity, then maps the item name
 * to Entity.TipoReport. GetRecordSelections and GetLocations both read that TipoReport to decide
 * which filters apply and whether a temporary table is needed. Only for the
 * SituazioneOrdiniTerzista variant does GetLocations register _RPTTMPSituazioneOrdiniTerzista,
 * whose fill callback runs RiempiTemporaneo. RiempiTemporaneo executes one SQL batch that sums the
 * evasion quantities per document row and inserts the quantities and values still to be received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Terzisti
{
    /* Report di ordini di lavorazione: ordini di lavorazione da fabbricare,
     * componenti da fornire e prodotti finiti fabbricati
     */
    public class SituazioneOrdiniLavorazioneEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// Casts mEntity with "as", so it yields null when mEntity is of another type, and every
        /// member below that reads Entity would then throw.
        /// </summary>
        protected SituazioneOrdiniLavorazioneEntity Entity
        {
            get { return mEntity as SituazioneOrdiniLavorazioneEntity; }
        }

        /// <summary>
        /// The item name is kept in mItemName because Read's switch and the RptOrdiniLavorazione
        /// check in GetRecordSelections both depend on it.
        /// </summary>
        protected SituazioneOrdiniLavorazioneEngine(string itemName)
            : base(itemName)
        {
            mItemName = itemName;
        }


        /// <summary>
        /// base.Read runs first so that mEntity is populated before TipoReport is written on it. An
        /// item name outside the five cases leaves TipoReport unchanged. The method returns mEntity
        /// itself rather than the value base.Read returned.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // 20180720 Imposto il tipo di report in base al report richiamato genericamente 
            switch (mItemName)
            {
                // For example, an engine created with "RptMatPrimeDaCons" ends up with TipoReport
                // = MateriePrimeDaConsegnare.
                case "RptProdFinDaRicPerTerzista":
                    Entity.TipoReport = SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.ProdottiFinitiDaRiceverePerTerzista;
                    break;
                case "RptProdFinDaRicTerzista":
                    Entity.TipoReport = SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.ProdottiFinitiDaRicevere;
                    break;
                case "RptMatPrimeDaCons":
                    Entity.TipoReport = SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.MateriePrimeDaConsegnare;
                    break;
                case "RptPrevConsProdottiFiniti":
                    Entity.TipoReport = SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.PrevistaConsegnaProdottiFiniti;
                    break;
                case "RptOrdiniLavorazione":
                    Entity.TipoReport = SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.SituazioneOrdiniTerzista;
                    break;
            }
            return mEntity;
        }


        /// <summary>
        /// Agginge le condizioni relative ai parametri dell'entità
        /// </summary>
        /// <returns>DataParameters delle condizioni</returns>
        protected override DataParameters GetRecordSelections()
        {
            // Starts from the base class's selections and appends to that same collection, so base
            // filters are kept alongside the ones added here.
            DataParameters parameters = base.GetRecordSelections();

            // Nello standard su SituazioneOrdiniLavorazione è possibile decidere che tipo di ordini di lavorazione stampare
            // OrdiniLavorazione non utilizza QtaDaEvadere ma l'intero valore della riga, perciò alcuni report aggiuntivi sono stati aggiunti
            if (mItemName == "RptOrdiniLavorazione")
            {
                // Maps the chosen document state to a StatoChiusura filter on PASDocTeste: 1 gives
                // 0, 2 gives 1, 3 gives 2, and 4 gives an IN over {0, 1}. Any other value adds no
                // filter, so documents in every closing state are printed.
                switch (Entity.StatoDocumento)
                {
                    case 1:
                        parameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", "PASDocTeste", DataType.Int, Operator.Equal, 0));
                        break;
                    case 2:
                        parameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", "PASDocTeste", DataType.Int, Operator.Equal, 1));
                        break;
                    case 3:
                        parameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", "PASDocTeste", DataType.Int, Operator.Equal, 2));
                        break;
                    case 4:
                        List<int> listaStati = new List<int>();
                        listaStati.Add(0);
                        listaStati.Add(1);
                        parameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", "PASDocTeste", DataType.Int, Operator.In, listaStati));
                        break;
                }
            }

            // CodBetween is given the ArticoloDa/ArticoloA range and the string length declared on
            // the ArticoloDa attribute, and returns the article codes the filter uses.
            var wArticoli = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                    Entity.ArticoloDa,
                    Entity.ArticoloA,
                    EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"),
                    false,
                    "MAGAnagraficaArticoli",
                    "CodArt");
            // When no codes come back, no CodArt filter is added, so the report is not restricted
            // by article at all.
            if (wArticoli.Count > 0)
                parameters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, wArticoli));

            // 20180720 aggiunto che se non è lavorazioni non faccio la selezione sulle commesse
            if (Entity.TipoReport != SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.SituazioneOrdiniTerzista)
            {
                // This block runs for every variant except SituazioneOrdiniTerzista. Each
                // non-blank code becomes an equality filter on PASDocRighe, and a blank code adds
                // no filter. For SituazioneOrdiniTerzista the same three codes are instead passed
                // as LIKE patterns in GetLocations.
                if (!String.IsNullOrWhiteSpace(Entity.CausaleAnalitica))
                {
                    parameters.Add(new DataParameter("CodCausaleAnalitica", "CodCausaleAnalitica", "PASDocRighe", DataType.String, Operator.Equal, Entity.CausaleAnalitica));
                }
                if (!String.IsNullOrWhiteSpace(Entity.Commessa))
                {
                    parameters.Add(new DataParameter("CodCommessa", "CodCommessa", "PASDocRighe", DataType.String, Operator.Equal, Entity.Commessa));
                }
                if (!String.IsNullOrWhiteSpace(Entity.Sottocommessa))
                {
                    parameters.Add(new DataParameter("CodSottoCommessa", "CodSottoCommessa", "PASDocRighe", DataType.String, Operator.Equal, Entity.Sottocommessa));
                }
            }
            return parameters;
        }

        /// <summary>
        /// Crea le localizzazioni necessarie al report compilandole con i parametri dati
        /// </summary>
        /// <param name="parameters">parametri per la compilazione delle localizzazioni</param>
        /// <returns></returns>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Keeps the base locations and only appends the temporary table for the
            // SituazioneOrdiniTerzista variant.
            List<Location> locs = base.GetLocations(parameters);

            // Per il report OrdiniLavorazione è necessaria una tabella Temporanea 
            if (Entity.TipoReport == SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.SituazioneOrdiniTerzista)
            {
                // These values go into the same parameters collection that holds the record
                // selections, and RiempiTemporaneo later receives that whole collection.
                parameters.Add(new DataParameter("DataPresuntaConsegnaDa", DataType.Date, Entity.DataPresuntaConsegnaDa));
                parameters.Add(new DataParameter("DataPresuntaConsegnaA", DataType.Date, Entity.DataPresuntaConsegnaA));
                // A null or empty code becomes "%". Because the SQL compares ISNULL(column, '')
                // with LIKE, rows whose code is NULL also match. For example, an empty Commessa
                // matches every row, while "C01" matches only rows whose CodCommessa is "C01".
                parameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, (String.IsNullOrEmpty(Entity.CausaleAnalitica) ? "%" : Entity.CausaleAnalitica)));
                parameters.Add(new DataParameter("@Commessa", DataType.String, (String.IsNullOrEmpty(Entity.Commessa) ? "%" : Entity.Commessa)));
                parameters.Add(new DataParameter("@SottoCommessa", DataType.String, (String.IsNullOrEmpty(Entity.Sottocommessa) ? "%" : Entity.Sottocommessa)));

                // FillReportTable is a deferred callback. The table is filled only when the
                // callback is invoked, and the closure captures the parameters collection itself,
                // not a snapshot of it.
                locs.Add(new Location
                {
                    ReportTable = "_RPTTMPSituazioneOrdiniTerzista",
                    FillReportTable = () =>
                    {
                        RiempiTemporaneo(parameters);
                    }
                });
            }
            return locs;
        }

        /// <summary>
        /// Inserisce i TextItems nell'intestazione del report
        /// </summary>
        /// <returns>list of TextItems</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Only filters with a non-blank value get a header line, so an unfiltered report has
            // an empty header selection.
            var list = new List<TextItem>();

            if (!String.IsNullOrWhiteSpace(Entity.ArticoloDa))
                list.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            if (!String.IsNullOrWhiteSpace(Entity.ArticoloA))
                list.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                list.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                list.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            if (!String.IsNullOrWhiteSpace(Entity.Famiglia))
                list.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            if (!String.IsNullOrWhiteSpace(Entity.Classe))
                list.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            if (!String.IsNullOrWhiteSpace(Entity.Natura))
                list.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            if (!String.IsNullOrWhiteSpace(Entity.Marca))
                list.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            if (!String.IsNullOrWhiteSpace(Entity.Modello))
                list.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                list.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            if (!String.IsNullOrWhiteSpace(Entity.Reparto))
                list.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return list;
        }


        /// <summary>
        /// Fa le elaborazioni necessarie per il riempimento della tabella di stampa _RPTTMPSituazioneOrdiniTerzista
        /// </summary>
        /// <param name="parameters">Parametri per l'esecuzione delle istruzioni qui presenti</param>
        private void RiempiTemporaneo(DataParameters parameters)
        {
            // The CTE, the INSERT and the optional date clause are appended to one builder and
            // sent as a single command, so the CTE is in scope for the INSERT that follows it.
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // The leading semicolon makes WITH start a new statement. For each document row, the
            // CTE joins detail number 1 through its movements to the evasion details. QtaEvasa is
            // the sum of evaded quantities, RigheChiuse is the number of evasion details whose
            // Chiusa is set, and NrDettEvasione counts the evasion details with a non-null Chiusa.
            // Rows with no evasion get no CTE row and reach the INSERT through the LEFT JOIN with
            // NULLs.
            sql.Append(
               @";WITH CTE_Evasione AS ( 
						SELECT  R.IdDoc,
								R.IdRiga,
								SUM(DE.Qta) AS QtaEvasa,
                                SUM(CAST(DE.Chiusa AS int)) AS RigheChiuse,
                                Count(DE.Chiusa) AS NrDettEvasione
						FROM  dbo.PASDocRighe AS R INNER JOIN
											 dbo.PASDocDettaglioRighe AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 INNER JOIN
											 dbo.PASDocDettaglioMovimentazione AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio INNER JOIN
											 dbo.PASDocDettaglioEvasione AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND 
											 DM.NrDettaglioMov = DE.NrDettaglioMov
						GROUP BY R.IdDoc, R.IdRiga
                        ) ");

            // QtaDaRicevere worked example with Qta 10: with no evasion the result is 10. With 4
            // evaded over three details, one of them closed, it is 6. If all three details are
            // closed it is 0, and with 12 evaded it is also 0. ValoreDaRicevere is non-zero only
            // when DaFatturare = 1 or TipoRiga = 8. It takes the unit value ImponibileVB/Qta times
            // the residual, so ImponibileVB 200, Qta 10 and 4 evaded give 20 × 6 = 120. When Qta
            // is 0, ImponibileVB itself is multiplied by that residual. The residual used for the
            // value does not apply the closed-details check.
            sql.Append(
               @" INSERT INTO _RPTTMPSituazioneOrdiniTerzista (IdDoc, RagioneSociale, IdAnagrafica, CodArt, Descrizione, NrRiga,
                                                                       QtaRicevuta, QtaOrdinata, QtaDaRicevere, ValoreDaRicevere,
                                                                       DataDocumento, DataPresConsegna,DataPresConsegnaRichiesta, 
                                                                       NumeroDocumento, CodUnMis, StatoChiusura,
                                                                       UserName, ItemName)
                          SELECT T.IdDoc, A.RagioneSociale, A.IdAnagrafica, R.CodArt, R.Descrizione, R.NrRiga, 
                                 QtaRicevuta = CTE_Evasione.QtaEvasa, QtaOrdinata = R.Qta, 
	                             QtaDaRicevere = CASE WHEN ISNULL(CTE_Evasione.QtaEvasa, 0) <> 0 
			                        THEN CASE WHEN (R.Qta - CTE_Evasione.QtaEvasa) > 0 
                                            THEN CASE WHEN CTE_Evasione.NrDettEvasione = CTE_Evasione.RigheChiuse THEN 0 ELSE R.Qta - CTE_Evasione.QtaEvasa END
		                                    ELSE 0
		                                    END
	                                    ELSE R.Qta
	                                    END,
	                             ValoreDaRicevere = CASE WHEN R.DaFatturare = 1 OR R.TipoRiga = 8 
		                                    THEN CASE WHEN R.Qta <> 0 
										        THEN CASE WHEN ISNULL(R.ImponibileVB, 0) <> 0 THEN R.ImponibileVB/R.Qta * CASE WHEN ISNULL(CTE_Evasione.QtaEvasa, 0) <> 0 
														                                THEN CASE WHEN (R.Qta - CTE_Evasione.QtaEvasa) > 0 THEN R.Qta - CTE_Evasione.QtaEvasa
																                                                                    ELSE 0
																                                                                    END
																                                        ELSE R.Qta
																                                        END
											                                ELSE 0
										                                END
										                    ELSE CASE WHEN ISNULL(R.ImponibileVB, 0) <> 0 THEN R.ImponibileVB * CASE WHEN ISNULL(CTE_Evasione.QtaEvasa, 0) <> 0 
														                                            THEN CASE WHEN (R.Qta - CTE_Evasione.QtaEvasa) > 0 THEN R.Qta - CTE_Evasione.QtaEvasa
															                                                                                ELSE 0
															                                                                                END
															                                        ELSE R.Qta
															                                        END
											                                ELSE 0
											                                END
									                                END
                                                        ELSE 0
									                    END,
								 T.DataDocumento, R.DataPresConsegna, R.DataPresConsegnaRichiesta, 
	                             T.NumeroDocumento, R.CodUnMis, T.StatoChiusura,
                                 @UserName, @ItemName
                            FROM PASDocTeste T 
                            INNER JOIN PASDocRighe R 
	                            ON T.IdDoc = R.IdDoc
                            LEFT JOIN CTE_Evasione
	                            ON R.IdDoc = CTE_Evasione.IdDoc AND R.IdRiga = CTE_Evasione.IdRiga
                            INNER JOIN STDAnagrafiche A
	                            ON T.IdAnagrafica = A.IdAnagrafica
                            INNER JOIN MAGAnagraficaArticoli AA
	                            ON R.CodArt = AA.CodArt
                        WHERE T.TipoDocumento = 17 AND (R.TipoRiga = 7 OR R.TipoRiga = 8) 
                        AND ISNULL(R.CodCausaleAnalitica, '') LIKE @CausaleAnalitica
                        AND ISNULL(R.CodCommessa, '') LIKE @Commessa 
                        AND ISNULL(R.CodSottocommessa, '') LIKE @Sottocommessa
                        ");

            //Selezione sulla Data
            if (Entity.DataPresuntaConsegnaDa != DBHelper.NullDateValue)
            {
                // Added only when a start date is set, and then both bounds are applied.
                // DataPresConsegna is compared when it is present. Otherwise the check falls back
                // to DataPresConsegnaRichiesta, so a row with both dates NULL is excluded.
                sql.Append(
                    @" AND ((NOT R.DataPresConsegna IS NULL AND R.DataPresConsegna >= @DataPresuntaConsegnaDa AND R.DataPresConsegna <= @DataPresuntaConsegnaA)
                                    OR
                                   (R.DataPresConsegna IS NULL AND NOT R.DataPresConsegnaRichiesta IS NULL 
                                    AND R.DataPresConsegnaRichiesta >= @DataPresuntaConsegnaDa AND  R.DataPresConsegnaRichiesta <= @DataPresuntaConsegnaA)
                                  )");
            }

            // Runs with the full parameters collection, which includes the record-selection
            // parameters alongside the ones this batch references.
            db.ExecuteCommand(sql.ToString(), parameters);
            sql.Clear();
        }
    }
}
