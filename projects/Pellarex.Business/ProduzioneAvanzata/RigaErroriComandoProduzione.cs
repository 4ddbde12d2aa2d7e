/*
 * Holds one error row for a production command as a serializable temp-table item, identified by
 * command id and row id and stamped with an execution date and time plus the error text. Every
 * property setter goes through SetProperty, so field changes are announced to listeners only when
 * a value really differs.
 */
namespace Pellarex.ProduzioneAvanzata;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EstroAF;

/// <summary>
/// Each DataMember Name sets the serialized element name, so renaming one changes the data contract
/// seen by the other side.
/// </summary>
[DataContract(Namespace = "http://www.gestionale.example/entity")]
public sealed class RigaErroriComandoProduzione : AbstractTempTableItem {
  private int mIdComando;
  private int mIdRiga;
  /// <summary>
  /// Stored as a short, so row numbers above 32767 cannot be held.
  /// </summary>
  private short mNumeroRiga;
  private DateTime mDataEsecuzione;
  private int mOraEsecuzione;
  private string mErrore;

  /// <summary>
  /// Costruttore della classe
  /// </summary>
  public RigaErroriComandoProduzione() {
  }

  /// <summary>
  /// Equal values, null to null included, raise no events; Changing fires before the assignment and
  /// Changed after, so handlers see the old value and then the new one.
  /// </summary>
  private void SetProperty<T>(ref T field, T value, string propertyName) {
    if (!EqualityComparer<T>.Default.Equals(field, value)) {
      RaiseNotifyPropertyChanging(propertyName);
      field = value;
      RaiseNotifyPropertyChanged(propertyName);
    }
  }

  /// <summary>
  /// Id comando
  /// </summary>
  [DataMember(Name = "R1")]
  [Column(Name = nameof(IdComando))]
  public int IdComando { get => mIdComando; set => SetProperty(ref mIdComando, value, nameof(IdComando)); }

  /// <summary>
  /// Id riga
  /// </summary>
  [DataMember(Name = "RI")]
  [Column(Name = nameof(IdRiga))]
  public int IdRiga { get => mIdRiga; set => SetProperty(ref mIdRiga, value, nameof(IdRiga)); }

  /// <summary>
  /// Numero di riga
  /// </summary>
  [DataMember(Name = "R3")]
  [Column(Name = "NrRiga")]
  public short NumeroRiga { get => mNumeroRiga; set => SetProperty(ref mNumeroRiga, value, nameof(NumeroRiga)); }

  /// <summary>
  /// Data di esecuzione dell'elaborazione
  /// </summary>
  [DataMember(Name = "R4")]
  [Column(Name = nameof(DataEsecuzione))]
  public DateTime DataEsecuzione { get => mDataEsecuzione; set => SetProperty(ref mDataEsecuzione, value, nameof(DataEsecuzione)); }

  /// <summary>
  /// Ora di esecuzione dell'elaborazione
  /// </summary>
  [DataMember(Name = "R5")]
  [Column(Name = nameof(OraEsecuzione))]
  public int OraEsecuzione { get => mOraEsecuzione; set => SetProperty(ref mOraEsecuzione, value, nameof(OraEsecuzione)); }

  /// <summary>
  /// Eventuale errore associato alla riga
  /// </summary>
  [DataMember(Name = "R6")]
  [Column(Name = nameof(Errore))]
  public string Errore { get => mErrore; set => SetProperty(ref mErrore, value, nameof(Errore)); }
}
