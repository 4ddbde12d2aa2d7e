/*
 * Loads one lot record from MAGAnagraficaLotti, choosing the WHERE clause from the names present
 * in Parameters. An IdLotto parameter takes priority. Without it, the article's lot-numbering
 * class decides whether Anno is added to the article and lot code filter. The same Parameters
 * collection is passed to the query, so it must hold every name the chosen clause references.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class AnagraficaLottoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaLotto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder Sql = new StringBuilder();
            Sql.Append("SELECT * FROM MAGAnagraficaLotti WHERE ");
            // Because IdLotto is checked first, Articolo is never read when IdLotto is supplied
            // and may then be absent.
            if (Parameters.Contains("IdLotto"))
            {
                Sql.Append("IdLotto = @IdLotto");
            }
            else if (NumerazionePerAnno((string)Parameters["Articolo"].Value))
            {
                // This branch runs only when NumerazionePerAnno returned true for the article, so
                // @Anno must also be in Parameters.
                Sql.Append("CodArt = @Articolo AND CodLotto = @Lotto AND Anno = @Anno");
            }
            else
            {
                Sql.Append("CodArt = @Articolo AND CodLotto = @Lotto");
            }
            return DataDBFactory.DBCreate().ExecuteRead<AnagraficaLotto>(Sql.ToString(), Parameters);
        }

        private bool NumerazionePerAnno(string articolo)
        {
            DataTable result = new DataTable();
            StringBuilder Sql = new StringBuilder();
            DataParameter Articolo = new DataParameter("Articolo", DataType.String, articolo);
            Sql.Append("SELECT NumerazionePerAnno FROM MAGAnagraficaArticoli A LEFT JOIN MAGParametriLotti PL ON A.CodClasseNumerazioneLotti = PL.CodClasse WHERE @Articolo = A.CodArt");
            DataDBFactory.DBCreate().ExecuteRead(result, Sql.ToString(), Articolo);

            // The row count check guards Rows[0]. An article code that matches nothing gives
            // false, which selects the two-column lookup.
            return result.Rows.Count > 0 && DataTableHelper.GetField<bool>(result.Rows[0], "NumerazionePerAnno");
        }
    }
}
