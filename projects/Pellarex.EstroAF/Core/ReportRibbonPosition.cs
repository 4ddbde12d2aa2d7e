/*
 * Two report ribbon positions: Parameters (0) and Preview (1).
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using System.Windows;

namespace Pellarex.EstroAF.Core
{
    public enum ReportRibbonPosition
    {
        Parameters,
        Preview,
    }
}
