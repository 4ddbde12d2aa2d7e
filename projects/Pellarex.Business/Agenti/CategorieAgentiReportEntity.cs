/*
 * Holds a from/to range of agent category codes, as a report entity built on
 * InvioMailBaseReportEntity. Both bounds name the same source property, CategoriaAgente, in
 * MapInputProperty, and both are limited to 10 characters by StringLen. Each setter raises the
 * changing notification, stores the value, then raises changed. It skips all three steps when the
 * value is unchanged. The validation override adds no messages of its own.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
  /// <summary>
  /// Entità CategorieAgentiReportEntity
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CategorieAgentiReportEntity : InvioMailBaseReportEntity
  {
    private String mDalCodice;
    private String mAlCodice;
    /// <summary>
    /// Da Categoria agente
    /// </summary>
    [DataMember]
    [StringLen(10)]
    [MapInputProperty(SourcePropertyName = "CategoriaAgente")]
    public String DalCodice
    {
      get { return mDalCodice; }
      set
      {
        // String != compares contents, not references, so assigning an equal code such as "A01"
        // over "A01" raises nothing.
        if (mDalCodice != value)
        {
          this.RaiseNotifyPropertyChanging("DalCodice");
          mDalCodice = value;
          this.RaiseNotifyPropertyChanged("DalCodice");
        }
      }
    }

    /// <summary>
    /// A Categoria agente
    /// </summary>
    [DataMember]
    [StringLen(10)]
    [MapInputProperty(SourcePropertyName = "CategoriaAgente")]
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
