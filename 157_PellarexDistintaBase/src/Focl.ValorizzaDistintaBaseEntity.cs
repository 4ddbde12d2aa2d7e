namespace Pellarex.DistintaBase
{
    using System.Windows.Markup;
    using Pellarex.EstroAF;
    using ELib = Pellarex.EstroAF.Library;
    using Store = Pellarex.EstroAF.Store;

    public partial class ValorizzaDistintaBaseEntity
    {
    }
}
