/*
 * Builds a DistintaBaseInfo for the article code held in a DistintaBaseInfoParamEntity. It first
 * resolves the revision, then reads the bill-of-materials header, the article's lot, serial and
 * variant settings, the inspection-class acceptance deposit and the deposit flags in one SQL
 * query. When that query gives a valid row and a recalculation deposit is given, it also fills the
 * unit value according to the valuation type. When the query gives no valid row but
 * AlbeTorCommon.GetProdottiArticoli knows the article, it builds a non-bill-of-materials info from
 * the article data with fixed defaults.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using System.Text;

namespace Pellarex.DistintaBase
{
    public class DistintaBaseInfoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Returns DistintaBaseInfo for any name; ediName is not read.
        /// </summary>
        protected override Type GetEDIType(string ediName)
        {
            return typeof(DistintaBaseInfo);
        }

        /// <summary>
        /// The parameter entity type is fixed; EDIParam is cast to it in CreateEDI.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(DistintaBaseInfoParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The explicit cast throws InvalidCastException if EDIParam holds another type.
            DistintaBaseInfoParamEntity iEDIParam = (DistintaBaseInfoParamEntity)EDIParam;

            DataParameters iParameters = new DataParameters();
            iParameters.Add(new DataParameter("CodDistinta", DataType.String, iEDIParam.Distinta));

            // A revision of 0 means none was requested; it is replaced by the article's own
            // revision when the article lookup succeeds. For example, 0 with an article on
            // revision 3 makes the query filter on revision 3.
            int iIdRevisione = iEDIParam.IdRevisione;

            // The same lookup result is reused below as the fallback source when no
            // bill-of-materials row is found.
            ProdottiArticoli iProdottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, iEDIParam.Distinta);

            if (iIdRevisione == 0 && iProdottiArticoli != null)
            {
                iIdRevisione = iProdottiArticoli.IdRevisione;
            }

            // Added only after the revision is resolved, so the query and the filter check below
            // see the final value.
            iParameters.Add(new DataParameter("IdRevisione", DataType.Int, iIdRevisione));

            DataDB iDataDB = DataDBFactory.DBCreate();

            StringBuilder iStringBuilder = new StringBuilder();

            // TOP 1 together with ORDER BY IdRevisione DESC returns the newest revision when no
            // revision filter is added.
            iStringBuilder.Append("SELECT TOP 1 DT.IdRevisione, AA.CodUnMisBase, DT.TipoValCostoPF, CodDistintaNeutra = ADV.CodArtBaseVariante, ");
            iStringBuilder.Append("DT.CodDepProvenienza, CodDepProvenienza_GestisceUbicazioni = D.GestisceUbicazioni, CodDepProvenienza_NumeroCoordinate = D.NumeroCoordinate, CodDepProvenienza_UbicazioniFacoltative = D.UbicazioniFacoltative, ");
            iStringBuilder.Append("DT.IdDistinta, DT.Provenienza, DT.QtaRapportoDistinta, ");
            iStringBuilder.Append("AA.GestitoLotti,");
            iStringBuilder.Append("AA.LottiAutomatici,");
            iStringBuilder.Append("AA.GeneraCodiceLottoPreSalvataggio, ");
            iStringBuilder.Append("AA.CodClasseNumerazioneLotti, ");
            iStringBuilder.Append("AA.GestitoMatricole, ");
            iStringBuilder.Append("AA.MatricoleAutomatiche, ");
            iStringBuilder.Append("AA.GeneraCodiceMatricolaPreSalvataggio, ");
            iStringBuilder.Append("AA.CodClasseNumerazioneMatricole, ");
            // ISNULL makes a missing variant flag or count read as 0 instead of null.
            iStringBuilder.Append("ISNULL(AA.GestitoVarianti,0) as GestitoVarianti, ");
            iStringBuilder.Append("ISNULL(AA.NrVarianti,0) as NrVarianti, ");
            iStringBuilder.Append("PL.CaricoAutomatico As LottiCaricoAutomatico, ");
            iStringBuilder.Append("PL.ScaricoAutomatico As LottiScaricoAutomatico, ");
            iStringBuilder.Append("PM.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            iStringBuilder.Append("PM.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            iStringBuilder.Append("AA.IdClasseCollaudo, CL.DepositoAccettazione, DepositoAccettazione_GestisceUbicazioni = DCL.GestisceUbicazioni, DepositoAccettazione_NumeroCoordinate = DCL.NumeroCoordinate, DepositoAccettazione_UbicazioniFacoltative = DCL.UbicazioniFacoltative, ");
            // Gives 1 only when the inspection class has at least one row with ControlloVersamento
            // = 1; otherwise the count is 0 and the flag is 0.
            iStringBuilder.Append("CASE WHEN CountQLTClasseCollaudiRighe > 0 THEN 1 ELSE 0 END AS UtilizzaDepositoAccettazione ");
            iStringBuilder.Append("FROM PRDDistintaTesta DT ");
            // Matches the header either on the variant's base article or on the article itself, so
            // a variant can pick up the bill of materials defined on its neutral base article.
            iStringBuilder.Append("INNER JOIN MAGArticoliDefinizioneVariante ADV ON DT.CodDistinta = ADV.CodArtBaseVariante OR DT.CodDistinta = ADV.CodArt ");
            iStringBuilder.Append("INNER JOIN MAGAnagraficaArticoli AA ON ADV.CodArt = AA.CodArt ");
            // The LEFT JOINs keep the row when the article has no numbering class, inspection
            // class or deposit; the missing columns come back null.
            iStringBuilder.Append("LEFT JOIN MAGParametriLotti PL ON AA.CodClasseNumerazioneLotti = PL.CodClasse ");
            iStringBuilder.Append("LEFT JOIN MAGParametriMatricole PM ON AA.CodClasseNumerazioneMatricole = PM.CodClasse ");
            iStringBuilder.Append("LEFT JOIN QLTClasseCollaudiTesta CL ON AA.IdClasseCollaudo = CL.IdClasseCollaudo ");
            iStringBuilder.Append("LEFT JOIN MAGDepositi D ON DT.CodDepProvenienza = D.CodDep ");
            iStringBuilder.Append("LEFT JOIN MAGDepositi DCL ON CL.DepositoAccettazione = DCL.CodDep ");
            // OUTER APPLY always yields one row. With no inspection class the WHERE matches
            // nothing and COUNT returns 0.
            iStringBuilder.Append(@"OUTER APPLY
                        (
                            SELECT COUNT(IdClasseCollaudo) As CountQLTClasseCollaudiRighe
                            FROM QLTClasseCollaudiRighe R
                            WHERE R.IdClasseCollaudo = CL.IdClasseCollaudo AND ControlloVersamento = 1
                        ) QLTR ");
            // Filters on the article code, not on DT.CodDistinta, so both join paths above are
            // kept for that article.
            iStringBuilder.Append("WHERE AA.CodArt = CAST(@CodDistinta AS VARCHAR(50))");

            // Reads back the resolved revision. When it is still 0, no filter is added and the
            // newest revision wins.
            if ((int)iParameters.FindByName("IdRevisione").Value != 0)
            {
                iStringBuilder.Append(" AND DT.IdRevisione = @IdRevisione ");
            }

            iStringBuilder.Append("ORDER BY DT.IdRevisione DESC");

            DistintaBaseInfo iDistintaBaseInfo = iDataDB.ExecuteRead<DistintaBaseInfo>(iStringBuilder.ToString(), iParameters);

            // A valid row means a real bill of materials was found.
            if (iDistintaBaseInfo.IsValid)
            {
                iDistintaBaseInfo.IsDistintaBase = true;

                // The unit value is recalculated only when a deposit is given; otherwise
                // ValoreUnitario stays as read.
                if (!string.IsNullOrWhiteSpace(iEDIParam.DepositoRicalcoloValoreUnitario))
                {
                    ArticoloMagazzinoDataLayer iArticoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

                    // Average cost and last cost work per warehouse and date, so the deposit is
                    // mapped to its warehouse first.
                    string iMagazzino = iArticoloMagazzinoDataLayer.GetMagazzino(iEDIParam.DepositoRicalcoloValoreUnitario);

                   // Valuation types not listed here leave ValoreUnitario unchanged.
                   switch (iDistintaBaseInfo.TipoValorizzazioneProdottoFinito)
                   {
                        case TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard:
                            iDistintaBaseInfo.ValoreUnitario = iArticoloMagazzinoDataLayer.CostoStandard(iEDIParam.Distinta);
                            break;
                        case TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio:
                            iDistintaBaseInfo.ValoreUnitario = iArticoloMagazzinoDataLayer.CostoMedio(iEDIParam.Distinta, iMagazzino, iEDIParam.DataCalcolo);
                            break;
                        case TipoValorizzazioneProdottoFinitoSemilavorati.CostoAcquisto:
                            iDistintaBaseInfo.ValoreUnitario = iArticoloMagazzinoDataLayer.CostoAcquisto(iEDIParam.Distinta);
                            break;
                        case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto:
                            iDistintaBaseInfo.ValoreUnitario = iArticoloMagazzinoDataLayer.UltimoCosto(iEDIParam.Distinta, iMagazzino, iEDIParam.DataCalcolo);
                            break;
                    }
                }
            }
            else if (iProdottiArticoli != null)
            {
                // Fallback for an article that exists but has no bill-of-materials row. It uses
                // revision 1, a quantity ratio of 1, IdDistinta 0, standard provenance and no
                // valuation, and copies the other fields from the article.
                iDistintaBaseInfo.IsDistintaBase = false;
                iDistintaBaseInfo.IdRevisione = 1;
                iDistintaBaseInfo.UnitaMisura = iProdottiArticoli.UnitaMisuraBase;
                iDistintaBaseInfo.TipoValorizzazioneProdottoFinito = TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno;
                iDistintaBaseInfo.DistintaNeutra = iProdottiArticoli.ArticoloBaseVariante;
                iDistintaBaseInfo.IdDistinta = 0;
                iDistintaBaseInfo.Provenienza = TipoProvenienza.Standard;
                iDistintaBaseInfo.QuantitaRapportoDistinta = 1;
                iDistintaBaseInfo.GestitoLotti = iProdottiArticoli.GestitoLotti;
                iDistintaBaseInfo.LottiAutomatici = iProdottiArticoli.LottiAutomatici;
                iDistintaBaseInfo.GeneraCodiceLottoPreSalvataggio = iProdottiArticoli.GeneraCodiceLottoPreSalvataggio;
                iDistintaBaseInfo.ClasseNumerazioneLotti = iProdottiArticoli.ClasseNumerazioneLotti;
                iDistintaBaseInfo.GestitoMatricole = iProdottiArticoli.GestitoMatricole;
                iDistintaBaseInfo.MatricoleAutomatiche = iProdottiArticoli.MatricoleAutomatiche;
                iDistintaBaseInfo.GeneraCodiceMatricolaPreSalvataggio = iProdottiArticoli.GeneraCodiceMatricolaPreSalvataggio;
                iDistintaBaseInfo.ClasseNumerazioneMatricole = iProdottiArticoli.ClasseNumerazioneMatricole;
                iDistintaBaseInfo.GestitoVarianti = iProdottiArticoli.GestitoVarianti;
                iDistintaBaseInfo.NumeroVarianti = iProdottiArticoli.NumeroVarianti;

                // The query row that would have carried the automatic load and unload flags is
                // missing here, so they are looked up by the article's numbering class.
                ParametriLotti iParametriLotti = AlbeTorCommon.GetParametriLottiMatricole<ParametriLotti>(AlbeTor, TipoDettaglio.Lotti, iProdottiArticoli.ClasseNumerazioneLotti);
                iDistintaBaseInfo.LottiCaricoAutomatico = iParametriLotti.CaricoAutomatico;
                iDistintaBaseInfo.LottiScaricoAutomatico = iParametriLotti.ScaricoAutomatico;

                ParametriMatricole iParametriMatricole = AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>(AlbeTor, TipoDettaglio.Matricole, iProdottiArticoli.ClasseNumerazioneMatricole);
                iDistintaBaseInfo.MatricoleCaricoAutomatico = iParametriMatricole.CaricoAutomatico;
                iDistintaBaseInfo.MatricoleScaricoAutomatico = iParametriMatricole.ScaricoAutomatico;

                // Marked valid so the article can be used as a plain article even without a bill
                // of materials.
                iDistintaBaseInfo.IsValid = true;

                // Only one of the two is copied. With the inspection-report module enabled the
                // inspection class is set; otherwise the origin deposit is set.
                if (LicenseHelper.IsEnabled(ModuliGestionali.RapportoDiCollaudo))
                {
                    iDistintaBaseInfo.IdClasseCollaudo = iProdottiArticoli.IdClasseCollaudo;
                }
                else
                {
                    iDistintaBaseInfo.Deposito = iProdottiArticoli.DepositoProvenienza;
                }
            }

            // When neither a row nor the article is found, the query result is returned as read.
            return iDistintaBaseInfo;
        }
    }
}
