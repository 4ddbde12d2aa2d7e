/*
 * Plain holder for a SELECT statement string and a list of table names, which starts out empty.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class SelectStatementInfo
    {
        public string SelectStatement { get; set; }

        public List<string> TablesInStar { get; set; } = new List<string>();
    }
}
