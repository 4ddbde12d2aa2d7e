/*
 * Extends RigaSimulazioneDocumento with one serialized date, DataPresConsegnaConfermata, whose
 * setter raises change notifications only when the value really differs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Acquisti
{
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class RigaSimulazioneDocumentoRiordino : RigaSimulazioneDocumento
  {
    System.DateTime mDataPresConsegnaConfermata;
    /// <summary>
    /// The property is read and written through the column DataPresConsegna; DateTime equality
    /// compares ticks only, so a value differing just in Kind raises no events and is not stored.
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
  }
}
