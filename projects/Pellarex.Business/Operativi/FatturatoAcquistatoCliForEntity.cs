/*
 * Sets TipoFamiglia to Anagrafica in its constructor and adds two ordering flags, each stored with
 * changing and changed notifications; its OnIsValid only runs the base validation.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
  [DataContract(Namespace = "http://www.vendor.example/entity")]
  public abstract class FatturatoAcquistatoCliForEntity : FatturatoAcquistatoEntity
  {
    /// <summary>
    /// Backing field for OrdinatoPerAnagrafica, read and written only through that property.
    /// </summary>
    private bool mOrdinatoPerAngrafica;
    private bool mOrdinatoPerFatturato;

    public FatturatoAcquistatoCliForEntity() : base()
    {
      TipoFamiglia = Enum.TipoFamigliaDocumento.Anagrafica;
    }

    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);
    }

    /// <summary>
    /// The two ordering flags are independent; nothing here stops both, or neither, from being set.
    /// </summary>
    [DataMember]
    public bool OrdinatoPerAnagrafica
    {
      get => mOrdinatoPerAngrafica;
      set
      {
        if(mOrdinatoPerAngrafica != value)
        {
          RaiseNotifyPropertyChanging(nameof(OrdinatoPerAnagrafica));
          mOrdinatoPerAngrafica = value;
          RaiseNotifyPropertyChanged(nameof(OrdinatoPerAnagrafica));
        }
      }
    }
    [DataMember]
    public bool OrdinatoPerFatturato
    {
      get => mOrdinatoPerFatturato;
      set
      {
        if(mOrdinatoPerFatturato != value)
        {
          RaiseNotifyPropertyChanging(nameof(OrdinatoPerFatturato));
          mOrdinatoPerFatturato = value;
          RaiseNotifyPropertyChanged(nameof(OrdinatoPerFatturato));
        }
      }
    }
  }
}
