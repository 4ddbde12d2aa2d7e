/*
 * Sets up the article class card by creating its card command and pointing the family lookup at
 * the Famiglie view. The load override only calls the base, and Entity yields null for any other
 * entity type.
 */
namespace Pellarex.Magazzino
{
  using Pellarex.Common;

  using Pellarex.EstroAF;

  public class ClasseArticoliManager : UIManagerBase
  {
    protected CardCommand mCommand;

    public ClasseArticoliManager()
      : base()
    {
    }

    public CodeControlDescriptor CodFamiglia { get; protected set; }

    public override void OnInit()
    {
      this.mCommand = this.CreateCommand<CardCommand>();

      this.CodFamiglia.ViewName = "Famiglie";
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }

    public ClasseArticoliEntity Entity
    {
      get { return this.mEntity as ClasseArticoliEntity; }
    }
  }
}
