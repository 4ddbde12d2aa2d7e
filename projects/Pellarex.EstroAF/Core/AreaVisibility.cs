/*
 * Maps an area code, read from the CodArea column, to a visibility value stored as an int.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class AreaVisibility
    {
        [Column("CodArea")]
        public String Area { get; set; }

        [Column("Visible")]
        public int Visible { get; set; }

    }
}
