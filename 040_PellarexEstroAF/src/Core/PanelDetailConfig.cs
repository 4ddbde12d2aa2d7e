using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// None is 0 and the default. The rest follow in order, so Xaml is 4.
    /// </summary>
    public enum PanelType
    {
        None = 0,
        Stack,
        Wrap,
        Grid,
        Xaml,
        Action,
        DynamicContainer,
    }

    public enum PanelPlacementType
    {
        Tab = 0,
        Header,
    }
}
