/*
 * Reports whether a given codCausale appears in any PRCDatiParcelle row, by running a
 * parameterized single-row query through the database engine.
 */
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Percipienti
{
  public class CausaliPercipientiDataLayer: DataLayerBase
  {
    protected CausaliPercipientiDataLayer(string itemName) : base(itemName)
    {
    }

    public bool CheckCausaleMovimentata(string codCausale)
    {
      StringBuilder sb = new StringBuilder();

      sb.Clear();
      // TOP 1 limits the result to at most one row, since only existence matters for the check.
      sb.Append("SELECT TOP 1 codCausale FROM PRCDatiParcelle WHERE CodCausale = @codCausale");

      DataParameter param1 = new DataParameter("@codCausale", DataType.String, codCausale);
      DataDB db = DataDBFactory.DBCreate();

      DataTable dt = new DataTable();
      db.ExecuteRead(dt, sb.ToString(), param1);

      // Zero rows returned gives false; any match gives true.
      return (dt.Rows.Count > 0);

    }
  }
}
