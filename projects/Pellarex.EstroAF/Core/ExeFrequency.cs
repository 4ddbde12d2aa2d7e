/*
 * Execution intervals; each H member's value matches its name, while M30 uses 10030.
 */
using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public enum ExeFrequency
    {
        M30 = 10030,
        H1 = 1,
        H2 = 2,
        H4 = 4,
        H8 = 8,
        H12 = 12,
        H24 = 24
    }
}
