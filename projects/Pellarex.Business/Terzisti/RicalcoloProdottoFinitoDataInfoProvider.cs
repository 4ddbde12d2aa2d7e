/*
 * Computes unit values for a finished-product document row and, depending on the criterion, for
 * its component rows, and returns them in a RicalcoloProdottoFinitoResult. CreateEDI reads its
 * input from EDIParam and the company-level ValorizzaAConsuntivo flag. It then either prices the
 * finished product directly through the DistintaBaseDataLayer or builds one row per component. In
 * the second case, CalcolaValoreUnitarioProdottoFinitoCriterioComplesso turns the component rows
 * into a weighted total and adds cost sums chosen by the valuation type. Three private helpers
 * compute those cost sums with parameterised SQL queries, each against a freshly created DataDB.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Terzisti
{
    /// <summary>
    /// Whatever EDI name is requested, the provider builds the same result type. Its input comes
    /// only from EDIParam and from the company parameters reached through AlbeTor.
    /// </summary>
    public class RicalcoloProdottoFinitoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The requested name is ignored; every name maps to RicalcoloProdottoFinitoResult.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RicalcoloProdottoFinitoResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Expects EDIParam to be a RicalcoloProdottoFinitoParamEntity, otherwise the cast yields
        /// null and the first property access throws. When ElementiProdottoFinito is null or empty,
        /// the method returns a result with no rows.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            RicalcoloProdottoFinitoResult result = new RicalcoloProdottoFinitoResult();
            RicalcoloProdottoFinitoParamEntity parametriRicalcoloProdottoFinito = EDIParam as RicalcoloProdottoFinitoParamEntity;
            // Read once per call, so the same choice applies to every component row below.
            bool valorizzaAConsuntivo = AlbeTorCommon.GetParametriAziendaTerzisti(this.AlbeTor).ValorizzaAConsuntivo;

            if (parametriRicalcoloProdottoFinito.ElementiProdottoFinito != null &&
                parametriRicalcoloProdottoFinito.ElementiProdottoFinito.Count > 0)
            {
                // One of the elements must carry IdRigaProdottoFinito, otherwise First throws.
                // That element's QuantitaUnitaria later serves as the divisor for each component's
                // share.
                decimal quantitaUnitaria = parametriRicalcoloProdottoFinito.ElementiProdottoFinito.Where(a => a.IdRigaElemento == parametriRicalcoloProdottoFinito.IdRigaProdottoFinito).First().QuantitaUnitaria;
                ValoreUnitarioRiga valoreUnitarioRiga = new ValoreUnitarioRiga();
                valoreUnitarioRiga.IdRiga = parametriRicalcoloProdottoFinito.IdRigaProdottoFinito;

                DistintaBaseDataLayer dataLayer = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");

                // A complex criterion means the finished product is valued from its components.
                // Any other criterion prices it directly in the else branch.
                if (dataLayer.CriterioComplesso(parametriRicalcoloProdottoFinito.CriterioValorizzazioneProdottoFinito))
                {
                    // Every element except the finished-product row gets its own
                    // ValoreUnitarioRiga, added to the result in input order.
                    foreach (ElementoProdottoFinito elementoProdottoFinito in parametriRicalcoloProdottoFinito.ElementiProdottoFinito.Where(a => a.IdRigaElemento != parametriRicalcoloProdottoFinito.IdRigaProdottoFinito))
                    {
                        ValoreUnitarioRiga valoreUnitarioRigaElemento = new ValoreUnitarioRiga();
                        valoreUnitarioRigaElemento.IdRiga = elementoProdottoFinito.IdRigaElemento;
                        valoreUnitarioRigaElemento.TipoRiga = elementoProdottoFinito.TipoRiga;
                        valoreUnitarioRigaElemento.TipoRigaLegameDistintaBase = elementoProdottoFinito.TipoRigaLegameDistintaBase;
                        valoreUnitarioRigaElemento.QuantitaUnitaria = elementoProdottoFinito.QuantitaUnitaria;

                        // Rows are re-priced from the data layer only when the flag is set and the
                        // row is not Giacenza. Giacenza rows, and all rows when the flag is off,
                        // keep the ValoreUnitario supplied in the input.
                        if (valorizzaAConsuntivo)
                        {
                            if (elementoProdottoFinito.TipoRiga != TipoRigaDocumento.Giacenza)
                            {
                                // A Semilavorato whose own criterion is complex is valued with its
                                // revision, the validity-date setting and the scrap-percentage
                                // setting. Every other row is priced like a raw material, by code,
                                // deposit, date and criterion.
                                if (elementoProdottoFinito.TipoRigaLegameDistintaBase == TipoRigaLegameDistintaBase.Semilavorato && dataLayer.CriterioComplesso(elementoProdottoFinito.CriterioValorizzazioneElemento))
                                {
                                    valoreUnitarioRigaElemento.ValoreUnitario = dataLayer.GetValoreSemilavorato(elementoProdottoFinito.CodiceElemento, elementoProdottoFinito.IdRevisione, parametriRicalcoloProdottoFinito.DataRegistrazione, elementoProdottoFinito.CriterioValorizzazioneElemento, parametriRicalcoloProdottoFinito.ConsideraDateValidita, parametriRicalcoloProdottoFinito.ConsideraPercentualiDiScarto, elementoProdottoFinito.Deposito);
                                }
                                else
                                {
                                    valoreUnitarioRigaElemento.ValoreUnitario = dataLayer.GetValoreMateriaPrima(elementoProdottoFinito.CodiceElemento, elementoProdottoFinito.Deposito, parametriRicalcoloProdottoFinito.DataRegistrazione, elementoProdottoFinito.CriterioValorizzazioneElemento);
                                }
                            }
                            else
                            {
                                valoreUnitarioRigaElemento.ValoreUnitario = elementoProdottoFinito.ValoreUnitario;
                            }
                        }
                        else
                        {
                            valoreUnitarioRigaElemento.ValoreUnitario = elementoProdottoFinito.ValoreUnitario;
                        }

                        // The component rows must be in the result before the call below, because
                        // that calculation reads them back from result.ValoriUnitariRighe.
                        result.ValoriUnitariRighe.Add(valoreUnitarioRigaElemento);
                    }

                    // The computed total becomes the unit value of the finished-product row
                    // itself.
                    valoreUnitarioRiga.ValoreUnitario = CalcolaValoreUnitarioProdottoFinitoCriterioComplesso(quantitaUnitaria, result, parametriRicalcoloProdottoFinito.CriterioValorizzazioneProdottoFinito);
                }
                else
                {
                    // In this branch no component rows are added, so the result holds only the
                    // finished-product row, priced by product code, deposit and date.
                    valoreUnitarioRiga.ValoreUnitario = dataLayer.GetValoreMateriaPrima(parametriRicalcoloProdottoFinito.ProdottoFinito,
                        parametriRicalcoloProdottoFinito.Deposito,
                        parametriRicalcoloProdottoFinito.DataRegistrazione,
                        parametriRicalcoloProdottoFinito.CriterioValorizzazioneProdottoFinito);
                }

                // In both branches the finished-product row is added last, after any component
                // rows.
                result.ValoriUnitariRighe.Add(valoreUnitarioRiga);
            }

            return result;
        }

        /// <summary>
        /// First builds two weighted sums over the component rows already in result, one for
        /// non-Testo rows and one for Testo rows. The switch then picks which of these sums to use
        /// and which database cost totals to add. A valuation type not listed in the switch returns
        /// 0.
        /// </summary>
        private decimal CalcolaValoreUnitarioProdottoFinitoCriterioComplesso(decimal quantitaProdottoFinito, RicalcoloProdottoFinitoResult result, TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione)
        {
            decimal valoreUnitarioCalcolato = 0;
            decimal valoreTotaleCostiMateriePrime = 0;
            decimal valoreTotaleCostiSemilavorati = 0;

            // A zero quantity is treated as one, so the per-unit shares below never divide by
            // zero.
            if (quantitaProdottoFinito == decimal.Zero)
                quantitaProdottoFinito = decimal.One;

            // The parameters are read again from EDIParam to get the finished-product row id, the
            // product code and the bill revision.
            RicalcoloProdottoFinitoParamEntity parametriRicalcoloProdottoFinito = EDIParam as RicalcoloProdottoFinitoParamEntity;

            // Each non-Testo row adds its value times its share of the product quantity. For
            // example, with a product quantity of 2, a row valued at 10 with quantity 4
            // contributes 10 * (4 / 2) = 20.
            valoreTotaleCostiMateriePrime = result.ValoriUnitariRighe.Where(a => a.IdRiga != parametriRicalcoloProdottoFinito.IdRigaProdottoFinito && a.TipoRiga != TipoRigaDocumento.Testo).
                                Sum(a => a.ValoreUnitario * (a.QuantitaUnitaria / quantitaProdottoFinito));

            // Testo rows are summed with the same weighting, but into a separate total that only
            // some valuation types include.
            valoreTotaleCostiSemilavorati = result.ValoriUnitariRighe.Where(a => a.IdRiga != parametriRicalcoloProdottoFinito.IdRigaProdottoFinito && a.TipoRiga == TipoRigaDocumento.Testo).
                                Sum(a => a.ValoreUnitario * (a.QuantitaUnitaria / quantitaProdottoFinito));

            // Each helper call below runs its own query, so types that combine several totals hit
            // the database once per total they add.
            switch (tipoValorizzazione)
            {
                case TipoValorizzazioneProdottoFinitoSemilavorati.SemilavoratiDallaDistintaBase:
                    // Only the non-Testo row total is used; the Testo total and all database costs
                    // are left out.
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime;
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.SemilavoratiDalRifornimento:
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime + valoreTotaleCostiSemilavorati;
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.SemilavoratiDistintaBaseCostiAggiuntivi:
                    // Adds the summed CostoUnit of the TipoFiglio 5 links for the product and
                    // revision. Unlike the row totals, this sum is not scaled by quantity.
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime + GetValoreTotaleCostiProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.SemilavoratiDistintaBaseFasi:
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime + valoreTotaleCostiSemilavorati +
                        GetValoreTotaleCostiProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase) +
                        GetValoreTotaleFasiInterneProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase) +
                        GetValoreTotaleFasiAttrezzaggioProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase);
                    break;
                // Uses both row totals and the link costs, but no phase costs.
                case TipoValorizzazioneProdottoFinitoSemilavorati.TutteLeRigheRifornimentoEaggiuntivi:
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime + valoreTotaleCostiSemilavorati +
                        GetValoreTotaleCostiProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.SemilavoratiDallaCostiAggiuntivi:
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime +
                        GetValoreTotaleFasiInterneProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase) +
                        GetValoreTotaleFasiAttrezzaggioProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.SemilavoratiDaRigheRifornimentoEfasi:
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime + valoreTotaleCostiSemilavorati +
                        GetValoreTotaleFasiInterneProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase) +
                        GetValoreTotaleFasiAttrezzaggioProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.SemilavoratiDaCostiAggiuntiviEfasi:
                    valoreUnitarioCalcolato = valoreTotaleCostiMateriePrime +
                        GetValoreTotaleCostiProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase) +
                        GetValoreTotaleFasiInterneProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase) +
                        GetValoreTotaleFasiAttrezzaggioProdottoFinito(parametriRicalcoloProdottoFinito.ProdottoFinito, parametriRicalcoloProdottoFinito.IdRevisioneDistintaBase);
                    break;
            }

            return valoreUnitarioCalcolato;
        }

        /// <summary>
        /// Sums CostoUnit over PRDDistintaLegami rows whose parent is the product and which are
        /// valid at the given revision. A row counts if it started at or before idRevisione and is
        /// either open-ended (fine 0) or ends after it. For example, with idRevisione 3, a row with
        /// IdRevisione 2 and fine 4 counts, while one with fine 3 does not.
        /// </summary>
        private decimal GetValoreTotaleCostiProdottoFinito(string prodottoFinito, int idRevisione)
        {
            decimal result = 0;
            DataTable dataTable = new DataTable();
            // Each helper creates its own DataDB through the factory, so no connection is shared
            // between the cost queries.
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();

            // Product and revision are bound as parameters rather than written into the SQL text.
            parameters.Add(new DataParameter("@Distinta", DataType.String, prodottoFinito));
            parameters.Add(new DataParameter("@IdRevisione", DataType.Int, idRevisione));

            sb.Append("SELECT ValoreTotale = SUM(CostoUnit) FROM PRDDistintaLegami ");
            sb.Append("WHERE CodPadre = @Distinta AND IdRevisione <= @IdRevisione AND ");
            sb.Append("(IdRevisioneFineValidita = 0 OR IdRevisioneFineValidita > @IdRevisione) AND ");
            sb.Append("TipoFiglio = 5");

            db.ExecuteRead(dataTable, sb.ToString(), parameters);

            // An aggregate with no GROUP BY yields a single row even when nothing matches, so
            // normally only that row is read.
            if (dataTable.Rows.Count > 0)
            {
                result = DataTableHelper.GetField<decimal>(dataTable.Rows[0], "ValoreTotale");
            }

            return result;
        }

        /// <summary>
        /// Sums the TipoFase 2 phases of the product that are valid at the given revision, joined
        /// to PRDFasi. When the phase has non-zero CostiOrari, each rate is multiplied by its time
        /// and divided by 3600. For example, CostoLav 36 with TempoLav 100 and no manpower cost
        /// gives 3600 / 3600 = 1. Otherwise CostoLav and CostoMan are simply added. Each value goes
        /// through dbo.STDArrotondaValoreMagazzino with argument 8 before summing.
        /// </summary>
        private decimal GetValoreTotaleFasiInterneProdottoFinito(string prodottoFinito, int idRevisione)
        {
            decimal result = 0;
            DataTable dataTable = new DataTable();
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Distinta", DataType.String, prodottoFinito));
            parameters.Add(new DataParameter("@IdRevisione", DataType.Int, idRevisione));

            sb.Append("SELECT ValoreTotale = SUM(CASE WHEN ISNULL(F.CostiOrari,0) <> 0 ");
            sb.Append("                                  THEN  dbo.STDArrotondaValoreMagazzino(8, (DF.CostoLav * DF.TempoLav + DF.CostoMan * DF.TempoMan) / 3600) ");
            sb.Append("                                  ELSE dbo.STDArrotondaValoreMagazzino(8, (DF.CostoLav + DF.CostoMan)) ");
            sb.Append("                          END) ");
            sb.Append("FROM PRDDistintaFasi DF ");
            sb.Append("INNER JOIN PRDFasi F ON DF.CodFase = F.CodFase ");
            sb.Append("WHERE CodPadre = @Distinta AND IdRevisione <= @IdRevisione AND ");
            sb.Append("(IdRevisioneFineValidita = 0 OR IdRevisioneFineValidita > @IdRevisione) AND ");
            sb.Append("DF.TipoFase = 2");

            db.ExecuteRead(dataTable, sb.ToString(), parameters);

            if (dataTable.Rows.Count > 0)
            {
                result = DataTableHelper.GetField<decimal>(dataTable.Rows[0], "ValoreTotale");
            }

            return result;
        }

        /// <summary>
        /// Uses the same formula and revision filter as the internal-phase query, but joins
        /// PRDFasiAttrezzaggio and keeps TipoFase 3. Changes to the cost expression should be made
        /// in both methods.
        /// </summary>
        private decimal GetValoreTotaleFasiAttrezzaggioProdottoFinito(string prodottoFinito, int idRevisione)
        {
            decimal result = 0;
            DataTable dataTable = new DataTable();
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Distinta", DataType.String, prodottoFinito));
            parameters.Add(new DataParameter("@IdRevisione", DataType.Int, idRevisione));

            sb.Append("SELECT ValoreTotale = SUM(CASE WHEN ISNULL(F.CostiOrari,0) <> 0 ");
            sb.Append("                                  THEN  dbo.STDArrotondaValoreMagazzino(8, (DF.CostoLav * DF.TempoLav + DF.CostoMan * DF.TempoMan) / 3600) ");
            sb.Append("                                  ELSE dbo.STDArrotondaValoreMagazzino(8, (DF.CostoLav + DF.CostoMan)) ");
            sb.Append("                          END) ");
            sb.Append("FROM PRDDistintaFasi DF ");
            sb.Append("INNER JOIN PRDFasiAttrezzaggio F ON DF.CodFase = F.CodFase ");
            sb.Append("WHERE CodPadre = @Distinta AND IdRevisione <= @IdRevisione AND ");
            sb.Append("(IdRevisioneFineValidita = 0 OR IdRevisioneFineValidita > @IdRevisione) AND ");
            sb.Append("DF.TipoFase = 3");

            db.ExecuteRead(dataTable, sb.ToString(), parameters);

            if (dataTable.Rows.Count > 0)
            {
                // The summed value is read from the single aggregate row by its alias ValoreTotale
                // and returned as the setup-phase total.
                result = DataTableHelper.GetField<decimal>(dataTable.Rows[0], "ValoreTotale");
            }

            return result;
        }
    }
}
