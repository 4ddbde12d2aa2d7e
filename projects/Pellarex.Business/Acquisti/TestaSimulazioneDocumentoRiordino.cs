/*
 * Adds the string RagioneSocialeFornitore, mapped to a column of the same name, to
 * TestaSimulazioneDocumento; its setter raises changing and changed notifications around the
 * assignment, and only when the new string differs by value from the stored one.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class TestaSimulazioneDocumentoRiordino : TestaSimulazioneDocumento
  {
    string mRagioneSocialeFornitore;
    [System.Runtime.Serialization.DataMemberAttribute]
    [Pellarex.EstroAF.ColumnAttribute(Name = "RagioneSocialeFornitore")]
    public string RagioneSocialeFornitore
    {
      get
      {
        return this.mRagioneSocialeFornitore;
      }
      set
      {
        if ((this.mRagioneSocialeFornitore != value))
        {
          this.RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
          this.mRagioneSocialeFornitore = value;
          this.RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
        }
      }
    }
  }
}
