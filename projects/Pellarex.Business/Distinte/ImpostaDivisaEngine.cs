/*
 * Recomputes base-currency amounts on the maturity rows of a distinta after the user sets a new
 * exchange fixing, then returns updated totals and the exchange difference. Action handles
 * AggiornaCambio by first rewriting the base-currency columns in the master and slave temporary
 * tables, then summing the slave table for totals. Finally it adds the exchange difference of rows
 * already in a distinta to that of new rows. The order matters: totals and differences read the
 * base-currency columns the update has just written. All SQL runs against the temporary tables
 * held in Entity.RigheScadenze.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Distinte
{
    public class ImpostaDivisaEngine : ModalEngineBase
    {
        protected ImpostaDivisaEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Cast of the shared mEntity; null if it is not an ImpostaDivisaEntity.
        /// </summary>
        protected ImpostaDivisaEntity Entity
        {
            get { return mEntity as ImpostaDivisaEntity; }
        }

        /// <summary>
        /// Any action name other than AggiornaCambio returns null.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            AggiornaDistintaResult aggiornaDistintaResult = null;
            if (actionName == "AggiornaCambio")
            {
                AggiornaImportiDivisaRighe();
                // Refresh follows the updates so the entity sees the recomputed columns before the
                // rows are returned in the result.
                Refresh(Entity.RigheScadenze);
                aggiornaDistintaResult = TotaliAggiornatiDistinta();
                // The total difference is the sum over existing rows (IdDistinta <> 0) and new
                // rows (IdDistinta = 0), each computed with its own columns.
                aggiornaDistintaResult.DifferenzaCambioValutaBase = CalcolaDifferenzaCambioTotale(false);
                aggiornaDistintaResult.DifferenzaCambioValutaBase += CalcolaDifferenzaCambioTotale(true);
                aggiornaDistintaResult.RigheScadenzeDistinta = Entity.RigheScadenze;
            }
            return aggiornaDistintaResult;
        }

        /// <summary>
        /// Sums the slave table; Totale includes Arrotondamento, Rate leaves it out, and the VB
        /// columns give the same figures in base currency.
        /// </summary>
        private AggiornaDistintaResult TotaliAggiornatiDistinta()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Clear();
            sb.Append("SELECT Sum(ArrotondamentoVB) as ArrotondamentoVB, ");

            // Passive effects count Avere minus Dare; every other document type counts Dare minus
            // Avere, so totals come out positive for both.
            if (Entity.TipoDocumento == TipologiaDocumento.DistintaEffettiPassivi)
            {
                sb.Append("Sum(ImportoAvere - ImportoDare + Arrotondamento) as Totale, ");
                sb.Append("Sum(ImportoAvereVB - ImportoDareVB + ArrotondamentoVB) as TotaleVB, ");
                sb.Append("Sum(ImportoAvere - ImportoDare) as Rate, Sum(ImportoAvereVB - ImportoDareVB) as RateVB ");
            }
            else
            {
                sb.Append("Sum(ImportoDare - ImportoAvere + Arrotondamento) as Totale, ");
                sb.Append("Sum(ImportoDareVB -  ImportoAvereVB + ArrotondamentoVB) as TotaleVB, ");
                sb.Append("Sum(ImportoDare - ImportoAvere) as Rate, Sum(ImportoDareVB- ImportoAvereVB) as RateVB ");
            }

            sb.AppendFormat("From {0} ", Entity.RigheScadenze.Slave.TableName);
            // Rows with TempTableColumnState 3 are left out of the totals.
            sb.Append(" WHERE TempTableColumnState <> 3 ");

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<AggiornaDistintaResult>(sb.ToString());
        }

        /// <summary>
        /// Compares the value of Sum(ImportoChiusura) at the current fixing with its value at the
        /// opening ratio, Sum of opening VB over Sum of opening amount. Example: closing 1000 with
        /// opening 900 VB over 1000 gives 900; if the current value is 950, passive effects get 950
        /// - 900 = 50.
        /// </summary>
        private decimal CalcolaDifferenzaCambioTotale(bool righeNuove)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Clear();
            sb.Append("SELECT ");

            // The subtraction order is reversed for other document types, so the sign of the
            // difference depends on the distinta kind.
            if (Entity.TipoDocumento == TipologiaDocumento.DistintaEffettiPassivi)
            {
                sb.Append("dbo.STDCalcolaControvaloreVB(Sum(ImportoChiusura), @fixing, @inverso, @tipoArrotondamento,@numeroDecimali) - ");
                if (righeNuove)
                {
                    sb.Append("dbo.STDArrotondaValore(@tipoArrotondamento,@numeroDecimali,(Sum(ImportoChiusura) * ((Sum(ImportoAvereVBApertura) / ");
                }
                else
                {
                    sb.Append("dbo.STDArrotondaValore(@tipoArrotondamento,@numeroDecimali,(Sum(ImportoChiusura) * ((Sum(ImportoDareVBApertura) / ");
                }
                // CONVERT sets the divisor to DECIMAL(19,8) for the division that gives the
                // opening ratio.
                sb.Append("CONVERT(DECIMAL(19,8),Sum(ImportoDareApertura)))))) AS DifferenzaCambioVB ");
            }
            else
            {
                // New and existing rows read opposite opening VB columns, Dare for new and Avere
                // for existing here, the other way round for passive effects.
                if (righeNuove)
                {
                    sb.Append("(dbo.STDArrotondaValore(@tipoArrotondamento,@numeroDecimali,(Sum(ImportoChiusura) * ((Sum(ImportoDareVBApertura) / ");
                }
                else
                {
                    sb.Append("(dbo.STDArrotondaValore(@tipoArrotondamento,@numeroDecimali,(Sum(ImportoChiusura) * ((Sum(ImportoAvereVBApertura) / ");
                }
                sb.Append("CONVERT(DECIMAL(19,8),Sum(ImportoAvereApertura)))))) - ");
                sb.Append("dbo.STDCalcolaControvaloreVB(Sum(ImportoChiusura), @fixing, @inverso, @tipoArrotondamento,@numeroDecimali)) AS DifferenzaCambioVB ");
            }
            sb.AppendFormat("From {0} ", Entity.RigheScadenze.Slave.TableName);
            // Same filter split as in Action: righeNuove selects rows with IdDistinta 0.
            if (righeNuove)
            {
                sb.Append(" WHERE IdDistinta = 0 ");
            }
            else
            {
                sb.Append(" WHERE IdDistinta <> 0 ");
            }
            sb.Append(" AND TempTableColumnState <> 3 ");

            // The rate is looked up for the entity currency on the application date; it supplies
            // the inverse flag and decimals, while the fixing itself comes from Entity.Fixing.
            Pellarex.Common.Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, UserContext.Current.DataApplicazione);

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@fixing", DataType.Decimal, Entity.Fixing));
            param.Add(new DataParameter("@inverso", DataType.Boolean, cambio.CambioInverso));
            param.Add(new DataParameter("@tipoArrotondamento", DataType.Int, TipoArrotondamento.Cambio));
            param.Add(new DataParameter("@numeroDecimali", DataType.Int, cambio.ValutaDocumento.FormatInfoValuta.DecimalNumber));

            DataDB db = DataDBFactory.DBCreate();
            DataTable result = new DataTable();
            db.ExecuteRead(result, sb.ToString(), param);
            // A result with no rows gives a difference of zero.
            if (result.Rows.Count == 0)
                return 0;
            return DataTableHelper.GetField<decimal>(result.Rows[0], "DifferenzaCambioVB");
        }

        /// <summary>
        /// Rewrites DareVB, AvereVB and ArrotondamentoVB from the foreign amounts on every row of
        /// both tables, with no filter on row state.
        /// </summary>
        private void AggiornaImportiDivisaRighe()
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            Pellarex.Common.Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, UserContext.Current.DataApplicazione);


            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@fixing", DataType.Decimal, Entity.Fixing));
            param.Add(new DataParameter("@inverso", DataType.Boolean, cambio.CambioInverso));
            param.Add(new DataParameter("@tipoArrotondamento", DataType.Int, TipoArrotondamento.Cambio));
            param.Add(new DataParameter("@numeroDecimali", DataType.Int, cambio.ValutaDocumento.FormatInfoValuta.DecimalNumber));

            // Master and slave tables get the same formula and parameters, so both stay consistent
            // with the new fixing.
            sb.AppendFormat("UPDATE {0}", Entity.RigheScadenze.Master.TableName);
            sb.Append(" SET ImportoDareVB = dbo.STDCalcolaControvaloreVB(ImportoDare, @fixing, @inverso, @tipoArrotondamento, @numeroDecimali), ");
            sb.Append(" ImportoAvereVB = dbo.STDCalcolaControvaloreVB(ImportoAvere, @fixing, @inverso, @tipoArrotondamento, @numeroDecimali), ");
            sb.Append(" ArrotondamentoVB = dbo.STDCalcolaControvaloreVB(Arrotondamento, @fixing, @inverso, @tipoArrotondamento, @numeroDecimali) ");
            db.ExecuteCommand(sb.ToString(), param);

            sb.Clear();
            sb.AppendFormat("UPDATE {0}", Entity.RigheScadenze.Slave.TableName);
            sb.Append(" SET ImportoDareVB = dbo.STDCalcolaControvaloreVB(ImportoDare, @fixing, @inverso, @tipoArrotondamento, @numeroDecimali), ");
            sb.Append(" ImportoAvereVB = dbo.STDCalcolaControvaloreVB(ImportoAvere, @fixing, @inverso, @tipoArrotondamento, @numeroDecimali), ");
            sb.Append(" ArrotondamentoVB = dbo.STDCalcolaControvaloreVB(Arrotondamento, @fixing, @inverso, @tipoArrotondamento, @numeroDecimali) ");
            db.ExecuteCommand(sb.ToString(), param);
        }
    }
}
