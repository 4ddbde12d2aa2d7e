/*
 * Extends RigaSimulazioneDocumento with per-row values: a date plus Cubaggio, NumeroColli,
 * PesoLordo and PesoNetto, each serialized as a data member and mapped to a named column. Every
 * setter follows the same pattern: it does nothing when the new value equals the stored one,
 * otherwise it raises the changing notification, stores the value and raises the changed
 * notification. Listeners handling the first event therefore still see the old value.
 */
using Pellarex.Common;
using System;

namespace Pellarex.Acquisti
{
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class RigaSimulazioneTrasformazioneRichiesteOfferte : RigaSimulazioneDocumento
  {
    private System.DateTime mDataPresConsegnaConfermata;
    private decimal mCubaggio;
    private int mNumeroColli;
    private decimal mPesoLordo;
    private decimal mPesoNetto;

    /// <summary>
    /// Mapped to the column DataPresConsegna, the same column name RigaSimulazioneDocumentoRiordino
    /// uses for its property of this name.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.NoTemplateAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "DataPresConsegna")]
    public System.DateTime DataPresConsegnaConfermata
    {
      get
      {
        return this.mDataPresConsegnaConfermata;
      }
      set
      {
        if ((this.mDataPresConsegnaConfermata != value))
        {
          this.RaiseNotifyPropertyChanging("DataPresConsegnaConfermata");
          this.mDataPresConsegnaConfermata = value;
          this.RaiseNotifyPropertyChanged("DataPresConsegnaConfermata");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "Cubaggio")]
    public decimal Cubaggio
    {
      get
      {
        return this.mCubaggio;
      }
      set
      {
        // Decimal equality ignores scale, so setting 1.00 when 1.0 is stored counts as no change:
        // no events fire and the stored 1.0 keeps its scale.
        if ((this.mCubaggio != value))
        {
          this.RaiseNotifyPropertyChanging("Cubaggio");
          this.mCubaggio = value;
          this.RaiseNotifyPropertyChanged("Cubaggio");
        }
      }
    }

    /// <summary>
    /// Mapped to the column NrColli, not to a column named after the property; as an int it holds
    /// whole numbers only.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "NrColli")]
    public int NumeroColli
    {
      get
      {
        return this.mNumeroColli;
      }
      set
      {
        if ((this.mNumeroColli != value))
        {
          this.RaiseNotifyPropertyChanging("NumeroColli");
          this.mNumeroColli = value;
          this.RaiseNotifyPropertyChanged("NumeroColli");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "PesoLordo")]
    public decimal PesoLordo
    {
      get
      {
        return this.mPesoLordo;
      }
      set
      {
        if ((this.mPesoLordo != value))
        {
          this.RaiseNotifyPropertyChanging("PesoLordo");
          this.mPesoLordo = value;
          this.RaiseNotifyPropertyChanged("PesoLordo");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "PesoNetto")]
    public decimal PesoNetto
    {
      get
      {
        return this.mPesoNetto;
      }
      set
      {
        if ((this.mPesoNetto != value))
        {
          this.RaiseNotifyPropertyChanging("PesoNetto");
          this.mPesoNetto = value;
          this.RaiseNotifyPropertyChanged("PesoNetto");
        }
      }
    }
  }
}
