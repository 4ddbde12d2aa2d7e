/*
 * Runs a statement in tempdb through sp_executesql, after removing "[tempdb].[dbo]." prefixes and
 * doubling single quotes inside the N'' literal.
 */
using System;
using Pellarex.EstroAF;

namespace Configurator
{
    public static class TempDBExt
    {
        public static void ExecuteCommandOnTempdb(this DataDB db, String sql)
        {
            db.ExecuteCommand("[tempdb].." + "[sp_executesql]" + " N'" + sql.Replace("[tempdb].[dbo].", "").Replace("'", "''") + "'");
        }
    }
}
