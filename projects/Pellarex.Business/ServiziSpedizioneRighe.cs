/*
 * Stores one row made of IdServizio, IdRiga, NrRiga, CodServizio, a QtaDa–QtaA range, Costo,
 * CostoMinimo, Percentuale and a TipoCalcoloRiga enum value taken from Pellarex.Enum. The class
 * only holds data: no code here reads TipoCalcoloRiga to combine the amounts. Each setter compares
 * the value with the field and, only when they differ, raises the changing notification, stores it
 * and raises the changed notification, using the property name that also serves as the Column
 * name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class ServiziSpedizioneRighe : AbstractUpdatableEntity
{
    private int mIdServizio;
    private int mIdRiga;
    private int mNrRiga;
    private string mCodServizio;
    private decimal mQtaDa;
    private decimal mQtaA;
    /// <summary>
    /// Costo, CostoMinimo and Percentuale are independent fields, and the class applies no scaling
    /// or range check to any of them, including Percentuale, which is stored exactly as assigned.
    /// </summary>
    private decimal mCosto;
    private decimal mCostoMinimo;
    private decimal mPercentuale;
    /// <summary>
    /// An enum field defaults to the value 0, so until TipoCalcoloRiga is set it holds 0 of
    /// TipoCalcoloCostiTrasporto whether or not that enum names such a member.
    /// </summary>
    private TipoCalcoloCostiTrasporto mTipoCalcoloRiga;

    [DataMember]
    [Column(Name = "IdServizio")]
    public int IdServizio
    {
        get
        {
            return mIdServizio;
        }
        set
        {
            if (mIdServizio != value)
            {
                RaiseNotifyPropertyChanging("IdServizio");
                mIdServizio = value;
                RaiseNotifyPropertyChanged("IdServizio");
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
    [Column(Name = "CodServizio")]
    public string CodServizio
    {
        get
        {
            return mCodServizio;
        }
        set
        {
            // String != compares content, so assigning the same code from another string instance
            // raises nothing.
            if (mCodServizio != value)
            {
                RaiseNotifyPropertyChanging("CodServizio");
                mCodServizio = value;
                RaiseNotifyPropertyChanged("CodServizio");
            }
        }
    }
    [DataMember]
    [Column(Name = "QtaDa")]
    public decimal QtaDa
    {
        get
        {
            return mQtaDa;
        }
        set
        {
            // With QtaDa at 0 and the value 0.00m assigned, decimal equality holds and no
            // notification is raised.
            if (mQtaDa != value)
            {
                RaiseNotifyPropertyChanging("QtaDa");
                mQtaDa = value;
                RaiseNotifyPropertyChanged("QtaDa");
            }
        }
    }
    [DataMember]
    [Column(Name = "QtaA")]
    public decimal QtaA
    {
        get
        {
            return mQtaA;
        }
        set
        {
            if (mQtaA != value)
            {
                RaiseNotifyPropertyChanging("QtaA");
                mQtaA = value;
                RaiseNotifyPropertyChanged("QtaA");
            }
        }
    }
    [DataMember]
    [Column(Name = "Costo")]
    public decimal Costo
    {
        get
        {
            return mCosto;
        }
        set
        {
            if (mCosto != value)
            {
                RaiseNotifyPropertyChanging("Costo");
                mCosto = value;
                RaiseNotifyPropertyChanged("Costo");
            }
        }
    }
    [DataMember]
    [Column(Name = "CostoMinimo")]
    public decimal CostoMinimo
    {
        get
        {
            return mCostoMinimo;
        }
        set
        {
            if (mCostoMinimo != value)
            {
                RaiseNotifyPropertyChanging("CostoMinimo");
                mCostoMinimo = value;
                RaiseNotifyPropertyChanged("CostoMinimo");
            }
        }
    }
    [DataMember]
    [Column(Name = "Percentuale")]
    public decimal Percentuale
    {
        get
        {
            return mPercentuale;
        }
        set
        {
            if (mPercentuale != value)
            {
                RaiseNotifyPropertyChanging("Percentuale");
                mPercentuale = value;
                RaiseNotifyPropertyChanged("Percentuale");
            }
        }
    }
    [DataMember]
    [Column(Name = "TipoCalcoloRiga")]
    public TipoCalcoloCostiTrasporto TipoCalcoloRiga
    {
        get
        {
            return mTipoCalcoloRiga;
        }
        set
        {
            // Enum values compare by their underlying number, so a cast integer equal to the
            // current value is also treated as unchanged.
            if (mTipoCalcoloRiga != value)
            {
                RaiseNotifyPropertyChanging("TipoCalcoloRiga");
                mTipoCalcoloRiga = value;
                RaiseNotifyPropertyChanged("TipoCalcoloRiga");
            }
        }
    }

}
