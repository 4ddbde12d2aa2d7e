/*
 * Pairs a view name with its description, each read from the column of the same name.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class AvailableCodeView
    {
        [Column("ViewName")]
        public String ViewName { get; set; }

        [Column("Description")]
        public string Description { get; set; }

    }
}
