/*
 * Edits a credit line as a card entity. Every mapped property goes through a backing field and
 * raises change notifications only on a real change, and OnIsValid rejects a line whose
 * TipoRapporto is Nessuno. GestioneDateValidita is the one plain auto-property and takes no part
 * in either mechanism.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  public class LineeCreditoEntity : AbstractCardEntity
  {
    private int mIdLineaDiCredito;
    private string mDescrizione;
    private int mIdBanca;
    private string mDivisa;
    private decimal mImportoCastelletto;
    private TipoRapporto mTipoRapporto;

    public LineeCreditoEntity()
    {
    }

    [DataMember]
    [Column(Name = "IdLineaCredito")]
    public int IdLineaDiCredito
    {
      get { return mIdLineaDiCredito; }
      // The guard skips notification when the value is unchanged, so assigning 5 to an
      // IdLineaDiCredito that is already 5 raises nothing. Otherwise Changing fires before the
      // field is overwritten and Changed fires after it.
      set
      {
        if (mIdLineaDiCredito != value)
        {
          RaiseNotifyPropertyChanging(nameof(IdLineaDiCredito));
          mIdLineaDiCredito = value;
          RaiseNotifyPropertyChanged(nameof(IdLineaDiCredito));
        }
      }
    }
    /// <summary>
    /// Descrizione carries Required and StringLen(40). OnIsValid below adds no message of its own
    /// about the description.
    /// </summary>
    [DataMember]
    [Required(Title = "Descrizione")]
    [StringLen(40)]
    [Column(Name = "Descrizione")]
    public string Descrizione
    {
      get { return mDescrizione; }
      set
      {
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Descrizione));
          mDescrizione = value;
          RaiseNotifyPropertyChanged(nameof(Descrizione));
        }
      }
    }
    [DataMember]
    [Column(Name = "IdBanca")]
    public int IdBanca
    {
      get { return mIdBanca; }
      set
      {
        if (mIdBanca != value)
        {
          RaiseNotifyPropertyChanging(nameof(IdBanca));
          mIdBanca = value;
          RaiseNotifyPropertyChanged(nameof(IdBanca));
        }
      }
    }
    [DataMember]
    [Column(Name = "CodDivisa")]
    public string Divisa
    {
      get { return mDivisa; }
      set
      {
        if (mDivisa != value)
        {
          RaiseNotifyPropertyChanging(nameof(Divisa));
          mDivisa = value;
          RaiseNotifyPropertyChanged(nameof(Divisa));
        }
      }
    }
    [DataMember]
    [Column(Name = "ImportoCastelletto")]
    public decimal ImportoCastelletto
    {
      get { return mImportoCastelletto; }
      set
      {
        if (mImportoCastelletto != value)
        {
          RaiseNotifyPropertyChanging(nameof(ImportoCastelletto));
          mImportoCastelletto = value;
          RaiseNotifyPropertyChanged(nameof(ImportoCastelletto));
        }
      }
    }
    [DataMember]
    [Column(Name = "TipoRapporto")]
    public TipoRapporto TipoRapporto
    {
      get { return mTipoRapporto; }
      set
      {
        if (mTipoRapporto != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoRapporto));
          mTipoRapporto = value;
          RaiseNotifyPropertyChanged(nameof(TipoRapporto));
        }
      }
    }
    /// <summary>
    /// An auto-property with no Column attribute and no backing field, so setting it raises no
    /// PropertyChanging or PropertyChanged events.
    /// </summary>
    [DataMember]
    public bool GestioneDateValidita { get; set; }

    /// <summary>
    /// Adds a message naming TipoRapporto when the value is Nessuno. Any other enum value passes
    /// this check.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      if (TipoRapporto == Pellarex.Enum.TipoRapporto.Nessuno)
      {
        messageList.Add(new MessageItem("Impostare il Tipo Rapporto", -1, nameof(TipoRapporto)));
      }
    }
  }
}
