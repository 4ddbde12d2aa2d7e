/*
 * Sets up the editing card for a product category. On init it creates the card command and points
 * both analytic-account lookups at their views, with the current user's account mask and one
 * shared browser filter. After each load it locks FlagTilby when the entity already has an
 * IdTilby. The shared filter restricts accounts by end of validity only when the entity asks for
 * it.
 */
namespace Pellarex.Magazzino
{
  using Pellarex.Common;

  using Pellarex.EstroAF;

  public class CategorieMerceologicheManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public CategorieMerceologicheManager()
      : base()
    {
    }

    public CategorieMerceologicheEntity Entity
    {
      get { return (CategorieMerceologicheEntity)this.mEntity; }
    }

    public CodeControlDescriptor CodContoANAComDefault { get; protected set; }

    public CodeControlDescriptor CodContoANACdcDefault { get; protected set; }

    public ControlDescriptor FlagTilby { get; protected set; }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();

      this.CodContoANAComDefault.ViewName = "PianoContiAnaliticoSottCom";
      this.CodContoANAComDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      this.CodContoANAComDefault.BrowserStart = UIUtility.BrowserStartPDCA;
      this.CodContoANAComDefault.BrowserFilter = CodContoAnalitico_BrowserFilter;

      this.CodContoANACdcDefault.ViewName = "PianoContiAnaliticoSottCdc";
      this.CodContoANACdcDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      this.CodContoANACdcDefault.BrowserStart = UIUtility.BrowserStartPDCA;
      this.CodContoANACdcDefault.BrowserFilter = CodContoAnalitico_BrowserFilter;
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // Any nonzero IdTilby locks the flag. A zero IdTilby leaves it editable.
      this.FlagTilby.IsReadOnly = this.Entity.IdTilby != 0;
    }

    private void CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
    {
      if (this.Entity.AbilitaDataFineValidita)
      {
        // The forced pattern ORs the two named parameters added below. An account passes when its
        // FineValidita is on or after the application date, or when FineValidita is null. When
        // AbilitaDataFineValidita is false, nothing is added and the lookup is not narrowed by
        // validity.
        arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
        arg.Filters.Add(new DataParameter(
          "DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
        arg.Filters.Add(new DataParameter(
          "FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
      }
    }
  }
}
