namespace Pellarex.ProduzioneAvanzata;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EstroAF;

/// <summary>
/// Production plan card. Descrizione and DataPiano are marked Required.
/// </summary>
[DataContract(Namespace = "http://www.gestionale.example/entity")]
public class PianoProduzioneEntity : AbstractCardEntity {
  private int mIdPianoProduzione;
  private string mDescrizione;
  private DateTime mDataPiano;

  // ritorna i parametri da passare ad importa gantt
  // si alimenta con le righe di output piano di produzione
  public ImportaGanttParamEntity GeneraParametriImportProject() {
    // Builds the Gantt import parameters from the output rows only; input rows are not passed. The
    // new List is a snapshot, so rows added to or removed from the plan afterwards do not reach
    // the parameters. RigheOutputPianoProduzione must be set, since a null collection makes the
    // List constructor throw ArgumentNullException.
    return new ImportaGanttParamEntity() 
    { 
      IdPianoProduzione = this.IdPianoProduzione,
      FromPianoProduzione = true,
      RigheOutputPianoProduzione = new List<RigaOutputPianoProduzione>(this.RigheOutputPianoProduzione)
    };
  }

  /// <summary>
  /// Costruttore della classe
  /// </summary>
  public PianoProduzioneEntity() {
  }

  /// <summary>
  /// Raises change notifications only when the value differs, with changing before the store and
  /// changed after it.
  /// </summary>
  private void SetProperty<T>(ref T field, T value, string propertyName) {
    if (!EqualityComparer<T>.Default.Equals(field, value)) {
      RaiseNotifyPropertyChanging(propertyName);
      field = value;
      RaiseNotifyPropertyChanged(propertyName);
    }
  }

  /// <summary>
  /// Id del piano di produzione da elaborare
  /// </summary>
  [DataMember(Name = "P1")]
  [Column(Name = nameof(IdPianoProduzione))]
  public int IdPianoProduzione { get => mIdPianoProduzione; set => SetProperty(ref mIdPianoProduzione, value, nameof(IdPianoProduzione)); }

  /// <summary>
  /// Descrizione del piano di produzione
  /// </summary>
  [DataMember(Name = "P2")]
  [Column(Name = nameof(Descrizione)), Required]
  public string Descrizione { get => mDescrizione; set => SetProperty(ref mDescrizione, value, nameof(Descrizione)); }

  /// <summary>
  /// Data di riferimento di calcolo del piano
  /// </summary>
  [DataMember(Name = "P3")]
  [Column(Name = nameof(DataPiano)), Required]
  public DateTime DataPiano { get => mDataPiano; set => SetProperty(ref mDataPiano, value, nameof(DataPiano)); }

  /// <summary>
  /// Righe di dati in input e output del piano
  /// </summary>
  [DataMember]
  public ObservableSlave1N<RigaInputPianoProduzione> RigheInputPianoProduzione { get; set; }
  [DataMember]
  public ObservableSlave1N<RigaOutputPianoProduzione> RigheOutputPianoProduzione { get; set; }

  protected override void OnIsValid(MessageList messageList) {
  }
}
