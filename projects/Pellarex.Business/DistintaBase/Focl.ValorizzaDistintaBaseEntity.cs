namespace Pellarex.DistintaBase
{
    using System.Windows.Markup;
    using Pellarex.EstroAF;

    public partial class ValorizzaDistintaBaseEntity
    {
    }
}
