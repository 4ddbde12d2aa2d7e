/*
 * Holds a from/to range of commission category codes for a report entity derived from
 * InvioMailBaseReportEntity. Both properties take their input from the CategoriaProvvigione source
 * property, are limited to 10 characters and are serialized as DataMember. Setters follow a fixed
 * order: changing event, assignment, changed event, all skipped when the new string equals the
 * stored one.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
  /// <summary>
  /// Entità CategorieProvvigioniReportEntity
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CategorieProvvigioniReportEntity : InvioMailBaseReportEntity
  {
    private String mDalCodice;
    private String mAlCodice;
    /// <summary>
    /// Da Categoria provvigione
    /// </summary>
    [DataMember]
    [StringLen(10)]
    [MapInputProperty(SourcePropertyName = "CategoriaProvvigione")]
    public String DalCodice
    {
      get { return mDalCodice; }
      set
      {
        // Comparison is by string value, so "X" replacing an equal "X" built elsewhere is treated
        // as no change.
        if (mDalCodice != value)
        {
          this.RaiseNotifyPropertyChanging("DalCodice");
          mDalCodice = value;
          this.RaiseNotifyPropertyChanged("DalCodice");
        }
      }
    }

    /// <summary>
    /// A Categoria provvigione
    /// </summary>
    [DataMember]
    [StringLen(10)]
    [MapInputProperty(SourcePropertyName = "CategoriaProvvigione")]
    public String AlCodice
    {
      get { return mAlCodice; }
      set
      {
        if (mAlCodice != value)
        {
          this.RaiseNotifyPropertyChanging("AlCodice");
          mAlCodice = value;
          this.RaiseNotifyPropertyChanged("AlCodice");
        }
      }
    }

    /// <summary>
    /// Controlla la validazione dell'entità
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
    }
  }
}
