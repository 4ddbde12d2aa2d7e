/*
 * Sets TipoFamiglia to Azienda in its constructor and adds nothing else; its OnIsValid only
 * delegates to the base validation.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
  [DataContract(Namespace = "http://www.vendor.example/entity")]
  public abstract class FatturatoAcquistatoAziendaEntity : FatturatoAcquistatoEntity
  {
    public FatturatoAcquistatoAziendaEntity() : base()
    {
      TipoFamiglia = Enum.TipoFamigliaDocumento.Azienda;
    }

    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);
    }
  }
}
