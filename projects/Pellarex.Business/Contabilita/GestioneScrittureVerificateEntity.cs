/*
 * Holds the filters, options and running totals for a screen that works on a temporary table of
 * accounting rows to verify. The filters are a competence date range, a registration date range,
 * an account and a causal code. Another group of properties carries the parameters of a posting:
 * account, date, sezionale, causal and a detailed flag. ImpostaTotali is called with one
 * RigaContabileVerifica after its selection changes and keeps TotaleDareVB, TotaleAvereVB and
 * Scostamento in step with the selected rows. Each notifying setter raises PropertyChanging and
 * PropertyChanged only when the new value differs from the stored one, so assigning an equal value
 * sends no notifications.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class GestioneScrittureVerificateEntity : AbstractActionViewEntity
  {

    /// <summary>
    /// Rows of the temporary table. Judging by ImpostaTotali, these are RigaContabileVerifica items
    /// whose selection drives the totals.
    /// </summary>
    private TempTable mRigheContabili;
    private DateTime mDaDataCompetenza;
    private DateTime mADataCompetenza;
    private DateTime mDaDataRegistrazione;
    private DateTime mADataRegistrazione;
    private string mCodConto;
    private string mCodCausale;
    private bool mVisualizzaSoloRigheVerificate;
    private bool mEffettuaRegistrazione;
    private string mCodContoRegistrazione;
    private DateTime mDataRegistrazione;
    private string mCodProprietaRegistrazione;
    private string mSezionaleContabileRegistrazione;
    private string mCodCausaleRegistrazione;
    private bool mRegistrazioneDettagliata;
    private bool mWarningBloccanti;
    /// <summary>
    /// The three totals below are only changed by ImpostaTotali unless a caller sets them directly,
    /// and they start at zero.
    /// </summary>
    private decimal mTotaleDareVB;
    private decimal mTotaleAvereVB;
    private decimal mScostamento;    

    /// <summary>
    /// Adds no messages of its own, so an instance is never rejected here.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    #region Property

    [DataMember]
    public TempTable RigheContabili
    {
      get { return mRigheContabili; }
      set
      {
        // The equality test keeps repeated assignments of the same table from firing change
        // notifications.
        if (mRigheContabili != value)
        {
          RaiseNotifyPropertyChanging("RigheContabili");
          mRigheContabili = value;
          RaiseNotifyPropertyChanged("RigheContabili");
        }
      }
    }

    [DataMember]
    public DateTime DaDataCompetenza
    {
      get { return mDaDataCompetenza; }
      set
      {
        if (mDaDataCompetenza != value)
        {
          RaiseNotifyPropertyChanging("DaDataCompetenza");
          mDaDataCompetenza = value;
          RaiseNotifyPropertyChanged("DaDataCompetenza");
        }
      }
    }

    [DataMember]
    public DateTime ADataCompetenza
    {
      get { return mADataCompetenza; }
      set
      {
        if (mADataCompetenza != value)
        {
          RaiseNotifyPropertyChanging("ADataCompetenza");
          mADataCompetenza = value;
          RaiseNotifyPropertyChanged("ADataCompetenza");
        }
      }
    }

    [DataMember]
    public DateTime DaDataRegistrazione
    {
      get { return mDaDataRegistrazione; }
      set
      {
        if (mDaDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("DaDataRegistrazione");
          mDaDataRegistrazione = value;
          RaiseNotifyPropertyChanged("DaDataRegistrazione");
        }
      }
    }

    [DataMember]
    public DateTime ADataRegistrazione
    {
      get { return mADataRegistrazione; }
      set
      {
        if (mADataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("ADataRegistrazione");
          mADataRegistrazione = value;
          RaiseNotifyPropertyChanged("ADataRegistrazione");
        }
      }
    }

    /// <summary>
    /// Marked Required; what enforces it lies in the framework attribute, not in OnIsValid.
    /// </summary>
    [DataMember]
    [Required]
    public string CodConto
    {
      get { return mCodConto; }
      set
      {
        if (mCodConto != value)
        {
          RaiseNotifyPropertyChanging("CodConto");
          mCodConto = value;
          RaiseNotifyPropertyChanged("CodConto");
        }
      }
    }

    [DataMember]
    public string CodCausale
    {
      get { return mCodCausale; }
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

    /// <summary>
    /// Plain flag with no logic in this class; it only travels with the entity and raises
    /// notifications.
    /// </summary>
    [DataMember]
    public bool VisualizzaSoloRigheVerificate
    {
      get { return mVisualizzaSoloRigheVerificate; }
      set
      {
        if (mVisualizzaSoloRigheVerificate != value)
        {
          RaiseNotifyPropertyChanging("VisualizzaSoloRigheVerificate");
          mVisualizzaSoloRigheVerificate = value;
          RaiseNotifyPropertyChanged("VisualizzaSoloRigheVerificate");
        }
      }
    }

    /// <summary>
    /// The posting fields that follow (CodContoRegistrazione through RegistrazioneDettagliata) are
    /// stored and notified like every other property, with no cross-checks between them in this
    /// class.
    /// </summary>
    [DataMember]
    public bool EffettuaRegistrazione
    {
      get { return mEffettuaRegistrazione; }
      set
      {
        if (mEffettuaRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("EffettuaRegistrazione");
          mEffettuaRegistrazione = value;
          RaiseNotifyPropertyChanged("EffettuaRegistrazione");
        }
      }
    }

    [DataMember]
    public string CodContoRegistrazione
    {
      get { return mCodContoRegistrazione; }
      set
      {
        if (mCodContoRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("CodContoRegistrazione");
          mCodContoRegistrazione = value;
          RaiseNotifyPropertyChanged("CodContoRegistrazione");
        }
      }
    }

    [DataMember]
    public DateTime DataRegistrazione
    {
      get { return mDataRegistrazione; }
      set
      {
        if (mDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazione");
          mDataRegistrazione = value;
          RaiseNotifyPropertyChanged("DataRegistrazione");
        }
      }
    }

    [DataMember]
    public string CodProprietaRegistrazione
    {
      get { return mCodProprietaRegistrazione; }
      set
      {
        if (mCodProprietaRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("CodProprietaRegistrazione");
          mCodProprietaRegistrazione = value;
          RaiseNotifyPropertyChanged("CodProprietaRegistrazione");
        }
      }
    }

    [DataMember]
    public string SezionaleContabileRegistrazione
    { 
      get { return mSezionaleContabileRegistrazione; }
      set
      {
        if (mSezionaleContabileRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("SezionaleContabileRegistrazione");
          mSezionaleContabileRegistrazione = value;
          RaiseNotifyPropertyChanged("SezionaleContabileRegistrazione");
        }
      }
    }

    [DataMember]
    public string CodCausaleRegistrazione
    {
      get { return mCodCausaleRegistrazione; }
      set
      {
        if (mCodCausaleRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("CodCausaleRegistrazione");
          mCodCausaleRegistrazione = value;
          RaiseNotifyPropertyChanged("CodCausaleRegistrazione");
        }
      }
    }

    [DataMember]
    public bool RegistrazioneDettagliata
    {
      get { return mRegistrazioneDettagliata; }
      set
      {
        if (mRegistrazioneDettagliata != value)
        {
          RaiseNotifyPropertyChanging("RegistrazioneDettagliata");
          mRegistrazioneDettagliata = value;
          RaiseNotifyPropertyChanged("RegistrazioneDettagliata");
        }
      }
    }

    [DataMember]
    public bool WarningBloccanti
    {
      get { return mWarningBloccanti; }
      set
      {
        if (mWarningBloccanti != value)
        {
          RaiseNotifyPropertyChanging("WarningBloccanti");
          mWarningBloccanti = value;
          RaiseNotifyPropertyChanged("WarningBloccanti");
        }
      }
    }

    /// <summary>
    /// Running sum of ImportoDareVB over the rows counted as selected. It is accurate only if
    /// ImpostaTotali has been called exactly once for every selection change.
    /// </summary>
    [DataMember]
    public decimal TotaleDareVB
    {
      get { return mTotaleDareVB; }
      set
      {
        if (mTotaleDareVB != value)
        {
          RaiseNotifyPropertyChanging("TotaleDareVB");
          mTotaleDareVB = value;
          RaiseNotifyPropertyChanged("TotaleDareVB");
        }
      }
    }

    [DataMember]
    public decimal TotaleAvereVB
    {
      get { return mTotaleAvereVB; }
      set
      {
        if (mTotaleAvereVB != value)
        {
          RaiseNotifyPropertyChanging("TotaleAvereVB");
          mTotaleAvereVB = value;
          RaiseNotifyPropertyChanged("TotaleAvereVB");
        }
      }
    }

    /// <summary>
    /// Always TotaleDareVB minus TotaleAvereVB as of the last ImpostaTotali call; setting either
    /// total directly does not update it.
    /// </summary>
    [DataMember]
    public decimal Scostamento
    {
      get { return mScostamento; }
      set
      {
        if (mScostamento != value)
        {
          RaiseNotifyPropertyChanging("Scostamento");
          mScostamento = value;
          RaiseNotifyPropertyChanged("Scostamento");
        }
      }
    }

    /// <summary>
    /// Auto-property: unlike the properties above, changing it raises no notifications.
    /// </summary>
    [DataMember]
    public bool AbilitaGestioneDateValidita { get; set; } 

    /// <summary>
    /// Serialized under the member name T79 rather than its property name. Outside code can only
    /// read it, because the setter is protected and SetEsercizioRegistrazione is the public way to
    /// assign it.
    /// </summary>
    [DataMember(Name = "T79")]
    public Esercizio EsercizioRegistrazioneEDI { get; protected set; }

    #endregion

    /// <summary>
    /// Adjusts the totals incrementally for a single row instead of re-summing the table. It must
    /// be called after the row's IsSelected has already been updated, and once per toggle; a second
    /// call for the same change counts the amounts twice. Example: from zero, selecting a row with
    /// Dare 100 gives TotaleDareVB 100 and Scostamento 100. Then selecting a row with Avere 40
    /// gives Scostamento 60. Then deselecting the first row gives TotaleDareVB 0 and Scostamento
    /// -40.
    /// </summary>
    public void ImpostaTotali(RigaContabileVerifica riga)
    {
      // Only the Selected value adds. Any other IsSelected value subtracts, so a row that was
      // never added would drive the totals below their true value.
      if(riga.IsSelected == TempTableColumnIsSelected.Selected)
      {
        // Each compound assignment goes through the property setter, so listeners are notified of
        // each total separately.
        TotaleDareVB += riga.ImportoDareVB;
        TotaleAvereVB += riga.ImportoAvereVB;
      }
      else
      {
        TotaleDareVB -= riga.ImportoDareVB;
        TotaleAvereVB -= riga.ImportoAvereVB;
      }
      // Computed after both totals are updated so the difference reflects this row. Setting it
      // through the property notifies listeners only if the value actually changed.
      Scostamento = TotaleDareVB - TotaleAvereVB;
    }

    /// <summary>
    /// Public setter for EsercizioRegistrazioneEDI. It stores the reference as given, including
    /// null, without checks.
    /// </summary>
    public void SetEsercizioRegistrazione(Esercizio esercizio)
    {
      EsercizioRegistrazioneEDI = esercizio;
    }

  }
}
