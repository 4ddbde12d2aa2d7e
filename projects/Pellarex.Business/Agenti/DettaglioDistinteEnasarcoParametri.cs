using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
  /// <summary>
  /// Classe di supporto alla lettura dei dati delle distinte Enasarco quote
  /// </summary>
  public class DettaglioDistinteEnasarcoParametri : GenericParamEntity
  {
    #region PROPRIETÀ

    /// <summary>
    /// Idoc della riga dei dettagli
    /// </summary>
    [DataMember]
    public int IdDoc
    {
      // SetRigaDettaglio copies IdDoc and IdRiga onto every quota row it sets, so both must be
      // filled first.
      get;
      set;
    }

    /// <summary>
    /// id della riga di dettaglio per cui selezionare
    /// </summary>
    [DataMember]
    public int IdRiga
    {
      get;
      set;
    }

    #endregion
  }
}
