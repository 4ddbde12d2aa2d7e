/*
 * Plain holder exposing an import manager and an export manager as settable properties.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF
{
    public class ImpExpManagerLocator
    {
        public ImportManager Import { get; set; }

        public ExportManager Export { get; set; }

        public ImpExpManagerLocator() { }
    }
}
