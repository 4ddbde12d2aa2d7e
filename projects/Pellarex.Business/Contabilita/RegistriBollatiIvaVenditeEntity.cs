using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Contabilita {
  /// <summary>
  /// Entity relativo al registro IVA bollato delle vendite
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RegistriBollatiIvaVenditeEntity : RegistriBollatiIvaEntity {

    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="RegistriBollatiIvaVenditeEntity"/>.
    /// </summary>
    public RegistriBollatiIvaVenditeEntity()
      : base() {
      // Runs after the base constructor, so the sales register always starts with the deferred VAT
      // summary turned off.
      RiepilogoIvaDifferita = false;
    }

    /// <summary>
    /// Tipo di registro da stampare
    /// </summary>
    [DataMember]
    public override Enum.TipoRegistro TipoRegistroDaStampare => Enum.TipoRegistro.Vendite;



    /// <summary>
    /// Select the correct report
    /// </summary>
    /// <param name="propertyName"></param>
    protected override void FetchReportSource(string propertyName) {
      // The layout is re-chosen only when the report list is loaded or the section changes. A
      // null, empty or whitespace section selects the complete sales register.
      if (propertyName == "ReportSources" || propertyName == "SezionaleIvaDaUtilizzare") {
        if (string.IsNullOrWhiteSpace(SezionaleIvaDaUtilizzare)) {
          ReportSources.SelectedItem = ReportSources["RegistroVenditeCompleto"];
        } else {
          ReportSources.SelectedItem = ReportSources["RegistroVendite"];
        }
      }
    }
  }
}
