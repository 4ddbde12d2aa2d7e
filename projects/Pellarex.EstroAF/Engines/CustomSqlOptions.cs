/*
 * Pairs an SQL text with its parameters for customization hooks.
 */
using System;

namespace Pellarex.EstroAF.Engines
{
    public class CustomSqlOptions
    {
        public String Sql { get; set; }
        public DataParameters Parameters { get; set; }
    }
}
