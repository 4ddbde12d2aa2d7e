/*
 * Stores one row made of IdRegioneProvincia, IdRiga, NrRiga, an IdVettore, a DalPeso–AlPeso range
 * and RagioneSocialeVettore, with no logic beyond storage. Every property follows the same guarded
 * setter: it compares the value with the field and, only on a difference, raises the changing
 * notification, stores it and raises the changed notification. Each property name also appears as
 * its Column name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RegioniProvinceRighe : AbstractUpdatableEntity
{
    private int mIdRegioneProvincia;
    private int mIdRiga;
    /// <summary>
    /// NrRiga is an int here, wider than the short NrRiga in CategorieCostiTrasportoRighe.
    /// </summary>
    private int mNrRiga;
    private int mIdVettore;
    /// <summary>
    /// Both weight bounds start at 0 and no code here checks DalPeso &lt;= AlPeso, so an inverted
    /// range is stored as given.
    /// </summary>
    private decimal mDalPeso;
    private decimal mAlPeso;

    /// <summary>
    /// RagioneSocialeVettore is a separate field beside IdVettore: setting IdVettore leaves it
    /// unchanged, and nothing in this class keeps the two in step.
    /// </summary>
    private string mRagioneSocialeVettore;


    [DataMember]
    [Column(Name = "IdRegioneProvincia")]
    public int IdRegioneProvincia
    {
        get
        {
            return mIdRegioneProvincia;
        }
        set
        {
            if (mIdRegioneProvincia != value)
            {
                RaiseNotifyPropertyChanging("IdRegioneProvincia");
                mIdRegioneProvincia = value;
                RaiseNotifyPropertyChanged("IdRegioneProvincia");
            }
        }
    }
    [DataMember]
    [Column(Name = "IdRiga")]
    public int IdRiga
    {
        get
        {
            return mIdRiga;
        }
        set
        {
            if (mIdRiga != value)
            {
                RaiseNotifyPropertyChanging("IdRiga");
                mIdRiga = value;
                RaiseNotifyPropertyChanged("IdRiga");
            }
        }
    }
    [DataMember]
    [Column(Name = "NrRiga")]
    public int NrRiga
    {
        get
        {
            return mNrRiga;
        }
        set
        {
            if (mNrRiga != value)
            {
                RaiseNotifyPropertyChanging("NrRiga");
                mNrRiga = value;
                RaiseNotifyPropertyChanged("NrRiga");
            }
        }
    }

    [DataMember]
    [Column(Name = "IdVettore")]
    public int IdVettore
    {
        get
        {
            return mIdVettore;
        }
        set
        {
            // Int comparison means reassigning the same IdVettore is a no-op with no
            // notifications.
            if (mIdVettore != value)
            {
                RaiseNotifyPropertyChanging("IdVettore");
                mIdVettore = value;
                RaiseNotifyPropertyChanged("IdVettore");
            }
        }
    }

    [DataMember]
    [Column(Name = "DalPeso")]
    public decimal DalPeso
    {
        get
        {
            return mDalPeso;
        }
        set
        {
            // Decimal equality ignores scale, so with 10m stored, assigning 10.000m counts as
            // equal and the stored value keeps the scale of 10m.
            if (mDalPeso != value)
            {
                RaiseNotifyPropertyChanging("DalPeso");
                mDalPeso = value;
                RaiseNotifyPropertyChanged("DalPeso");
            }
        }
    }

    [DataMember]
    [Column(Name = "AlPeso")]
    public decimal AlPeso
    {
        get
        {
            return mAlPeso;
        }
        set
        {
            if (mAlPeso != value)
            {
                RaiseNotifyPropertyChanging("AlPeso");
                mAlPeso = value;
                RaiseNotifyPropertyChanged("AlPeso");
            }
        }
    }

    [DataMember]
    [Column(Name = "RagioneSocialeVettore")]
    public string RagioneSocialeVettore
    {
        get
        {
            return mRagioneSocialeVettore;
        }
        set
        {
            // A null and an empty RagioneSocialeVettore are different under string !=, so moving
            // from one to the other raises both notifications.
            if (mRagioneSocialeVettore != value)
            {
                RaiseNotifyPropertyChanging("RagioneSocialeVettore");
                mRagioneSocialeVettore = value;
                RaiseNotifyPropertyChanged("RagioneSocialeVettore");
            }
        }
    }

}
