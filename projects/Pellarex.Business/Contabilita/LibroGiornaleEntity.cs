using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita {
  /// <summary>
  /// Entity relativo al Libro Giornale
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class LibroGiornaleEntity : RegistriBollatiEntity {
    /// <summary>
    /// Mi dice se inserira il tot generali o no nella stampa
    /// </summary>
    private bool mStampaTotaleGenerale;

    /// <summary>
    /// Mi dice se dovra inserire o meno i totali parziali
    /// </summary>
    private bool mTotaliParziali;

    /// <summary>
    /// True se da stampare verticale
    /// </summary>
    private bool mStampaVerticale;

    /// <summary>
    /// True se stampare il numero delle registrazioni del mese
    /// </summary>
    private bool mStampaNumeroRegistrazioniMese;

    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="LibroGiornaleEntity"/>.
    /// </summary>
    public LibroGiornaleEntity() {

    }

    /// <summary>
    /// Tipo di registro della stampa
    /// </summary>
    [DataMember]
    public override Enum.TipoRegistro TipoRegistroDaStampare => Enum.TipoRegistro.Giornale;


    /// <summary>
    /// Gets or sets a value indicating whether stampa totale generale.
    /// </summary>
    /// <value>True if stampa totale generale, false if not.</value>
    [DataMember]
    [DataParameter(Group = "Formulas", Name = "StTotGenerali")]
    public bool StampaTotaleGenerale {
      // The getter returns the backing field unchanged. StampaNumeroRegistrazioniMese further down
      // is an auto-property, so it never reads the field declared above.
      get {
        return mStampaTotaleGenerale;
      }
      set {
        // Change events fire only when the value actually differs. Assigning the current value
        // raises neither PropertyChanging nor PropertyChanged.
        if (mStampaTotaleGenerale != value) {
          RaiseNotifyPropertyChanging("StampaTotaleGenerale");
          mStampaTotaleGenerale = value;
          RaiseNotifyPropertyChanged("StampaTotaleGenerale");
        }
      }
    }

    /// <summary>
    /// Ritorna true se da stampare anche i totali parziali
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Formulas", Name = "TotaliParziali")]
    public bool TotaliParziali {
      get {
        return mTotaliParziali;
      }
      set {
        if (mTotaliParziali != value) {
          RaiseNotifyPropertyChanging("TotaliParziali");
          mTotaliParziali = value;
          RaiseNotifyPropertyChanged("TotaliParziali");
        }
      }
    }

    /// <summary>
    /// True se da stampare verticale
    /// </summary>
    [DataMember]
    public bool StampaVerticale {
      get {
        return mStampaVerticale;
      }
      set {
        if (mStampaVerticale != value) {
          RaiseNotifyPropertyChanging("StampaVerticale");
          mStampaVerticale = value;
          RaiseNotifyPropertyChanged("StampaVerticale");
        }
      }
    }

    /// <summary>
    /// True se stampare il numero delle registrazioni del mese
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Formulas", Name = "StampaTotRegMese")]
    public bool StampaNumeroRegistrazioniMese { get; set; }

    /// <summary>
    /// Inizializza da un oggetto RegistriBollati
    /// </summary>
    /// <param name="reg"></param>
    public override void SetRegistriBollati(RegistriBollati reg) {
      // The EDI array is emptied before the base call, so nothing left from an earlier
      // initialisation is kept alongside what the base method loads.
      mRegistriBollatiEDIArray.Clear();
      base.SetRegistriBollati(reg);
    }

    /// <summary>
    /// IsValid
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList) {
      base.OnIsValid(messageList);
      // In definitive mode the journal is blocked if the current period or any later one has
      // already been printed in final form. This keeps a final print from being repeated or run
      // out of order. Test prints are never blocked here.
      if (TipoElaborazione == TipoElaborazioneBollati.Definitiva &&
          RegistriBollatiEDI.LibroGiornaleStampatoCorrenteSuccessivo) {
        messageList.Add(new MessageItem("Il Libro Giornale del periodo o successivo è già stato stampato in definitivo",
                                        -1,
                                        MessageType.Error));
      }
    }

    /// <summary>
    /// Fetch the report to print
    /// </summary>
    /// <param name="propertyName"></param>
    protected override void FetchReportSource(string propertyName) {
      // Only a change to StampaVerticale switches between the vertical and standard journal
      // layouts. Every other property falls through to the base selection.
      if (propertyName == "StampaVerticale") {
        if (StampaVerticale) {
          ReportSources.SelectedItem = ReportSources["LibroGiornaleVerticale"];
        } else {
          ReportSources.SelectedItem = ReportSources["LibroGiornale"];
        }
      } else {
        base.FetchReportSource(propertyName);
      }
    }
  }
}
