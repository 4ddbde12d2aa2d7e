/*
 * Checks whether any return document header in TRADocumentiResoTesta is registered in a given
 * year, optionally narrowed to one document family, so a caller can tell whether that year's
 * numbering is already in use.
 */
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    public class ControlliNumerazioniRitiriDataLayer : DataLayerBase
    {
        protected ControlliNumerazioniRitiriDataLayer(string itemName) : base(itemName)
        {
        }

        public bool NumerazioneRitiriUtilizzata(TipoFamigliaDocumento tipoFamigliaDocumento, int anno)
        {
            DataTable dt = new DataTable();
            DataParameters par = new DataParameters();
            StringBuilder strSQL = new StringBuilder();

            strSQL.Clear();
            strSQL.Append("SELECT TOP 1 IdDocReso ");
            strSQL.Append("FROM ");
            strSQL.Append("TRADocumentiResoTesta ");
            strSQL.Append("WHERE YEAR(DataRegistrazione) = @Anno ");

            // Only Volonarie (family 1) and NoteAddebito (family 2) add a family filter; any other
            // value checks every return header of the year.
            if (tipoFamigliaDocumento == TipoFamigliaDocumento.Volonarie)
            {
                strSQL.Append(" AND FamigliaDocumento = 1");
            }

            if (tipoFamigliaDocumento == TipoFamigliaDocumento.NoteAddebito)
            {
                strSQL.Append(" AND FamigliaDocumento = 2");
            }

            par.Add(new DataParameter("@Anno", DataType.Int, anno));
            
            DataDBFactory.DBCreate().ExecuteRead(dt, strSQL.ToString(), par);

            // TOP 1 returns at most one row, and any row is enough to answer true.
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }
    }
}
