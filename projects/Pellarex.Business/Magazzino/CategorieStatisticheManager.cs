/*
 * Creates the card command for the statistical category card and exposes the loaded entity. The
 * cast uses as, so any other entity type yields null.
 */
namespace Pellarex.Magazzino
{
  using Pellarex.EstroAF;

  public class CategorieStatisticheManager : UIManagerBase
  {
    protected CardCommand mCommand;

    public CategorieStatisticheManager()
      : base()
    {
    }

    public override void OnInit()
    {
      this.mCommand = this.CreateCommand<CardCommand>();
    }

    public CategorieStatisticheEntity Entity
    {
      get { return this.mEntity as CategorieStatisticheEntity; }
    }
  }
}
