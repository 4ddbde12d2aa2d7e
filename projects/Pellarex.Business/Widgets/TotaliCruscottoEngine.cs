/*
 * Sums the availability columns of the table named by the entity's DisponibilitaArticoli, for one
 * item or for every item, and turns that single result row into display rows. Disponibile and
 * Giacenza are always shown. Each commitment or order row depends on a module licence, and most
 * also need CalcolaPresunto. Two derived totals, Vendibile and Pres. Disp., are always added last.
 * Rows go to the widget through AddRow, while Action itself hands back an empty ResultEntity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Widget with availability, stock, commitment and order totals. The commitment and order rows
    /// are shown per licensed module.
    /// </summary>
    public class TotaliCruscottoEngine : WidgetEngineBase
    {
        //==================================================================
        //  costruttore
        //==================================================================

        protected TotaliCruscottoEngine(string itemName) : base(itemName) { }

        //==================================================================
        //  proprietà
        //==================================================================

        protected TotaliCruscottoEntity Entity
        {
            get { return (TotaliCruscottoEntity)mEntity; }
        }

        #region metodi override
        /// <summary>
        /// Only "ReadData" reads and adds rows. Any other name gets the same empty ResultEntity,
        /// and nothing goes to the base class.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "ReadData")
            {
                // The query is built, run and read within this one call, so no connection or table
                // outlives it.
                DataDB dataDB = DataDBFactory.DBCreate();
                StringBuilder sqlSelect = new StringBuilder();
                DataTable dt = new DataTable();
                // Each SUM is aliased as Totale plus the column name. The GetField calls below
                // look up these aliases by string, so renaming one here means renaming its read as
                // well.
                sqlSelect.Append("SELECT SUM(QtaDisponibile) AS TotaleDisponibile, ");
                sqlSelect.Append("SUM(QtaGiacenza) AS TotaleGiacenza, ");
                sqlSelect.Append("SUM(QtaImpegnatoCliente) AS TotaleImpegnatoCliente, ");
                sqlSelect.Append("SUM(QtaImpegnatoProduzione) AS TotaleImpegnatoProduzione, ");
                sqlSelect.Append("SUM(QtaImpegnatoTerzista) AS TotaleImpegnatoTerzista, ");
                sqlSelect.Append("SUM(QtaOrdinatoFornitore) AS TotaleOrdinatoFornitore, ");
                sqlSelect.Append("SUM(QtaOrdinatoRDA) AS TotaleOrdinatoRDA, ");
                sqlSelect.Append("SUM(QtaOrdinatoProduzione) AS TotaleOrdinatoProduzione, ");
                sqlSelect.Append("SUM(QtaOrdinatoTerzista) AS TotaleOrdinatoTerzista, ");
                sqlSelect.Append("SUM(QtaImpegnatoPressoTerzista) AS TotaleImpegnatoPressoTerzista, ");
                sqlSelect.Append("SUM(QtaImpegnatoPressoProduzione) AS TotaleImpegnatoPressoProduzione ");
                // The source table comes from the entity's DisponibilitaArticoli.
                sqlSelect.AppendFormat("FROM {0} ", Entity.DisponibilitaArticoli.TableName);
                // With no item code the sums cover every item in the table.
                if (!String.IsNullOrWhiteSpace(Entity.Articolo))
                {
                    // The WHERE clause and its parameter are added only in this branch, so the
                    // filtered and unfiltered queries differ only by this clause.
                    sqlSelect.Append("WHERE CodArt = @CodArt ");
                    dataDB.ExecuteRead(dt, sqlSelect.ToString(), new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                }
                else
                {
                    // No parameter is passed here because the SQL has no placeholder when no item
                    // is given.
                    dataDB.ExecuteRead(dt, sqlSelect.ToString());
                }
                // An aggregate with no GROUP BY always returns one row, so this only guards an
                // empty result.
                if (dt.Rows.Count > 0)
                {
                    // The current user's warehouse quantity format is fetched once, and every row
                    // below is shown with it, the two derived totals included.
                    Pellarex.EstroAF.FormatInfo quantityFormat = Pellarex.Common.CurrentUserContext.QuantitaMagazzino(UserContext.Current);
                    this.AddRow(new TextItem("Disponibile"), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleDisponibile"), quantityFormat.Name);
                    this.AddRow(new TextItem("Giacenza"), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleGiacenza"), quantityFormat.Name);
                    // Customer commitments need only the order management licence, not
                    // CalcolaPresunto.
                    if (EstroAF.LicenseHelper.IsEnabled((Pellarex.Enum.ModuliGestionali)Enum.ModuliGestionali.OrdiniCliente))
                    {
                        // Needs only the order management licence, so this row can appear even
                        // when CalcolaPresunto is off.
                        this.AddRow(new TextItem("Imp. Clienti"), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoCliente"), quantityFormat.Name);
                    }
                    // With the bill of materials licence but without CalcolaPresunto, this block
                    // adds no rows.
                    if (LicenseHelper.IsEnabled((Pellarex.Enum.ModuliGestionali)Enum.ModuliGestionali.DistintaBase))
                    {
                        if (Entity.CalcolaPresunto)
                        {
                            this.AddRow(new TextItem("Imp. Prod."), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoProduzione"), quantityFormat.Name);
                        }
                        if (Entity.CalcolaPresunto)
                        {
                            this.AddRow(new TextItem("Imp. P. Prod."), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoPressoProduzione"), quantityFormat.Name);
                        }
                    }
                    // With the subcontractor licence but without CalcolaPresunto, this block adds
                    // no rows.
                    if (LicenseHelper.IsEnabled((Pellarex.Enum.ModuliGestionali)Enum.ModuliGestionali.Terzisti))
                    {
                        if (Entity.CalcolaPresunto)
                        {
                            this.AddRow(new TextItem("Imp. Terz."), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoTerzista"), quantityFormat.Name);
                        }
                        if (Entity.CalcolaPresunto)
                        {
                            this.AddRow(new TextItem("Imp. P. Terz."), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoPressoTerzista"), quantityFormat.Name);
                        }
                    }
                    // Inside the procurement block, the supplier order row needs CalcolaPresunto,
                    // while the RDA/RDO row depends only on the licence and the company
                    // parameters.
                    if (LicenseHelper.IsEnabled((Enum.ModuliGestionali)Enum.ModuliGestionali.Acquisti))
                    {
                        if (Entity.CalcolaPresunto)
                        {
                            this.AddRow(new TextItem("Ord. Fornitore"), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoFornitore"), quantityFormat.Name);
                        }
                        // The warehouse company parameters are read only when the procurement
                        // licence is on.
                        Common.ParametriAziendaMagazzino params_ = Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
                        // One row covers both RDA and RDO, shown when either parameter is on.
                        if (params_.ConsideraRDA || params_.ConsideraRDO)
                        {
                            // Both parameter flags show the same TotaleOrdinatoRDA column, so
                            // turning on RDO alone still shows the RDA sum.
                            this.AddRow(new TextItem("Ord. RDA/RDO"), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoRDA"), quantityFormat.Name);
                        }
                    }
                    // Kept after the procurement block so that these rows follow the supplier
                    // order rows.
                    if (LicenseHelper.IsEnabled((Enum.ModuliGestionali)Enum.ModuliGestionali.Terzisti) && Entity.CalcolaPresunto)
                    {
                        // Needs both the subcontractor licence and CalcolaPresunto, the same test
                        // as the subcontractor block above, but the row is placed after the
                        // procurement rows.
                        this.AddRow(new TextItem("Ord. Terzista"), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoTerzista"), quantityFormat.Name);
                    }
                    if (LicenseHelper.IsEnabled((Enum.ModuliGestionali)Enum.ModuliGestionali.DistintaBase) && Entity.CalcolaPresunto)
                    {
                        this.AddRow(new TextItem("Ord. Prod."), DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoProduzione"), quantityFormat.Name);
                    }

                    // Both totals stay 0 unless CalcolaPresunto is set, and their rows are still
                    // added.
                    decimal totvendibile = 0;
                    // Decimal arithmetic here cannot lose fractional quantities, and both totals
                    // can come out negative when commitments exceed availability.
                    decimal totpresdisp = 0;

                    // These totals read every column directly, so the result for the same data
                    // does not change when a licence is turned off, even though that licence's
                    // rows are hidden.
                    if (Entity.CalcolaPresunto)
                    {
                        // Uses every commitment column whatever the licences show. Disponibile 100
                        // less customer 20 and production 10 gives 70.
                        totvendibile = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleDisponibile")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoCliente")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoProduzione")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoTerzista")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoPressoTerzista")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoPressoProduzione");

                        // Disponibile plus all orders, less all commitments. With 100 available,
                        // 30 ordered from a supplier and 30 committed, the result is 100.
                        totpresdisp = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleDisponibile")
                                                           + DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoFornitore")
                                                           + DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoRDA")
                                                           + DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoProduzione")
                                                           + DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleOrdinatoTerzista")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoCliente")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoProduzione")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoTerzista")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoPressoTerzista")
                                                           - DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpegnatoPressoProduzione");
                    }

                    // These two rows always come last whenever the query returned a row. They show
                    // 0 when CalcolaPresunto is off.
                    this.AddRow(new TextItem("Vendibile"), totvendibile, quantityFormat.Name);
                    this.AddRow(new TextItem("Pres. Disp."), totpresdisp, quantityFormat.Name);
                }
            }

            // Carries nothing. Callers get the data through the rows added to the widget.
            return result;
        }
        #endregion

        #region privati
        /// <summary>
        /// Same width rule as above: padding to 45 minus both lengths, throwing when they add up to
        /// more than 45.
        /// </summary>
        private String Padding(String descrizione, String value)
        {
            // The value is left-padded to a total width of 45 minus both lengths. For "Disp" and
            // "10" that width is 39, which gives a string of 43 characters.
            return descrizione + value.PadLeft(45 - value.Length - descrizione.Length); ;
        }
        #endregion

    }
}
