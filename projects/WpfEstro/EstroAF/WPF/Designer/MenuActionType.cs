/*
 * Kinds of menu entry, from None at zero to Action, SubMenu and Separator.
 */
using System;

namespace Pellarex.EstroAF.WPF.Designer
{
    public enum MenuActionType
    {
        None = 0,
        Action = 1,
        SubMenu = 2,
        Separator = 3
    }
}
