/*
 * Holds a from/to range of article commission category codes for a report built on
 * InvioMailBaseReportEntity. DalCodice and AlCodice both point MapInputProperty at
 * CategoriaProvvigioneAgente and are capped at 10 characters. Their setters notify before and
 * after storing, and only when the value actually changes. OnIsValid adds no messages.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
  /// <summary>
  ///   Entità CategorieProvvArticoloReportEntity
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CategorieProvvArticoloReportEntity : InvioMailBaseReportEntity
  {
    /// <summary>
    /// Both bounds start as null, so assigning null before any other value raises no notification.
    /// </summary>
    private string mDalCodice;
    private string mAlCodice;
    /// <summary>
    ///   Da Categoria provvigione articolo
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "CategoriaProvvigioneAgente")]
    [StringLen(10)]
    public string DalCodice
    {
      get { return mDalCodice; }
      set
      {
        if (mDalCodice != value)
        {
          RaiseNotifyPropertyChanging("DalCodice");
          mDalCodice = value;
          RaiseNotifyPropertyChanged("DalCodice");
        }
      }
    }

    /// <summary>
    ///   A Categoria provvigione articolo
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "CategoriaProvvigioneAgente")]
    [StringLen(10)]
    public string AlCodice
    {
      get { return mAlCodice; }
      set
      {
        // The inequality guard keeps listeners from seeing a changing/changed pair for a no-op
        // assignment, including null over null.
        if (mAlCodice != value)
        {
          RaiseNotifyPropertyChanging("AlCodice");
          mAlCodice = value;
          RaiseNotifyPropertyChanged("AlCodice");
        }
      }
    }
    /// <summary>
    ///   Controlla la validazione dell'entità
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
    }
  }
}
