/*
 * Represents one selectable account row kept in a temporary table, with change notification on
 * every property. Each setter compares the new value with the stored one. Only when they differ
 * does it raise PropertyChanging, write the field and raise PropertyChanged, so assigning the same
 * value again is silent.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaPianoConti : AbstractTempTableItem
  {
    /// <summary>
    /// IsChecked is the only field here with no Column attribute, so it has no column mapping,
    /// although it is still serialized as a DataMember.
    /// </summary>
    private bool mIsChecked;
    private string mConto;
    private string mDescrizione;
    private string mPadre;
    private int mLivello;

    [DataMember]
    public bool IsChecked
    {
      get { return mIsChecked; }
      set
      {
        if (mIsChecked != value)
        {
          RaiseNotifyPropertyChanging("IsChecked");
          mIsChecked = value;
          RaiseNotifyPropertyChanged("IsChecked");
        }
      }
    }

    /// <summary>
    /// This maps to the column CodConto rather than Conto, so the Name here must follow any rename
    /// of that column.
    /// </summary>
    [DataMember]
    [Column(Name = "CodConto")]
    public string Conto
    {
      get { return mConto; }
      set
      {
        if (mConto != value)
        {
          RaiseNotifyPropertyChanging("Conto");
          mConto = value;
          RaiseNotifyPropertyChanged("Conto");
        }
      }
    }

    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione
    {
      get { return mDescrizione; }
      set
      {
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging("Descrizione");
          mDescrizione = value;
          RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }
    
    [DataMember]
    [Column(Name = "Padre")]
    public string Padre
    {
      get { return mPadre; }
      set
      {
        if (mPadre != value)
        {
          RaiseNotifyPropertyChanging("Padre");
          mPadre = value;
          RaiseNotifyPropertyChanged("Padre");
        }
      }
    }
    
    [DataMember]
    [Column(Name = "Livello")]
    public int Livello
    {
      get { return mLivello; }
      set
      {
        if (mLivello != value)
        {
          RaiseNotifyPropertyChanging("Livello");
          mLivello = value;
          RaiseNotifyPropertyChanged("Livello");
        }
      }
    }
  }
}
