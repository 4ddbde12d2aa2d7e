/*
 * Adds two string properties, Commessa and Sottocommessa, to RigaDocumentoOrigine, serialized as
 * data members and mapped to the columns CodCommessa and CodSottocommessa rather than to columns
 * named after the properties.
 */
using Pellarex.Common;

namespace Pellarex.Acquisti
{
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class RigaDocumentoTrasformazioneRichiesteOfferteSelezione : RigaDocumentoOrigine
  {
    string mCommessa;
    string mSottocommessa;

    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "CodCommessa")]
    public string Commessa
    {
      get
      {
        return this.mCommessa;
      }
      set
      {
        // String != compares by value, so assigning an equal string raises no events; otherwise
        // the changing event fires while the old value is still stored and the changed event after
        // the update.
        if ((this.mCommessa != value))
        {
          this.RaiseNotifyPropertyChanging("Commessa");
          this.mCommessa = value;
          this.RaiseNotifyPropertyChanged("Commessa");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "CodSottocommessa")]
    public string Sottocommessa
    {
      get
      {
        return this.mSottocommessa;
      }
      set
      {
        if ((this.mSottocommessa != value))
        {
          this.RaiseNotifyPropertyChanging("Sottocommessa");
          this.mSottocommessa = value;
          this.RaiseNotifyPropertyChanged("Sottocommessa");
        }
      }
    }
  }
}
