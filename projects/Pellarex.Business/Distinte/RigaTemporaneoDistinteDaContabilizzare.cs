/*
 * Describes one row of a temporary table of distinte: identifiers, bank and cash account,
 * currency, date, totals and state. Each property carries a Column attribute mapping it to a
 * column of the same name and a DataMember attribute for serialization. Its setter raises changing
 * and changed notifications only when the value actually differs.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Rows are plain data: nothing here validates or derives values, so totals and state stay
    /// exactly as loaded or assigned.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaTemporaneoDistinteDaContabilizzare : AbstractTempTableItem
    {
	  #region Variables

	  /// <summary>
	  /// One backing field per mapped column; when adding a column, keep the field, the property
	  /// and its Column name in step.
	  /// </summary>
	  private Int32 mIdDistinta;
	  private String mCodProprieta;
	  private String mNumeroDistinta;
	  private Int32 mIdBancaDitta;
	  private String mDescrBancaDitta;
	  private String mCodContoCassa;
	  private String mCodDivisa;
	  private DateTime mDataDistinta;
	  private Decimal mTotale;
	  private Decimal mTotaleVB;
	  private Decimal mArrotondamentoVB;
	  private TipoStatoDistinteIncassiPagamenti mStatoDistinta;

	  #endregion

	  #region Properties

	  /// <summary>
	  /// The explicit Column Name fixes the mapping independently of the property name, so changing
	  /// Name must match the column in the temporary table.
	  /// </summary>
	  [DataMember]
	  [Column(Name = "IdDistinta")]
	  public Int32 IdDistinta
	  {
		get
		{
		    return mIdDistinta;
		}
		set
		{
		    if (mIdDistinta != value)
		    {
			  RaiseNotifyPropertyChanging("IdDistinta");
			  this.mIdDistinta = value;
			  RaiseNotifyPropertyChanged("IdDistinta");
		    }
		}
	  }

	  /// <summary>
	  /// Unlike the other getters, this one reads through this., which makes no difference to the
	  /// value returned.
	  /// </summary>
	  [DataMember]
	  [Column(Name = "CodProprieta")]
	  public String CodProprieta
	  {
		get
		{
		    return this.mCodProprieta;
		}
		set
		{
		    if (this.mCodProprieta != value)
		    {
			  RaiseNotifyPropertyChanging("CodProprieta");
			  this.mCodProprieta = value;
			  RaiseNotifyPropertyChanged("CodProprieta");
		    }
		}
	  }

	  /// <summary>
	  /// Held as a string, matching the string range DalNumeroDistinta and AlNumeroDistinta on
	  /// ContabilizzazioneDistinteEntity.
	  /// </summary>
	  [DataMember]
	  [Column(Name = "NumeroDistinta")]
	  public String NumeroDistinta
	  {
		get
		{
		    return mNumeroDistinta;
		}
		set
		{
		    if (mNumeroDistinta != value)
		    {
			  RaiseNotifyPropertyChanging("NumeroDistinta");
			  this.mNumeroDistinta = value;
			  RaiseNotifyPropertyChanged("NumeroDistinta");
		    }
		}
	  }

	  /// <summary>
	  /// Integer key of the company bank; DescrBancaDitta carries its description separately, and
	  /// nothing here keeps the two consistent.
	  /// </summary>
	  [DataMember]
	  [Column(Name = "IdBancaDitta")]
	  public Int32 IdBancaDitta
	  {
		get
		{
		    return mIdBancaDitta;
		}
		set
		{
		    if (mIdBancaDitta != value)
		    {
			  RaiseNotifyPropertyChanging("IdBancaDitta");
			  this.mIdBancaDitta = value;
			  RaiseNotifyPropertyChanged("IdBancaDitta");
		    }
		}
	  }

	  [DataMember]
	  [Column(Name = "DescrBancaDitta")]
	  public String DescrBancaDitta
	  {
		get
		{
		    return mDescrBancaDitta;
		}
		set
		{
		    if (mDescrBancaDitta != value)
		    {
			  RaiseNotifyPropertyChanging("DescrBancaDitta");
			  this.mDescrBancaDitta = value;
			  RaiseNotifyPropertyChanged("DescrBancaDitta");
		    }
		}
	  }

	  [DataMember]
	  [Column(Name = "CodContoCassa")]
	  public String CodContoCassa
	  {
		get
		{
		    return mCodContoCassa;
		}
		set
		{
		    if (mCodContoCassa != value)
		    {
			  RaiseNotifyPropertyChanging("CodContoCassa");
			  this.mCodContoCassa = value;
			  RaiseNotifyPropertyChanged("CodContoCassa");
		    }
		}
	  }

	  [DataMember]
	  [Column(Name = "CodDivisa")]
	  public String CodDivisa
	  {
		get
		{
		    return mCodDivisa;
		}
		set
		{
		    if (mCodDivisa != value)
		    {
			  RaiseNotifyPropertyChanging("CodDivisa");
			  this.mCodDivisa = value;
			  RaiseNotifyPropertyChanged("CodDivisa");
		    }
		}
	  }

	  /// <summary>
	  /// DateTime compares by value, so reassigning the same date and time raises no notification.
	  /// </summary>
	  [DataMember]
	  [Column(Name = "DataDistinta")]
	  public DateTime DataDistinta
	  {
		get
		{
		    return mDataDistinta;
		}
		set
		{
		    if (mDataDistinta != value)
		    {
			  RaiseNotifyPropertyChanging("DataDistinta");
			  this.mDataDistinta = value;
			  RaiseNotifyPropertyChanged("DataDistinta");
		    }
		}
	  }

	  /// <summary>
	  /// Totale, TotaleVB and ArrotondamentoVB are independent decimals, and the class does not
	  /// check any relation among them.
	  /// </summary>
	  [DataMember]
	  [Column(Name = "Totale")]
	  public Decimal Totale
	  {
		get
		{
		    return mTotale;
		}
		set
		{
		    if (mTotale != value)
		    {
			  RaiseNotifyPropertyChanging("Totale");
			  this.mTotale = value;
			  RaiseNotifyPropertyChanged("Totale");
		    }
		}
	  }

	  [DataMember]
	  [Column(Name = "TotaleVB")]
	  public Decimal TotaleVB
	  {
		get
		{
		    return mTotaleVB;
		}
		set
		{
		    if (mTotaleVB != value)
		    {
			  RaiseNotifyPropertyChanging("TotaleVB");
			  this.mTotaleVB = value;
			  RaiseNotifyPropertyChanged("TotaleVB");
		    }
		}
	  }

	  [DataMember]
	  [Column(Name = "ArrotondamentoVB")]
	  public Decimal ArrotondamentoVB
	  {
		get
		{
		    return mArrotondamentoVB;
		}
		set
		{
		    if (mArrotondamentoVB != value)
		    {
			  RaiseNotifyPropertyChanging("ArrotondamentoVB");
			  this.mArrotondamentoVB = value;
			  RaiseNotifyPropertyChanged("ArrotondamentoVB");
		    }
		}
	  }

	  /// <summary>
	  /// The enum compares by value; a row keeps whatever state it was loaded with until a
	  /// different value is assigned.
	  /// </summary>
	  [DataMember]
	  [Column(Name = "StatoDistinta")]
	  public TipoStatoDistinteIncassiPagamenti StatoDistinta
	  {
		get
		{
		    return mStatoDistinta;
		}
		set
		{
		    if (mStatoDistinta != value)
		    {
			  RaiseNotifyPropertyChanging("StatoDistinta");
			  this.mStatoDistinta = value;
			  RaiseNotifyPropertyChanged("StatoDistinta");
		    }
		}
	  }


	  #endregion
    }
}
