/*
 * Parameters and results for an IVA scorporo over invoiced receipts. A year and a month, both
 * marked Required, and an optional party id select the period, while TabellaScontrini holds the
 * resulting rows and ParametriScontrini carries further settings. OnIsValid adds no checks of its
 * own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class ScorporoIvaScontriniFatturatiEntity : AbstractActionViewEntity
  {
    #region Variabili

    /// <summary>
    /// Stored as short. No range is enforced in this class, so a Mese outside 1–12 is accepted
    /// here.
    /// </summary>
    private short mAnno;
    private short mMese;
    private int mIdAnagrafica;
    private TempTable mTabellaScontrini;

    #endregion

    protected override void OnIsValid(MessageList messageList)
    {
    }

    #region Proprieta'

    [DataMember]
    [Required(Title = "Anno")]
    public short Anno
    {
      get { return mAnno; }
      set
      {
        if (mAnno != value)
        {
          RaiseNotifyPropertyChanging("Anno");
          mAnno = value;
          RaiseNotifyPropertyChanged("Anno");
        }
      }
    }

    [DataMember]
    [Required(Title = "Mese")]
    public short Mese
    {
      get { return mMese; }
      set
      {
        if (mMese != value)
        {
          RaiseNotifyPropertyChanging("Mese");
          mMese = value;
          RaiseNotifyPropertyChanged("Mese");
        }
      }
    }

    [DataMember]
    public int IdAnagrafica
    {
      get { return mIdAnagrafica; }
      set
      {
        if (mIdAnagrafica != value)
        {
          RaiseNotifyPropertyChanging("IdAnagrafica");
          mIdAnagrafica = value;
          RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }

    /// <summary>
    /// Likely holds ScontrinoDaScorporare rows given the name, but this class never reads the
    /// table's contents.
    /// </summary>
    [DataMember]
    public TempTable TabellaScontrini
    {
      get { return mTabellaScontrini; }
      set
      {
        if (mTabellaScontrini != value)
        {
          RaiseNotifyPropertyChanging("TabellaScontrini");
          mTabellaScontrini = value;
          RaiseNotifyPropertyChanged("TabellaScontrini");
        }
      }
    }

    /// <summary>
    /// Auto-property: assigning it raises no change notifications, unlike the other properties.
    /// </summary>
    [DataMember]
    public ParametriScontrini ParametriScontrini { get; set; }

    #endregion
  }
}
