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
        /// <summary>
        /// Layouts of the panels the configurator's SDP writes; like Action, a layout other than
        /// Stack, Wrap or Grid is converted to a StackPanel.
        /// </summary>
        Modal,
        Normal,
        OneColumn,
        FormCollapsible,
        SDPCardDense,
    }

    public enum PanelPlacementType
    {
        Tab = 0,
        Header,
    }
}
