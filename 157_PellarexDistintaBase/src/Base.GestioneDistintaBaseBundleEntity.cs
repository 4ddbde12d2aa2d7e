using System.Windows.Markup;
using Pellarex.Enum;
using Pellarex.EstroAF;
using ELib = Pellarex.EstroAF.Library;
using Store = Pellarex.EstroAF.Store;

namespace Pellarex.DistintaBase
{
    public partial class GestioneDistintaBaseBundleEntity
    {
    }
}
