using Pellarex.Enum;
using System.Runtime.Serialization;


namespace Pellarex.Contabilita {
  /// <summary>
  /// Entity del registro IVA dei corrispettivi bollati
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RegistriBollatiIvaCorrispettiviEntity : RegistriBollatiIvaEntity {

    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="RegistriBollatiIvaCorrispettiviEntity"/>.
    /// </summary>
    public RegistriBollatiIvaCorrispettiviEntity()
      : base() {
    }

    /// <summary>
    /// Tipo di registro da stampare
    /// </summary>
    [DataMember]
    public override Enum.TipoRegistro TipoRegistroDaStampare => Enum.TipoRegistro.Corrispettivi;


    /// <summary>
    /// Seleziona il report corretto in base ai parametri sotto indicati
    /// </summary>
    /// <param name="propertyName"></param>
    protected override void FetchReportSource(string propertyName) {
      // TipoVentilazione is watched as well, because it decides between the ventilated and
      // standard layouts.
      if (propertyName == "ReportSources" ||
          propertyName == "SezionaleIvaDaUtilizzare" ||
          propertyName == "TipoVentilazione") {
        // There are four layouts: ventilated or not, times complete (blank section) or single
        // section. Any TipoCorrispettivo other than Ventilato uses the non-ventilated layouts.
        if (TipoVentilazione == TipoCorrispettivo.Ventilato) {
          if (string.IsNullOrWhiteSpace(SezionaleIvaDaUtilizzare)) {
            ReportSources.SelectedItem = ReportSources["RegistroCorrispettiviVentilatoCompleto"];
          } else {
            ReportSources.SelectedItem = ReportSources["RegistroCorrispettiviVentilato"];
          }
        } else {
          if (string.IsNullOrWhiteSpace(SezionaleIvaDaUtilizzare)) {
            ReportSources.SelectedItem = ReportSources["RegistroCorrispettiviCompleto"];
          } else {
            ReportSources.SelectedItem = ReportSources["RegistroCorrispettivi"];
          }
        }
      }
    }
  }
}
