/*
 * Produces one inventory row for an article by borrowing the temporary inventory tables named in
 * the parameter entity. CreateEDI stores a new RigaInventarioResult and the cast parameter entity
 * in fields, then runs FillRigaMovimentoResult, which works only through those fields. When the
 * article has no row in the master table, a placeholder row is inserted and
 * InventarioMagazzinoDataLayer.ValorizzaNuoviArticoli fills it against the master and slave
 * tables. The completed row is then copied into the result and deleted from the master table. If
 * the article already had a row, no columns are copied and the result keeps its defaults.
 */
using System.Data;
using System.Text;
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    [EDI(typeof(RigaInventarioResult))]
    public class RigaInventarioResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Result being built, created anew on each CreateEDI call and filled in place by
        /// FillRigaMovimentoResult.
        /// </summary>
        private RigaInventarioResult mEntityInstance;
        /// <summary>
        /// Parameter entity for the current call; it supplies the article, deposit, calculation
        /// date, valuation type and the master/slave temporary tables.
        /// </summary>
        private RigaInventarioParamEntity mParametriRigaInventario;

        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(RigaInventarioResult);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return typeof(RigaInventarioParamEntity);
        }

        /// <summary>
        /// The order matters: both fields must be set before FillRigaMovimentoResult runs, since it
        /// reads the parameters and writes into the instance.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mEntityInstance = new RigaInventarioResult();
            // EDIParam is cast to the same type that GetGenericParameterType reports for this
            // provider.
            mParametriRigaInventario = (RigaInventarioParamEntity)EDIParam;
            FillRigaMovimentoResult();
            return mEntityInstance;
        }

        #region Helper per EDI

        private void FillRigaMovimentoResult()
        {
            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();
            var tblRigaInventario = new DataTable();
            // The article code is spliced straight into the SQL text, so single quotes are doubled
            // and null becomes an empty string; for example O'Neil becomes O''Neil.
            var articolo = (mParametriRigaInventario.Articolo ?? string.Empty).Replace("'", "''");

            sb.Clear();
            sb.AppendFormat("SELECT Articolo FROM {0} WHERE Articolo = '{1}'", mParametriRigaInventario.RigheArticoli.Master.TableName, articolo);

            db.ExecuteRead(tblRigaInventario, sb.ToString());
            // Only an article missing from the master table goes through insert, valuation,
            // read-back and delete.
            if (tblRigaInventario.Rows.Count == 0)
            {
                sb.Clear();
                sb.AppendFormat("INSERT INTO {0} ", mParametriRigaInventario.RigheArticoli.Master.TableName);
                sb.Append("(IsSelected, Articolo, ImportatoDaFile, ValoreUnitario) ");
                // The placeholder row starts unselected, marked as imported from file, with a unit
                // value of -1, and carries only the article code until the data layer fills the
                // other columns.
                sb.AppendFormat("SELECT 0, '{0}', 1, -1", articolo);

                db.ExecuteCommand(sb.ToString());

                // Parameter set for the valuation call: deposit, date and valuation type come from
                // the parameter entity, while every range and category filter is an empty string,
                // the two type switches are 0 and date validity is not considered.
                var p = new DataParameters();
                p.Add(new DataParameter("Deposito", DataType.String, mParametriRigaInventario.Deposito));
                p.Add(new DataParameter("DataCalcolo", DataType.Date, mParametriRigaInventario.DataCalcolo));
                p.Add(new DataParameter("TipoVisualizzazioneGiacenza", DataType.Int, 0));
                p.Add(new DataParameter("TipoValorizzazione", DataType.Int, mParametriRigaInventario.TipoValorizzazione));
                p.Add(new DataParameter("ArticoloDa", DataType.String, ""));
                p.Add(new DataParameter("ArticoloA", DataType.String, ""));
                p.Add(new DataParameter("Descrizione", DataType.String, ""));
                p.Add(new DataParameter("CategoriaMerceologica", DataType.String, ""));
                p.Add(new DataParameter("CategoriaStatistica", DataType.String, ""));
                p.Add(new DataParameter("Famiglia", DataType.String, ""));
                p.Add(new DataParameter("Classe", DataType.String, ""));
                p.Add(new DataParameter("Natura", DataType.String, ""));
                p.Add(new DataParameter("Marca", DataType.String, ""));
                p.Add(new DataParameter("Modello", DataType.String, ""));
                p.Add(new DataParameter("CategoriaProvvigioni", DataType.String, ""));
                p.Add(new DataParameter("Reparto", DataType.String, ""));
                p.Add(new DataParameter("CategoriaValorizzazione", DataType.String, ""));
                p.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, false));
                p.Add(new DataParameter("TipoInventario", DataType.Int, 0));

                InventarioMagazzinoDataLayer dl = CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");

                if (mParametriRigaInventario.RigheArticoli != null)
                {
                    dl.ValorizzaNuoviArticoli(mParametriRigaInventario.RigheArticoli.Master.TableName, mParametriRigaInventario.RigheArticoli.Slave.TableName, p);
                }

                sb.Clear();
                // The row is re-read with all columns so the values written by
                // ValorizzaNuoviArticoli can be copied out.
                sb.AppendFormat("SELECT * FROM {0} Where Articolo = '{1}'", mParametriRigaInventario.RigheArticoli.Master.TableName, articolo);

                db.ExecuteRead(tblRigaInventario, sb.ToString());
                if (tblRigaInventario.Rows.Count > 0)
                {
                    mEntityInstance.IdRiga = tblRigaInventario.Rows[0].GetField<int>("IdRiga");
                    // The stored bit is mapped onto the TempTableColumnIsSelected enumeration
                    // rather than kept as a boolean.
                    mEntityInstance.IsSelected = tblRigaInventario.Rows[0].GetField<bool>("IsSelected") ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected;
                    mEntityInstance.Articolo = tblRigaInventario.Rows[0].GetField<string>("Articolo");
                    mEntityInstance.Descrizione = tblRigaInventario.Rows[0].GetField<string>("Descrizione");
                    mEntityInstance.Deposito = tblRigaInventario.Rows[0].GetField<string>("Deposito");
                    mEntityInstance.ValoreUnitario = tblRigaInventario.Rows[0].GetField<decimal>("ValoreUnitario");
                    mEntityInstance.UnitaMisura = tblRigaInventario.Rows[0].GetField<string>("UnitaMisura");
                    mEntityInstance.Giacenza = tblRigaInventario.Rows[0].GetField<decimal>("Giacenza");
                    mEntityInstance.GiacenzaFisica = tblRigaInventario.Rows[0].GetField<decimal>("GiacenzaFisica");
                    mEntityInstance.QuantitaRettifica = tblRigaInventario.Rows[0].GetField<decimal>("QuantitaRettifica");
                    mEntityInstance.ImportatoDaFile = tblRigaInventario.Rows[0].GetField<bool>("ImportatoDaFile");
                    mEntityInstance.Deposito_GestisceUbicazioni = tblRigaInventario.Rows[0].GetField<bool>("Deposito_GestisceUbicazioni");
                    mEntityInstance.Deposito_NumeroCoordinate = tblRigaInventario.Rows[0].GetField<short>("Deposito_NumeroCoordinate");
                    mEntityInstance.Deposito_UbicazioniFacoltative = tblRigaInventario.Rows[0].GetField<bool>("Deposito_UbicazioniFacoltative");
                    mEntityInstance.GestitoLotti = tblRigaInventario.Rows[0].GetField<bool>("GestitoLotti");
                    mEntityInstance.LottiAutomatici = tblRigaInventario.Rows[0].GetField<bool>("LottiAutomatici");
                    mEntityInstance.GeneraCodiceLottoPreSalvataggio = tblRigaInventario.Rows[0].GetField<bool>("GeneraCodiceLottoPreSalvataggio");
                    mEntityInstance.CodClasseNumerazioneLotti = tblRigaInventario.Rows[0].GetField<string>("CodClasseNumerazioneLotti");
                    mEntityInstance.GestitoMatricole = tblRigaInventario.Rows[0].GetField<bool>("GestitoMatricole");
                    mEntityInstance.MatricoleAutomatiche = tblRigaInventario.Rows[0].GetField<bool>("MatricoleAutomatiche");
                    mEntityInstance.GeneraCodiceMatricolaPreSalvataggio = tblRigaInventario.Rows[0].GetField<bool>("GeneraCodiceMatricolaPreSalvataggio");
                    mEntityInstance.CodClasseNumerazioneMatricole = tblRigaInventario.Rows[0].GetField<string>("CodClasseNumerazioneMatricole");
                    mEntityInstance.LottiCaricoAutomatico = tblRigaInventario.Rows[0].GetField<bool>("LottiCaricoAutomatico");
                    mEntityInstance.MatricoleCaricoAutomatico = tblRigaInventario.Rows[0].GetField<bool>("MatricoleCaricoAutomatico");
                    mEntityInstance.LottiScaricoAutomatico = tblRigaInventario.Rows[0].GetField<bool>("LottiScaricoAutomatico");
                    mEntityInstance.MatricoleScaricoAutomatico = tblRigaInventario.Rows[0].GetField<bool>("MatricoleScaricoAutomatico");

                    sb.Clear();
                    // Once its values are in the result, the row is removed from the master table;
                    // the slave table passed to the data layer is not touched here.
                    sb.AppendFormat("DELETE {0} ", mParametriRigaInventario.RigheArticoli.Master.TableName);
                    sb.AppendFormat("WHERE Articolo = '{0}'", articolo);

                    db.ExecuteCommand(sb.ToString());
                }
            }
        }
        #endregion
    }
}
