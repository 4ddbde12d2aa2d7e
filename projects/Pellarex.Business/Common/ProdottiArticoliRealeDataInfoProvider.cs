/*
 * Finds the real article generated from a variant base that matches the requested variant codes.
 * It reads a ProdottiParamEntity from EDIParam and binds the base code and five variant codes. It
 * then reads the distinct layouts of parameter ids used by the base's generated articles. Only
 * when exactly one layout exists are its five ids bound and the full article query run, matching
 * each slot's code to the variant requested for that id. In every other case an empty
 * ProdottiArticoli is returned.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.Common
{
    public class ProdottiArticoliRealeDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiArticoli);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            // CreateEDI casts EDIParam to this type to get the base and variant codes.
            return typeof(ProdottiParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // With as, an EDIParam of another type gives null, and the first use of parAnag below
            // then throws NullReferenceException.
            ProdottiParamEntity parAnag = EDIParam as ProdottiParamEntity;

            // A new collection is built, so the provider's own Parameters are not sent. The same
            // collection serves both queries: it has six values for the layout query and eleven
            // for the article query.
            DataParameters parameters = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            // All five variant codes are bound whether or not the base uses that many parameters.
            // Their positions follow the parameter ids found below, not the article's slot order.
            parameters.Add(new DataParameter("@CodArtBaseVariante", DataType.String, parAnag.ProdottoBaseVariante));
            parameters.Add(new DataParameter("@Variante1", DataType.String, parAnag.Variante1));
            parameters.Add(new DataParameter("@Variante2", DataType.String, parAnag.Variante2));
            parameters.Add(new DataParameter("@Variante3", DataType.String, parAnag.Variante3));
            parameters.Add(new DataParameter("@Variante4", DataType.String, parAnag.Variante4));
            parameters.Add(new DataParameter("@Variante5", DataType.String, parAnag.Variante5));

            StringBuilder query = new StringBuilder();
            // DISTINCT folds generated articles that share the same id in each of the five slots,
            // so each row is one distinct ordering of parameter ids.
            query.Append("SELECT DISTINCT Parametro1 = ADV.Parametro1, Parametro2 = ADV.Parametro2, Parametro3 = ADV.Parametro3, Parametro4 = ADV.Parametro4, Parametro5 = ADV.Parametro5 ");
            query.Append("FROM MAGArticoliDefinizioneVariante ADV ");
            query.Append("WHERE ADV.CodArtBaseVariante = @CodArtBaseVariante ");
            // Definitions without a real article code, whether NULL or empty, do not count toward
            // the layout.
            query.Append("AND ISNULL(ADV.CodArt, '') <> '' ");
            DataTable dataTableParametri = new DataTable();
            db.ExecuteRead(dataTableParametri, query.ToString(), parameters);

            // Zero rows means the base has no generated article, and two or more means the slot
            // order is ambiguous. For example, if one article has Parametro1 = 1 and Parametro2 =
            // 2 while another has Parametro1 = 2 and Parametro2 = 1, two rows come back and the
            // method returns an empty entity.
            if (dataTableParametri.Rows.Count == 1)
            {
                DataTableHelper.GetField<Int16>(dataTableParametri.Rows[0], "Parametro1");
                // The ids are read as Int16 from the single layout row and bound as Int.
                // @ParametroN is the id in slot N of that layout, which the CASE tests below map
                // to @VarianteN.
                parameters.Add(new DataParameter("@Parametro1", DataType.Int, DataTableHelper.GetField<Int16>(dataTableParametri.Rows[0], "Parametro1")));
                parameters.Add(new DataParameter("@Parametro2", DataType.Int, DataTableHelper.GetField<Int16>(dataTableParametri.Rows[0], "Parametro2")));
                parameters.Add(new DataParameter("@Parametro3", DataType.Int, DataTableHelper.GetField<Int16>(dataTableParametri.Rows[0], "Parametro3")));
                parameters.Add(new DataParameter("@Parametro4", DataType.Int, DataTableHelper.GetField<Int16>(dataTableParametri.Rows[0], "Parametro4")));
                parameters.Add(new DataParameter("@Parametro5", DataType.Int, DataTableHelper.GetField<Int16>(dataTableParametri.Rows[0], "Parametro5")));

                // A new builder drops the layout query's text, while the parameter collection
                // keeps all eleven values for the article query.
                query = new StringBuilder();

            // The article registry columns come from MAGAnagraficaArticoli, and the
            // production-related ones from MAGArticoliProduzione.
            query.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, CodIva, MAGAnagraficaArticoli.FineValidita, TipoArticolo,");
            query.Append("CodUnMisVend, CodUnMisAcq, PrezzoVendita, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, CostoAcquisto,");
            query.Append("PercSconto1Acq, PercSconto2Acq, PercSconto3Acq, PercSconto4Acq, ScontoAValoreAcq, CodCatScontoArt, CodCatScontoArtFornitore,");
            query.Append("CodContoVend, CodContoAcq, CodCatProvvArt, CodStat, CodContoANAVenComDefault, CodContoANAAcqComDefault, CodCausaleANAVenComDefault,");
            query.Append("CodCausaleANAAcqComDefault, CodCdcVen, CodCdcAcq, CodSottoCdcVen, CodSottoCdcAcq, CodContoANACdcVen, CodContoANACdcAcq,");
            query.Append("EsplodiNoteInAutomatico, NonStampareNoteEsplose, FattoreConversioneVariabile, IdFornitore, IdUltFornitore, CodLineaProdotto, CodContoANAVenComDefault, CodContoANAAcqComDefault,");
            query.Append("TipoArticoloProduzione, PesoNetto, PesoLordo, Cubaggio, SoggettoContributoRAEE, NrColli, NrPezziPerCollo, CodMerc, CodFamiglia, CodClasse, CodNatura, CodMarca,");
            query.Append("CodModello, CodReparto, CodCategoriaVal, FlagSoggettoConai, CodMaterialeConai,IdTipologiaConai, CodDepProvenienza, CodDepTerzista,SoggettoContributoRAEE, NoMagazzino,");
            query.Append("GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, CodClasseNumerazioneLotti,");
            query.Append("GestitoMatricole, MatricoleAutomatiche, MatricolaEsterna, MatricolaEsternaObbligatoria, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, GestitoVarianti, NrVarianti,");
            query.Append("Provenienza, TipoValorizzazione, PercSfrido, SoggettoARitenutaAccontoAttiva, EscludidaProvvigioni, ");
            // Combined with the WHERE on ADV.CodArtBaseVariante below, this flag is 1 for every
            // returned row whenever the base code is not empty.
            query.Append("ArticoloGeneratoDaBaseVariante = CASE WHEN ISNULL(ADV.CodArtBaseVariante,'') <> '' THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END, MAGAnagraficaArticoli.IdRevisione, ");
            query.Append("CodArtBaseVariante = ADV.CodArtBaseVariante, ");
            // For each slot, the article's separator, parameter id and variant code are returned,
            // so the caller receives the article's own slot layout.
            query.Append("Separatore1 = ADV.Separatore1, Parametro1 = ADV.Parametro1, CodVarianteParametro1 = ADV.CodVarianteParametro1, ");
            query.Append("Separatore2 = ADV.Separatore2, Parametro2 = ADV.Parametro2, CodVarianteParametro2 = ADV.CodVarianteParametro2, ");
            query.Append("Separatore3 = ADV.Separatore3, Parametro3 = ADV.Parametro3, CodVarianteParametro3 = ADV.CodVarianteParametro3, ");
            query.Append("Separatore4 = ADV.Separatore4, Parametro4 = ADV.Parametro4, CodVarianteParametro4 = ADV.CodVarianteParametro4, ");
            query.Append("Separatore5 = ADV.Separatore5, Parametro5 = ADV.Parametro5, CodVarianteParametro5 = ADV.CodVarianteParametro5, ");
            query.Append("Separatore6 = ADV.Separatore6, CodFamigliaAttributo, IdClasseCollaudo ");
                // The production join is a LEFT JOIN, so an article without a production row still
                // matches, with those columns null.
                query.Append("FROM MAGAnagraficaArticoli ");
                query.Append("LEFT JOIN MAGArticoliProduzione ON MAGAnagraficaArticoli.CodArt = MAGArticoliProduzione.CodArt ");
                // Because the WHERE clause tests ADV columns, articles with no definition row are
                // dropped, and only variants generated from the requested base can be returned.
                query.Append("LEFT JOIN MAGArticoliDefinizioneVariante ADV ON MAGAnagraficaArticoli.CodArt = ADV.CodArt ");
                query.Append("WHERE ADV.CodArtBaseVariante = @CodArtBaseVariante AND ");
                // Each of the article's five parameter slots must hold the value given for that
                // slot's parameter id, wherever that id sits in the base's order. For example, if
                // the article's Parametro1 equals @Parametro3, its CodVarianteParametro1 must
                // equal @Variante3. A missing code compares as ''. If a non-NULL slot id equals
                // none of the five, CASE yields NULL and the row does not match; a NULL slot id
                // expects ''. If two ids are equal, the
                // first WHEN wins.
                query.Append("ISNULL(ADV.CodVarianteParametro1, '') = CASE WHEN ADV.Parametro1 = @Parametro1 THEN @Variante1 ");
                query.Append("                                             WHEN ADV.Parametro1 = @Parametro2 THEN @Variante2 ");
                query.Append("                                             WHEN ADV.Parametro1 = @Parametro3 THEN @Variante3 ");
                query.Append("                                             WHEN ADV.Parametro1 = @Parametro4 THEN @Variante4 ");
                query.Append("                                             WHEN ADV.Parametro1 = @Parametro5 THEN @Variante5 WHEN ADV.Parametro1 IS NULL THEN '' END AND ");
                query.Append("ISNULL(ADV.CodVarianteParametro2, '') = CASE WHEN ADV.Parametro2 = @Parametro1 THEN @Variante1 ");
                query.Append("                                             WHEN ADV.Parametro2 = @Parametro2 THEN @Variante2 ");
                query.Append("                                             WHEN ADV.Parametro2 = @Parametro3 THEN @Variante3 ");
                query.Append("                                             WHEN ADV.Parametro2 = @Parametro4 THEN @Variante4 ");
                query.Append("                                             WHEN ADV.Parametro2 = @Parametro5 THEN @Variante5 WHEN ADV.Parametro2 IS NULL THEN '' END AND ");
              query.Append("ISNULL(ADV.CodVarianteParametro3, '') = CASE WHEN ADV.Parametro3 = @Parametro1 THEN @Variante1 ");
               query.Append("                                             WHEN ADV.Parametro3 = @Parametro2 THEN @Variante2 ");
               query.Append("                                             WHEN ADV.Parametro3 = @Parametro3 THEN @Variante3 ");
               query.Append("                                             WHEN ADV.Parametro3 = @Parametro4 THEN @Variante4 ");
               query.Append("                                             WHEN ADV.Parametro3 = @Parametro5 THEN @Variante5 WHEN ADV.Parametro3 IS NULL THEN '' END AND ");
               query.Append("ISNULL(ADV.CodVarianteParametro4, '') = CASE WHEN ADV.Parametro4 = @Parametro1 THEN @Variante1 ");
               query.Append("                                             WHEN ADV.Parametro4 = @Parametro2 THEN @Variante2 ");
              query.Append("                                             WHEN ADV.Parametro4 = @Parametro3 THEN @Variante3 ");
              query.Append("                                             WHEN ADV.Parametro4 = @Parametro4 THEN @Variante4 ");
             query.Append("                                             WHEN ADV.Parametro4 = @Parametro5 THEN @Variante5 WHEN ADV.Parametro4 IS NULL THEN '' END AND ");
              query.Append("ISNULL(ADV.CodVarianteParametro5, '') = CASE WHEN ADV.Parametro5 = @Parametro1 THEN @Variante1 ");
              query.Append("                                             WHEN ADV.Parametro5 = @Parametro2 THEN @Variante2 ");
              query.Append("                                             WHEN ADV.Parametro5 = @Parametro3 THEN @Variante3 ");
              query.Append("                                             WHEN ADV.Parametro5 = @Parametro4 THEN @Variante4 ");

                // The fifth test ends without AND and closes the WHERE clause.
                query.Append("                                             WHEN ADV.Parametro5 = @Parametro5 THEN @Variante5 WHEN ADV.Parametro5 IS NULL THEN '' END ");
                // The matching article is returned from inside the if. If several articles satisfy
                // every slot, which one fills the result depends on ExecuteRead.
                return db.ExecuteRead<ProdottiArticoli>(query.ToString(), parameters);
        }
            // This is reached when the layout count is not exactly one. The caller gets a new,
            // unfilled ProdottiArticoli rather than null.
            return new ProdottiArticoli();
        }
        #endregion
    }
}
