/*
 * A named list type that holds WPF Color values and adds no members.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ColorList : List<Color>
    {
    }
}
