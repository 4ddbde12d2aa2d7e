using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita {
  /// <summary>
  /// Entity relativo al registro IVA bollato degli acquisti
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RegistriBollatiIvaAcquistiEntity : RegistriBollatiIvaEntity {

    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="RegistriBollatiIvaAcquistiEntity"/>.
    /// </summary>
    public RegistriBollatiIvaAcquistiEntity()
      : base() {
      // Runs after the base constructor, so the purchase register always starts with the deferred
      // VAT summary turned off.
      RiepilogoIvaDifferita = false;
    }

    /// <summary>
    /// Tipo di registro da stampare
    /// </summary>
    [DataMember]
    public override Enum.TipoRegistro TipoRegistroDaStampare => Enum.TipoRegistro.Acquisti;






    /// <summary>
    /// Seleziona il report corretto in base ai parametri sotto indicati
    /// </summary>
    /// <param name="propertyName"></param>
    protected override void FetchReportSource(string propertyName) {
      // The layout is re-chosen only when the report list is loaded or the section changes. A
      // null, empty or whitespace section selects the complete register covering all sections.
      if (propertyName == "ReportSources" || propertyName == "SezionaleIvaDaUtilizzare") {
        if (string.IsNullOrWhiteSpace(SezionaleIvaDaUtilizzare)) {
          ReportSources.SelectedItem = ReportSources["RegistroAcquistiCompleto"];
        } else {
          ReportSources.SelectedItem = ReportSources["RegistroAcquisti"];
        }
      }
    }
  }
}
