/*
 * Holds one row of data made of CodCatCosto, NrRiga, IdRiga, CostoTrasporto, a QtaDa–QtaA range,
 * CodUnMis and ScaglioneInterno, with no logic beyond storage. Each setter compares the new value
 * with its backing field. Only when they differ does it call RaiseNotifyPropertyChanging, store
 * the value, then call RaiseNotifyPropertyChanged. Both calls take the property name as a string
 * literal that also matches the Column name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

/// <summary>
/// The explicit namespace fixes the contract namespace. Because no DataMember sets a Name, each
/// member is serialized under its property name, so renaming a property changes the serialized name
/// and also needs its Column and notification literals updated.
/// </summary>
[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class CategorieCostiTrasportoRighe : AbstractUpdatableEntity
{
    private string mCodCatCosto;
    /// <summary>
    /// NrRiga is a short here, so it holds at most 32767, unlike the int NrRiga in
    /// RegioniProvinceRighe and ServiziSpedizioneRighe.
    /// </summary>
    private short mNrRiga;
    private int mIdRiga;
    private decimal mCostoTrasporto;
    /// <summary>
    /// The decimal fields start at 0, so a new row has QtaDa = QtaA = 0 until set, and nothing in
    /// this class checks that QtaDa does not exceed QtaA.
    /// </summary>
    private decimal mQtaDa;
    private decimal mQtaA;
    private string mCodUnMis;
    private decimal mScaglioneInterno;
    
    [DataMember]
    [Column(Name = "CodCatCosto")]
    public string CodCatCosto
    {
        get
        {
            return mCodCatCosto;
        }
        set
        {
            // String != compares text, so assigning an equal string held in another instance
            // raises nothing, while null and "" count as different values.
            if (mCodCatCosto != value)
            {
                // Changing is raised before the store so handlers still read the old value, and
                // Changed after it so they read the new one.
                RaiseNotifyPropertyChanging("CodCatCosto");
                mCodCatCosto = value;
                RaiseNotifyPropertyChanged("CodCatCosto");
            }
        }
    }
    [DataMember]
    [Column(Name = "NrRiga")]
    public short NrRiga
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
    [Column(Name = "CostoTrasporto")]
    public decimal CostoTrasporto
    {
        get
        {
            return mCostoTrasporto;
        }
        set
        {
            // Decimal != compares numeric value, not scale: with 5.0m stored, assigning 5.00m is
            // equal, raises nothing and leaves 5.0m in the field.
            if (mCostoTrasporto != value)
            {
                RaiseNotifyPropertyChanging("CostoTrasporto");
                mCostoTrasporto = value;
                RaiseNotifyPropertyChanged("CostoTrasporto");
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
    [Column(Name = "CodUnMis")]
    public string CodUnMis
    {
        get
        {
            return mCodUnMis;
        }
        set
        {
            if (mCodUnMis != value)
            {
                RaiseNotifyPropertyChanging("CodUnMis");
                mCodUnMis = value;
                RaiseNotifyPropertyChanged("CodUnMis");
            }
        }
    }
    [DataMember]
    [Column(Name = "ScaglioneInterno")]
    public decimal ScaglioneInterno
    {
        get
        {
            return mScaglioneInterno;
        }
        set
        {
            if (mScaglioneInterno != value)
            {
                RaiseNotifyPropertyChanging("ScaglioneInterno");
                mScaglioneInterno = value;
                RaiseNotifyPropertyChanged("ScaglioneInterno");
            }
        }
    }

}
