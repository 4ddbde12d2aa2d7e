/*
 * Carries one error found while analysing data for commission generation: an id, the row number it
 * refers to and a text, each mapped to a temporary-table column. The three-argument constructor
 * fills those values and marks the item Added, while the parameterless one leaves every field at
 * its default and the state as the base class sets it.
 */
using  Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    /// <summary>
    /// classe di supporto analisi dati e segnalazione errori dati generazione provvigioni
    /// </summary>
   public class ErroriRapportiAgente : AbstractTempTableItem
    {
       #region tags

       [System.Runtime.Serialization.DataMember]
       [Column(Name = "Id")]
       public int Id
       {
           get { return mId; }
           set
           {
               if (mId != value)
               {
                   base.RaiseNotifyPropertyChanging("Id");
                   mId = value;
                   base.RaiseNotifyPropertyChanged("Id");
               }
           }
       }  
       [System.Runtime.Serialization.DataMember]
       [Column(Name = "NumeroRiga")]
       public int NumeroRiga
       {
           get { return mNumeroRiga; }
           set
           {
               if (mNumeroRiga != value)
               {
                   base.RaiseNotifyPropertyChanging("NumeroRiga");
                   mNumeroRiga = value;
                   base.RaiseNotifyPropertyChanged("NumeroRiga");
               }
           }
       }
       
       [System.Runtime.Serialization.DataMember]
       [Column(Name = "Descrizione")]
       public string Descrizione
       {
           get { return mDescrizione; }
           set
           {
               if (mDescrizione != value)
               {
                   base.RaiseNotifyPropertyChanging("Descrizione");
                   mDescrizione = value;
                   base.RaiseNotifyPropertyChanged("Descrizione");
               }
           }
       }
       #endregion

       private int mId;
       private int mNumeroRiga;
       private string mDescrizione;
        #region costructors

       /// <summary>
       /// Leaves Id and NumeroRiga at 0 and Descrizione at null.
       /// </summary>
       public ErroriRapportiAgente()
       {
       }

       public ErroriRapportiAgente(int id, int numeroRiga, string descrizione)
       {
           this.Id = id;
           this.NumeroRiga = numeroRiga;
           this.Descrizione = descrizione;
           // State is assigned after the three properties, so the item is marked Added once its
           // values are in place; the setters have already raised notifications for each value
           // that differed from its default.
           base.State = EntityState.Added;
       }
        #endregion
    }
}
