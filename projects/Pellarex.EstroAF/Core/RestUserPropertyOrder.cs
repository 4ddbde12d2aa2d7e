/*
 * Maps one row with the same columns as RestCardPropertyExcluded plus an NrRiga integer, each
 * property bound to a column of the same name.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class RestUserPropertyOrder
    {
        [Column("ItemName")]
        public string ItemName { get; set; }

        [Column("IdRiga")]
        public Int32 IdRiga { get; set; }

        [Column("NrRiga")]
        public Int32 NrRiga { get; set; }

        [Column("SlaveName")]
        public string SlaveName { get; set; }

        [Column("PropertyName")]
        public string PropertyName { get; set; }
    }

}
