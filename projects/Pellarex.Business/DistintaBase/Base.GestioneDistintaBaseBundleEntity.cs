using System.Windows.Markup;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    public partial class GestioneDistintaBaseBundleEntity
    {
    }
}
