/*
 * Maps one row of ItemName, IdRiga, SlaveName and PropertyName, each bound to a column of the same
 * name.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class RestCardPropertyExcluded       
    {
        [Column("ItemName")]
        public string ItemName { get; set; }

        [Column("IdRiga")]
        public Int32 IdRiga { get; set; }

        [Column("SlaveName")]
        public string SlaveName { get; set; }

        [Column("PropertyName")]
        public string PropertyName { get; set; }
    }

}
