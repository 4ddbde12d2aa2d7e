/*
 * Updatable entity holding CodAttivita, Anno and IdRiga together with a pro-rata percentage and
 * five plafond amounts, each mapped to a column by a Column attribute. Every property follows the
 * same pattern: skip if equal, otherwise raise changing, assign, raise changed. It sits in the
 * global namespace and derives from AbstractUpdatableEntity rather than from a temp-table item.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RigaAttivitaSeparate : AbstractUpdatableEntity
{
	private string mCodAttivita;
	/// <summary>
	/// Anno is held as a short, so it ranges from -32768 to 32767.
	/// </summary>
	private short mAnno;
	private int mIdRiga;
	private decimal mPercProRata;
    private decimal mPlafondDisponibile;
    private decimal mPlafondUtilizzato;
    private decimal mPlafondResiduo;
	private decimal mPrimoAvvisoPlafond;
	private decimal mSecondoAvvisoPlafond;

	[DataMember]
	[Column(Name = "CodAttivita")]
	public string CodAttivita
	{
		get { return this.mCodAttivita; }
		set
		{
			// Strings compare by value and case-sensitively, so a change only in letter case still
			// raises both notifications.
			if (this.mCodAttivita != value)
			{
				this.RaiseNotifyPropertyChanging("CodAttivita");
				this.mCodAttivita = value;
				this.RaiseNotifyPropertyChanged("CodAttivita");
			}
		}
	}

	[DataMember]
	[Column(Name = "Anno")]
	public short Anno
	{
		get { return this.mAnno; }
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

	[DataMember]
	[Column(Name = "IdRiga")]
	public int IdRiga
	{
		get { return this.mIdRiga; }
		set
		{
			if (this.mIdRiga != value)
			{
				this.RaiseNotifyPropertyChanging("IdRiga");
				this.mIdRiga = value;
				this.RaiseNotifyPropertyChanged("IdRiga");
			}
		}
	}

	/// <summary>
	/// Stored as given; nothing here clamps it to 0–100 or computes it.
	/// </summary>
	[DataMember]
	[Column(Name = "PercProRata")]
	public decimal PercProRata
	{
		get { return this.mPercProRata; }
		set
		{
			if (this.mPercProRata != value)
			{
				this.RaiseNotifyPropertyChanging("PercProRata");
				this.mPercProRata = value;
				this.RaiseNotifyPropertyChanged("PercProRata");
			}
		}
	}

    /// <summary>
    /// PlafondDisponibile, PlafondUtilizzato and PlafondResiduo are independent stored values.
    /// PlafondResiduo is not derived from the other two in this class, so changing one does not
    /// update the others.
    /// </summary>
    [DataMember]
    [Column(Name = "PlafondDisponibile")]
    public decimal PlafondDisponibile
    {
        get { return this.mPlafondDisponibile; }
        set
        {
            if (this.mPlafondDisponibile != value)
            {
                this.RaiseNotifyPropertyChanging("PlafondDisponibile");
                this.mPlafondDisponibile = value;
                this.RaiseNotifyPropertyChanged("PlafondDisponibile");
            }
        }
    }

    [DataMember]
    [Column(Name = "PlafondUtilizzato")]
    public decimal PlafondUtilizzato
    {
        get { return this.mPlafondUtilizzato; }
        set
        {
            if (this.mPlafondUtilizzato != value)
            {
                this.RaiseNotifyPropertyChanging("PlafondUtilizzato");
                this.mPlafondUtilizzato = value;
                this.RaiseNotifyPropertyChanged("PlafondUtilizzato");
            }
        }
    }

    [DataMember]
    [Column(Name = "PlafondResiduo")]
    public decimal PlafondResiduo
    {
        get { return this.mPlafondResiduo; }
        set
        {
            if (this.mPlafondResiduo != value)
            {
                this.RaiseNotifyPropertyChanging("PlafondResiduo");
                this.mPlafondResiduo = value;
                this.RaiseNotifyPropertyChanged("PlafondResiduo");
            }
        }
    }


    /// <summary>
    /// The property is named PrimoAvvisoPlafond but reads and writes column PlafondResiduo1; the
    /// Column string, not the property name, ties it to storage.
    /// </summary>
    [DataMember]
	[Column(Name = "PlafondResiduo1")]
	public decimal PrimoAvvisoPlafond
	{
		get { return this.mPrimoAvvisoPlafond; }
		set
		{
			if (this.mPrimoAvvisoPlafond != value)
			{
				this.RaiseNotifyPropertyChanging("PrimoAvvisoPlafond");
				this.mPrimoAvvisoPlafond = value;
				this.RaiseNotifyPropertyChanged("PrimoAvvisoPlafond");
			}
		}
	}

	/// <summary>
	/// Likewise bound to column PlafondResiduo2; its notifications use the property name
	/// SecondoAvvisoPlafond, not the column name.
	/// </summary>
	[DataMember]
	[Column(Name = "PlafondResiduo2")]
	public decimal SecondoAvvisoPlafond
	{
		get { return this.mSecondoAvvisoPlafond; }
		set
		{
			if (this.mSecondoAvvisoPlafond != value)
			{
				this.RaiseNotifyPropertyChanging("SecondoAvvisoPlafond");
				this.mSecondoAvvisoPlafond = value;
				this.RaiseNotifyPropertyChanged("SecondoAvvisoPlafond");
			}
		}
	}
}
