/*
 * Holds a category record made of a code and a required description, both serializable and mapped
 * to columns, with setters that notify before and after a change only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CategorieAttivitaTicketEntity : AbstractCardEntity
  {   
    #region Fields

    private string mCategoriaAttivitaTicket;
    private string mDescrizione;

    #endregion

    /// <summary>
    /// Its column CodCategoriaAttivitaTicket is the same name that
    /// CodiciAttivitaTicketEntity.CategoriaAttivitaTicket maps to.
    /// </summary>
    [DataMember]
    [NoTemplate]
    [Column(Name = "CodCategoriaAttivitaTicket")]
    public string CategoriaAttivitaTicket
    {
      get
      {
        return this.mCategoriaAttivitaTicket;
      }
      set
      {
        if (mCategoriaAttivitaTicket != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaAttivitaTicket");
          this.mCategoriaAttivitaTicket = value;
          this.RaiseNotifyPropertyChanged("CategoriaAttivitaTicket");
        }
      }
    }

    [DataMember]
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
    public string Descrizione
    {
      get
      {
        return this.mDescrizione;
      }
      set
      {
        if (mDescrizione != value)
        {
          this.RaiseNotifyPropertyChanging("Descrizione");
          this.mDescrizione = value;
          this.RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    /// <summary>
    /// Adds no messages, leaving the list exactly as it was passed in.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    { }
  }
}
