/*
 * Extends TestaSimulazioneDocumento with a Bollettario code and four totals: TotaleNumeroColli,
 * TotalePesoNetto, TotalePesoLordo and TotaleCubaggio. The totals are plain stored values; no code
 * in this class derives them from rows, so they hold only what is assigned to them. Each setter
 * raises the changing and changed notifications around the assignment, and only on a real change
 * of value.
 */
using Pellarex.Common;

namespace Pellarex.Acquisti
{
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class TestaSimulazioneTrasformazioneRichiesteOfferte : TestaSimulazioneDocumento
  {
    private string mBollettario;
    private int mTotaleNumeroColli;
    private decimal mTotalePesoNetto;
    private decimal mTotalePesoLordo;
    private decimal mTotaleCubaggio;

    /// <summary>
    /// Declared with a string length of 10 and mapped to the column CodBollettario; the setter
    /// itself does not check the length, so a longer string is stored as given.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.StringLenAttribute(10)]
    [Pellarex.EstroAF.ColumnAttribute(Name="CodBollettario")]
    public string Bollettario
    {
      get
      {
        return this.mBollettario;
      }
      set
      {
        if ((this.mBollettario != value))
        {
          this.RaiseNotifyPropertyChanging("Bollettario");
          this.mBollettario = value;
          this.RaiseNotifyPropertyChanged("Bollettario");
        }
      }
    }

    /// <summary>
    /// Mapped to TotaleNrColli; being an int, it cannot hold fractional counts, unlike the decimal
    /// totals below.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "TotaleNrColli")]
    public int TotaleNumeroColli
    {
      get
      {
        return this.mTotaleNumeroColli;
      }
      set
      {
        if ((this.mTotaleNumeroColli != value))
        {
          this.RaiseNotifyPropertyChanging("TotaleNumeroColli");
          this.mTotaleNumeroColli = value;
          this.RaiseNotifyPropertyChanged("TotaleNumeroColli");
        }
      }
    }

    /// <summary>
    /// Decimal comparison ignores trailing zeros, so setting 12.50 over a stored 12.5 leaves 12.5
    /// in place and raises no events.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "TotalePesoNetto")]
    public decimal TotalePesoNetto
    {
      get
      {
        return this.mTotalePesoNetto;
      }
      set
      {
        if ((this.mTotalePesoNetto != value))
        {
          this.RaiseNotifyPropertyChanging("TotalePesoNetto");
          this.mTotalePesoNetto = value;
          this.RaiseNotifyPropertyChanged("TotalePesoNetto");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "TotalePesoLordo")]
    public decimal TotalePesoLordo
    {
      get
      {
        return this.mTotalePesoLordo;
      }
      set
      {
        if ((this.mTotalePesoLordo != value))
        {
          this.RaiseNotifyPropertyChanging("TotalePesoLordo");
          this.mTotalePesoLordo = value;
          this.RaiseNotifyPropertyChanged("TotalePesoLordo");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "TotaleCubaggio")]
    public decimal TotaleCubaggio
    {
      get
      {
        return this.mTotaleCubaggio;
      }
      set
      {
        if ((this.mTotaleCubaggio != value))
        {
          this.RaiseNotifyPropertyChanging("TotaleCubaggio");
          this.mTotaleCubaggio = value;
          this.RaiseNotifyPropertyChanged("TotaleCubaggio");
        }
      }
    }


  }
}
