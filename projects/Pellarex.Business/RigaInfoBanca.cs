/*
 * One temp-table row of bank figures: BancaDitta and NomeBanca plus Castelletto and the two
 * ImpegnoCastelletto amounts. Its column names match the bank columns of
 * RigaDatiAnalisiFinanziaria. A second constructor seeds only the id and name and leaves the three
 * amounts at zero. Setters skip equal values and otherwise wrap the assignment in changing and
 * changed notifications.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RigaInfoBanca : AbstractTempTableItem
{
    private int mBancaDitta;
    private string mNomeBanca;
    private decimal mCastelletto;
    private decimal mImpegnoCastellettoEffetti;
    private decimal mImpegnoCastellettoAnticipi;

    /// <summary>
    /// The parameterless constructor leaves every field at its default: 0 for the numbers, null for
    /// NomeBanca.
    /// </summary>
    public RigaInfoBanca()
    {

    }

    /// <summary>
    /// Assigns through the properties, so notifications fire only for values that differ from the
    /// defaults. RigaInfoBanca(0, null) raises none, while RigaInfoBanca(3, name) with a non-null
    /// name raises a changing and changed pair for each property.
    /// </summary>
    public RigaInfoBanca(int idBanca, string nomeBanca)
    {
        this.BancaDitta = idBanca;
        this.NomeBanca = nomeBanca;
    }

    [DataMember] 
    [Column(Name = "IdBanca")]
    
    public int BancaDitta
    {
        get { return this.mBancaDitta; }
        set
        {
            if (this.mBancaDitta != value)
            {
                this.RaiseNotifyPropertyChanging("BancaDitta");
                this.mBancaDitta = value;
                this.RaiseNotifyPropertyChanged("BancaDitta");
            }
        }
    }

    [DataMember]
    [Column(Name = "NomeBanca")]
    
    public string NomeBanca
    {
        get { return this.mNomeBanca; }
        set
        {
            if (this.mNomeBanca != value)
            {
                this.RaiseNotifyPropertyChanging("NomeBanca");
                this.mNomeBanca = value;
                this.RaiseNotifyPropertyChanged("NomeBanca");
            }
        }
    }

    /// <summary>
    /// Amounts have no range check; negative or zero values are stored as given.
    /// </summary>
    [DataMember] 
    [Column(Name = "Castelletto")]
    
    public decimal Castelletto
    {
        get { return this.mCastelletto; }
        set
        {
            if (this.mCastelletto != value)
            {
                this.RaiseNotifyPropertyChanging("Castelletto");
                this.mCastelletto = value;
                this.RaiseNotifyPropertyChanged("Castelletto");
            }
        }
    }

    [DataMember]
    [Column(Name = "ImpegnoCastellettoEffetti")]        
    public decimal ImpegnoCastellettoEffetti
    {
        get { return this.mImpegnoCastellettoEffetti; }
        set
        {
            if (this.mImpegnoCastellettoEffetti != value)
            {
                this.RaiseNotifyPropertyChanging("ImpegnoCastellettoEffetti");
                this.mImpegnoCastellettoEffetti = value;
                this.RaiseNotifyPropertyChanged("ImpegnoCastellettoEffetti");
            }
        }
    }

    /// <summary>
    /// Decimal equality ignores trailing zeros, so replacing 1.0 with 1.00 raises nothing.
    /// </summary>
    [DataMember]
    [Column(Name = "ImpegnoCastellettoAnticipi")]
    public decimal ImpegnoCastellettoAnticipi
    {
        get { return this.mImpegnoCastellettoAnticipi; }
        set
        {
            if (this.mImpegnoCastellettoAnticipi != value)
            {
                this.RaiseNotifyPropertyChanging("ImpegnoCastellettoAnticipi");
                this.mImpegnoCastellettoAnticipi = value;
                this.RaiseNotifyPropertyChanged("ImpegnoCastellettoAnticipi");
            }
        }
    }

}
