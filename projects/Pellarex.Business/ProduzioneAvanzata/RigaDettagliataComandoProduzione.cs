namespace Pellarex.ProduzioneAvanzata;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EstroAF;

/// <summary>
/// Row of a production command's detail, stored as a temp-table item. The DataContract namespace
/// and the short member names R1 to R6 form the wire contract, so renaming them breaks any client
/// that exchanges this row. Members with no Name serialize under the property name, so renaming
/// those properties changes the contract too.
/// </summary>
[DataContract(Namespace = "http://www.gestionale.example/entity")]
public sealed class RigaDettagliataComandoProduzione : AbstractTempTableItem {
  /// <summary>
  /// Each property below reads and writes one of these fields through SetProperty. Writing a field
  /// directly skips the change notifications.
  /// </summary>
  private int mIdComando;
  private int mIdRiga;
  private int mNrRiga;
  private short mSequenza;
  /// <summary>
  /// Articolo, UnitaMisura and Quantita map to the columns CodArt, CodUnMis and Qta, and
  /// Descrizione maps to DescrizioneDettaglio. Code that reads the table by column must use those
  /// names, not the property names.
  /// </summary>
  private string mArticolo;
  private string mUnitaMisura;
  private decimal mQuantita;
  /// <summary>
  /// Lot, serial, coordinates and variants are each kept as a separate id and code pair. Nothing
  /// here keeps an id in step with its code, so the caller sets both.
  /// </summary>
  private int mIdLotto;
  private string mLotto;
  private int mIdMatricola;
  private string mMatricola;
  private int mIdCoordinataX;
  private string mCoordinataX;
  private int mIdCoordinataY;
  private string mCoordinataY;
  private int mIdCoordinataZ;
  private string mCoordinataZ;
  private int mIdCoordinataW;
  private string mCoordinataW;
  private int mIdVariante1;
  private string mVariante1;
  private int mIdVariante2;
  private string mVariante2;
  private int mIdVariante3;
  private string mVariante3;
  private int mIdVariante4;
  private string mVariante4;
  private int mIdVariante5;
  private string mVariante5;
  private string mAttributo;
  private int mAnno;
  private string mDescrizione;
  /// <summary>
  /// DateTime is a value type, so a date never assigned holds DateTime.MinValue rather than null.
  /// Likewise the ints and Quantita start at zero.
  /// </summary>
  private DateTime mDataScadenza;
  private DateTime mDataProduzione;
  private DateTime mDataCarico;

  /// <summary>
  /// Costruttore della classe
  /// </summary>
  public RigaDettagliataComandoProduzione() {
  }

  /// <summary>
  /// Raises the changing notification, stores the value, then raises the changed notification. In
  /// that order, handlers of the first event still read the old value. Assigning an equal value
  /// raises nothing. Strings compare by content, so null and an empty string count as different and
  /// do notify.
  /// </summary>
  private void SetProperty<T>(ref T field, T value, string propertyName) {
    if (!EqualityComparer<T>.Default.Equals(field, value)) {
      RaiseNotifyPropertyChanging(propertyName);
      field = value;
      RaiseNotifyPropertyChanged(propertyName);
    }
  }

  /// <summary>
  /// Id del comando di produzione
  /// </summary>
  [DataMember(Name = "R1")]
  [Column(Name = nameof(IdComando))]
  public int IdComando { get => mIdComando; set => SetProperty(ref mIdComando, value, nameof(IdComando)); }

  /// <summary>
  /// Id univoco della riga
  /// </summary>
  [DataMember(Name = "R2")]
  [Column(Name = nameof(IdRiga))]
  public int IdRiga { get => mIdRiga; set => SetProperty(ref mIdRiga, value, nameof(IdRiga)); }

  /// <summary>
  /// Numero di riga 
  /// </summary>
  [DataMember]
  [Column(Name = nameof(NrRiga))]
  public int NrRiga { get => mNrRiga; set => SetProperty(ref mNrRiga, value, nameof(NrRiga)); }

  /// <summary>
  /// Numero di sequenza di accorpamento delle righe di distinta
  /// </summary>
  [DataMember(Name = "R3")]
  [Column(Name = nameof(Sequenza))]
  public short Sequenza { get => mSequenza; set => SetProperty(ref mSequenza, value, nameof(Sequenza)); }

  /// <summary>
  /// Codice articolo
  /// </summary>
  [DataMember(Name = "R4")]
  [Column(Name = "CodArt")]
  public string Articolo { get => mArticolo; set => SetProperty(ref mArticolo, value, nameof(Articolo)); }

  /// <summary>
  /// Unità di misura
  /// </summary>
  [DataMember(Name = "R5")]
  [Column(Name = "CodUnMis")]
  public string UnitaMisura { get => mUnitaMisura; set => SetProperty(ref mUnitaMisura, value, nameof(UnitaMisura)); }

  /// <summary>
  /// Quantità
  /// </summary>
  [DataMember(Name = "R6")]
  [Column(Name = "Qta")]
  public decimal Quantita { get => mQuantita; set => SetProperty(ref mQuantita, value, nameof(Quantita)); }

