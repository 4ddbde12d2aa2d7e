/*
 * Carries the parameters of a print run: year, tabulated period, destination folder, company
 * registry data and a flag map keyed by short. Setters with backing fields notify only when the
 * value changes, and validation here checks only that a destination folder is given.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class StampaF24Entity : AbstractActionViewEntity
  {
    private short mAnno;
    private string mPercorsoSalvataggio;
    private short mPeriodoTabellato;


    public StampaF24Entity()
        : base()
    {
      // Created here so the map starts empty rather than null; its auto-property setter can still
      // replace it, including with null.
      this.ParametriIvaTrimestrali = new Dictionary<short, bool>();
    }
    [System.Runtime.Serialization.DataMember]
    public Common.ParametriAziendaAnagrafiche DatiAnagrafici { get; set; }
    /// <summary>
    /// A short, so its default is zero until a value is assigned.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    [Required]
    [StringLen(4)]
    public short Anno
    {
      get
      {
        return this.mAnno;
      }
      set
      {
        if (this.mAnno != value)
        {
          this.RaiseNotifyPropertyChanging("Anno");
          this.mAnno = value;
          this.RaiseNotifyPropertyChanged("Anno");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public string PercorsoSalvataggio
    {
      get
      {
        return this.mPercorsoSalvataggio;
      }
      set
      {
        if (this.mPercorsoSalvataggio != value)
        {
          this.RaiseNotifyPropertyChanging("PercorsoSalvataggio");
          this.mPercorsoSalvataggio = value;
          this.RaiseNotifyPropertyChanged("PercorsoSalvataggio");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    [Required]
    public short PeriodoTabellato
    {
      get
      {
        return this.mPeriodoTabellato;
      }
      set
      {
        if (this.mPeriodoTabellato != value)
        {
          this.RaiseNotifyPropertyChanging("PeriodoTabellato");
          this.mPeriodoTabellato = value;
          this.RaiseNotifyPropertyChanged("PeriodoTabellato");
        }
      }
    }
    /// <summary>
    /// Auto-property: replacing the dictionary or editing its entries raises no property
    /// notification.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Dictionary<short, Boolean> ParametriIvaTrimestrali { get; set; }


    /// <summary>
    /// String.IsNullOrEmpty rejects null and "" but lets a whitespace-only path through; Anno and
    /// PeriodoTabellato are not checked here.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      if (String.IsNullOrEmpty(this.PercorsoSalvataggio))
      {
        messageList.Add(new MessageItem("Non è stata selezionata la cartella di destinazione", -1, MessageType.Error));
      }
    }
  }
}
