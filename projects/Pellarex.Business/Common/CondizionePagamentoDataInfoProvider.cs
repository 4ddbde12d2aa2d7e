/*
 * Builds a payment condition for the code in @codPagamento. The head row is read first, and its
 * instalment rows are attached only when a head is found; two flags are then derived by separate
 * queries. Parameters is passed unchanged to every query, so it must carry @codPagamento. When no
 * head matches, an empty CondizionePagamento is returned, yet both flags are still computed from
 * the database.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Common
{
    public class CondizionePagamentoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(CondizionePagamento);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataDB db = DataDBFactory.DBCreate();

            CondizionePagamento condPag = db.ExecuteRead<CondizionePagamento>(CercaTesta(), Parameters
                );

            if (condPag == null)
            {
                condPag = new CondizionePagamento();
            }
            else
            {
                // Rows come back ordered by NrRata, with the payment type's description and
                // Effetto joined in. The LEFT JOIN keeps instalment rows whose payment type has no
                // match.
                condPag.SetRighe(db.ExecuteRead<System.Collections.Generic.List<CondizionePagamentoRighe>>(CercaRighe(), Parameters
                ));
            }

            condPag.PagamentoElettronico = CheckPagamentoElettronico(Parameters);
            condPag.PagamentoAnticipato = ChekPagamentoAnticipato(Parameters);
            return condPag;
        }

        private string CercaTesta()
        {
            StringBuilder sql = new StringBuilder();

            // TOP 1 is needed because the inner join yields one row per instalment. The join also
            // means a head with no instalment rows is not found.
            sql.Append("SELECT TOP 1 STDCondizioniPagamentoTeste.* ");
            sql.Append("FROM STDCondizioniPagamentoTeste ");
            sql.Append("INNER JOIN STDCondizioniPagamentoRighe ON STDCondizioniPagamentoTeste.CodPagamento = STDCondizioniPagamentoRighe.CodPagamento ");
            sql.Append("WHERE STDCondizioniPagamentoTeste.CodPagamento = @codPagamento ");
            return sql.ToString();
        }

        private string CercaRighe()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT STDCondizioniPagamentoRighe.*, STDTipologiePagamento.Descrizione, STDTipologiePagamento.Effetto ");
            sql.Append("FROM STDCondizioniPagamentoRighe ");
            sql.Append("LEFT JOIN STDTipologiePagamento ON STDCondizioniPagamentoRighe.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
            sql.Append("WHERE CodPagamento = @codPagamento ");
            sql.Append("ORDER BY NrRata");

            return sql.ToString();
        }
        private bool CheckPagamentoElettronico(DataParameters parameters)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();
            // Counts the instalment rows whose payment type is electronic for this condition, and
            // groups on NrRate so that value is returned alongside the count.
            sql.Append("SELECT NrRate, CAST (COUNT(*) as smallint) as NrPagamentiElettronici ");
            sql.Append("FROM STDCondizioniPagamentoTeste ");
            sql.Append("INNER JOIN STDCondizioniPagamentoRighe ON STDCondizioniPagamentoTeste.CodPagamento = STDCondizioniPagamentoRighe.CodPagamento ");
            sql.Append("INNER JOIN STDTipologiePagamento ON STDCondizioniPagamentoRighe.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
            sql.Append("WHERE STDCondizioniPagamentoTeste.CodPagamento = @codPagamento ");
            sql.Append("AND PagamentoElettronico = 1 ");
            sql.Append("GROUP BY STDCondizioniPagamentoTeste.CodPagamento, NrRate ");
            db.ExecuteRead(dt, sql.ToString(), parameters);

            // True only when every instalment is electronic. For NrRate 3, three electronic rows
            // give true and two give false. With no electronic row there is no group, so the
            // result is false.
            return (dt.Rows.Count > 0 && dt.Rows[0].GetField<short>("NrRate") == dt.Rows[0].GetField<short>("NrPagamentiElettronici"));
        }
        private bool ChekPagamentoAnticipato(DataParameters parameters)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();
            sql.Append("SELECT TOP 1 PagamentoAnticipato ");
            sql.Append("FROM STDCondizioniPagamentoTeste ");
            // Any non-zero PagamentoAnticipato on the head counts as advance payment, and the flag
            // is true as soon as one such row exists.
            sql.Append("WHERE CodPagamento = @codPagamento AND  PagamentoAnticipato <> 0");
            db.ExecuteRead(dt, sql.ToString(), parameters);

            return (dt.Rows.Count > 0);
        }
    }
}
