/*
 * Holds one row of a temporary table with eleven values: ids, codes, dates, a protocol number,
 * texts and a flag. Each property carries DataMember for serialization and a Column attribute
 * naming the column it maps to, here always equal to the property name. Every setter follows one
 * pattern. It compares the new value with the backing field, and only when they differ it raises
 * RaiseNotifyPropertyChanging, writes the field, then raises RaiseNotifyPropertyChanged with the
 * property's name. Reassigning the current value therefore produces no notification at all.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{ 
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaEsitoPositivoContabilizzazione : AbstractTempTableItem
  {
    #region Private
    /// <summary>
    /// This id is Int32, so any value from -2147483648 to 2147483647 fits.
    /// </summary>
    private Int32 mIdPrimaNota;    
    private String mCodCausale;
    private DateTime mDataRegistrazione;
    private String mRiferimento;
    private String mSezionaleIva;
    private DateTime mDataDocumento;
    private Int32 mProtocollo;
    private String mNumeroDocumento;
    private String mPartita;
    private String mCommento;
    private Boolean mInfragruppo;
    #endregion

    #region Public
    [DataMember, Column(Name = "IdPrimaNota")]
    public Int32 IdPrimaNota
    {
      get => mIdPrimaNota;

      set
      {
        // This inequality check suppresses redundant notifications. Without it, both events would
        // fire on every assignment, even of the value already stored.
        if (mIdPrimaNota != value)
        {
          // Changing is raised before the field is written and Changed after it. A handler that
          // reads the property during Changing still gets the old value, and one that reads it
          // during Changed gets the new one.
          RaiseNotifyPropertyChanging("IdPrimaNota");
          mIdPrimaNota = value;
          RaiseNotifyPropertyChanged("IdPrimaNota");
        }
      }
    }

    [DataMember, Column(Name = "CodCausale")]
    public String CodCausale
    {
      get => mCodCausale;

      set
      {
        if (mCodCausale != value)
        {
          RaiseNotifyPropertyChanging("CodCausale");
          mCodCausale = value;
          RaiseNotifyPropertyChanged("CodCausale");
        }
      }
    }

    [DataMember, Column(Name = "DataRegistrazione")]
    public DateTime DataRegistrazione
    {
      get => mDataRegistrazione;

      set
      {
        // DateTime inequality compares ticks only. Assigning the same instant with a different
        // DateTimeKind counts as no change: the old Kind stays in the field and no event fires.
        if (mDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazione");
          mDataRegistrazione = value;
          RaiseNotifyPropertyChanged("DataRegistrazione");
        }
      }
    }

    [DataMember, Column(Name = "Riferimento")]
    public String Riferimento
    {
      get => mRiferimento;

      set
      {
        // Null and an empty string are different values here. Switching between them stores the
        // new one and raises both notifications.
        if (mRiferimento != value)
        {
          RaiseNotifyPropertyChanging("Riferimento");
          mRiferimento = value;
          RaiseNotifyPropertyChanged("Riferimento");
        }
      }
    }

    [DataMember, Column(Name = "SezionaleIva")]
    public String SezionaleIva
    {
      get => mSezionaleIva;

      set
      {
        if (mSezionaleIva != value)
        {
          RaiseNotifyPropertyChanging("SezionaleIva");
          mSezionaleIva = value;
          RaiseNotifyPropertyChanged("SezionaleIva");
        }
      }
    }

    [DataMember, Column(Name = "DataDocumento")]
    public DateTime DataDocumento
    {
      get => mDataDocumento;

      set
      {
        if (mDataDocumento != value)
        {
          RaiseNotifyPropertyChanging("DataDocumento");
          mDataDocumento = value;
          RaiseNotifyPropertyChanged("DataDocumento");
        }
      }
    }

    [DataMember, Column(Name = "Protocollo")]
    public Int32 Protocollo
    {
      get => mProtocollo;

      set
      {
        // An int comparison: assigning 0 to a fresh instance changes nothing, because the field
        // already defaults to 0.
        if (mProtocollo != value)
        {
          RaiseNotifyPropertyChanging("Protocollo");
          mProtocollo = value;
          RaiseNotifyPropertyChanged("Protocollo");
        }
      }
    }

    [DataMember, Column(Name = "NumeroDocumento")]
    public String NumeroDocumento
    {
      get => mNumeroDocumento;

      set
      {
        if (mNumeroDocumento != value)
        {
          RaiseNotifyPropertyChanging("NumeroDocumento");
          mNumeroDocumento = value;
          RaiseNotifyPropertyChanged("NumeroDocumento");
        }
      }
    }

    [DataMember, Column(Name = "Partita")]
    public String Partita
    {
      get => mPartita;

      set
      {
        if (mPartita != value)
        {
          RaiseNotifyPropertyChanging("Partita");
          mPartita = value;
          RaiseNotifyPropertyChanged("Partita");
        }
      }
    }

    [DataMember, Column(Name = "Commento")]
    public String Commento
    {
      get => mCommento;

      set
      {
        if (mCommento != value)
        {
          RaiseNotifyPropertyChanging("Commento");
          mCommento = value;
          RaiseNotifyPropertyChanged("Commento");
        }
      }
    }

    [DataMember, Column(Name = "Infragruppo")]
    public Boolean Infragruppo
    {
      get => mInfragruppo;

      set
      {
        // Only a real flip between true and false reaches the notifications.
        if (mInfragruppo != value)
        {
          RaiseNotifyPropertyChanging("Infragruppo");
          mInfragruppo = value;
          RaiseNotifyPropertyChanged("Infragruppo");
        }
      }
    }
    #endregion
  }
}
