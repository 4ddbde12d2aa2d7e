/*
 * Groups one settable property per statistics manager, fifteen in all, so a caller can reach each
 * screen's manager through a single object.
 */
namespace Pellarex.Statistiche
{
  /// <summary>
  /// The properties are plain auto-properties that stay null until assigned; the class creates no
  /// manager itself.
  /// </summary>
  public class ManagerLocator
  {
    public AggiornamentoSpeseScontiManager AggiornamentoSpeseSconti { get; set; }
    public CriteriBudgetManager CriteriBudget { get; set; }
    public GestioneBudgetManager GestioneBudget { get; set; }
    public AnalisiDinamicheManager AnalisiDinamiche { get; set; }
    public SelezioneFileAnalisiDinamicheManager SelezioneFileAnalisiDinamiche { get; set; }
    public AnalisiDinamicheBudgetManager AnalisiDinamicheBudget { get; set; }
    public FatturatoAziendaStatisticheManager FatturatoAziendaStatistiche { get; set; }
    public FatturatoClienteStatisticheManager FatturatoClienteStatistiche { get; set; }
    public FatturatoProdottoStatisticheManager FatturatoProdottoStatistiche { get; set; }
    public FatturatoAreaStatisticheManager FatturatoAreaStatistiche { get; set; }
    public AcquistatoAziendaStatisticheManager AcquistatoAziendaStatistiche { get; set; }
    public AcquistatoFornitoreStatisticheManager AcquistatoFornitoreStatistiche { get; set; }
    public AcquistatoProdottoStatisticheManager AcquistatoProdottoStatistiche { get; set; }
    public AcquistatoAreaStatisticheManager AcquistatoAreaStatistiche { get; set; }
    public FatturatoAgenteStatisticheManager FatturatoAgenteStatistiche { get; set; }
  }
}