  /// <summary>
  /// Id lotto
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdLotto))]
  public int IdLotto { get => mIdLotto; set => SetProperty(ref mIdLotto, value, nameof(IdLotto)); }

  /// <summary>
  /// Codice lotto
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Lotto))]
  public string Lotto { get => mLotto; set => SetProperty(ref mLotto, value, nameof(Lotto)); }

  /// <summary>
  /// Id matricola
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdMatricola))]
  public int IdMatricola { get => mIdMatricola; set => SetProperty(ref mIdMatricola, value, nameof(IdMatricola)); }

  /// <summary>
  /// Codice matricola
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Matricola))]
  public string Matricola { get => mMatricola; set => SetProperty(ref mMatricola, value, nameof(Matricola)); }

  /// <summary>
  /// Id coordinata X
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdCoordinataX))]
  public int IdCoordinataX { get => mIdCoordinataX; set => SetProperty(ref mIdCoordinataX, value, nameof(IdCoordinataX)); }

  /// <summary>
  /// Codice coordinata X
  /// </summary>
  [DataMember]
  [Column(Name = nameof(CoordinataX))]
  public string CoordinataX { get => mCoordinataX; set => SetProperty(ref mCoordinataX, value, nameof(CoordinataX)); }

  /// <summary>
  /// Id coordinata Y
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdCoordinataY))]
  public int IdCoordinataY { get => mIdCoordinataY; set => SetProperty(ref mIdCoordinataY, value, nameof(IdCoordinataY)); }

  /// <summary>
  /// Codice coordinata Y
  /// </summary>
  [DataMember]
  [Column(Name = nameof(CoordinataY))]
  public string CoordinataY { get => mCoordinataY; set => SetProperty(ref mCoordinataY, value, nameof(CoordinataY)); }

  /// <summary>
  /// Id coordinata Z
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdCoordinataZ))]
  public int IdCoordinataZ { get => mIdCoordinataZ; set => SetProperty(ref mIdCoordinataZ, value, nameof(IdCoordinataZ)); }

  /// <summary>
  /// Codice coordinata Z
  /// </summary>
  [DataMember]
  [Column(Name = nameof(CoordinataZ))]
  public string CoordinataZ { get => mCoordinataZ; set => SetProperty(ref mCoordinataZ, value, nameof(CoordinataZ)); }

  /// <summary>
  /// Id coordinata W
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdCoordinataW))]
  public int IdCoordinataW { get => mIdCoordinataW; set => SetProperty(ref mIdCoordinataW, value, nameof(IdCoordinataW)); }

  /// <summary>
  /// Codice coordinata W
  /// </summary>
  [DataMember]
  [Column(Name = nameof(CoordinataW))]
  public string CoordinataW { get => mCoordinataW; set => SetProperty(ref mCoordinataW, value, nameof(CoordinataW)); }

  /// <summary>
  /// Id variante 1
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdVariante1))]
  public int IdVariante1 { get => mIdVariante1; set => SetProperty(ref mIdVariante1, value, nameof(IdVariante1)); }

  /// <summary>
  /// Codice variante 1
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Variante1))]
  public string Variante1 { get => mVariante1; set => SetProperty(ref mVariante1, value, nameof(Variante1)); }

  /// <summary>
  /// Id variante 2
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdVariante2))]
  public int IdVariante2 { get => mIdVariante2; set => SetProperty(ref mIdVariante2, value, nameof(IdVariante2)); }

  /// <summary>
  /// Codice variante 2
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Variante2))]
  public string Variante2 { get => mVariante2; set => SetProperty(ref mVariante2, value, nameof(Variante2)); }

  /// <summary>
  /// Id variante 3
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdVariante3))]
  public int IdVariante3 { get => mIdVariante3; set => SetProperty(ref mIdVariante3, value, nameof(IdVariante3)); }

  /// <summary>
  /// Codice variante 3
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Variante3))]
  public string Variante3 { get => mVariante3; set => SetProperty(ref mVariante3, value, nameof(Variante3)); }

  /// <summary>
  /// Id variante 4
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdVariante4))]
  public int IdVariante4 { get => mIdVariante4; set => SetProperty(ref mIdVariante4, value, nameof(IdVariante4)); }

  /// <summary>
  /// Codice variante 4
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Variante4))]
  public string Variante4 { get => mVariante4; set => SetProperty(ref mVariante4, value, nameof(Variante4)); }

  /// <summary>
  /// Id variante 5
  /// </summary>
  [DataMember]
  [Column(Name = nameof(IdVariante5))]
  public int IdVariante5 { get => mIdVariante5; set => SetProperty(ref mIdVariante5, value, nameof(IdVariante5)); }

  /// <summary>
  /// Codice variante 5
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Variante5))]
  public string Variante5 { get => mVariante5; set => SetProperty(ref mVariante5, value, nameof(Variante5)); }

  /// <summary>
  /// Codice attributo
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Attributo))]
  public string Attributo { get => mAttributo; set => SetProperty(ref mAttributo, value, nameof(Attributo)); }

  /// <summary>
  /// Anno
  /// </summary>
  [DataMember]
  [Column(Name = nameof(Anno))]
  public int Anno { get => mAnno; set => SetProperty(ref mAnno, value, nameof(Anno)); }

  /// <summary>
  /// Descrizione del dettaglio associato
  /// </summary>
  [DataMember]
  [Column(Name = "DescrizioneDettaglio")]
  public string Descrizione { get => mDescrizione; set => SetProperty(ref mDescrizione, value, nameof(Descrizione)); }

  /// <summary>
  /// Data di scadenza della riga
  /// </summary>
  [DataMember]
  [Column(Name = nameof(DataScadenza))]
  public DateTime DataScadenza { get => mDataScadenza; set => SetProperty(ref mDataScadenza, value, nameof(DataScadenza)); }

  /// <summary>
  /// Data di produzione della riga
  /// </summary>
  [DataMember]
  [Column(Name = nameof(DataProduzione))]
  public DateTime DataProduzione { get => mDataProduzione; set => SetProperty(ref mDataProduzione, value, nameof(DataProduzione)); }

  /// <summary>
  /// Data di carico della riga
  /// </summary>
  [DataMember]
  [Column(Name = nameof(DataCarico))]
  public DateTime DataCarico { get => mDataCarico; set => SetProperty(ref mDataCarico, value, nameof(DataCarico)); }
}
