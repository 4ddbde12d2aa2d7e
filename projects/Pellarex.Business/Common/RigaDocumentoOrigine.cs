/*
 * Holds one row of values that map to table columns through the Column attribute and are exposed
 * to DataContractSerializer through DataMember, on top of AbstractTempTableItem. Every property
 * wraps a private field with the same setter: compare with !=, call the inherited
 * RaiseNotifyPropertyChanging with the property name, write the field, then call
 * RaiseNotifyPropertyChanged. No property reads or writes another, so the fields share no state,
 * and the order in which a caller assigns them does not change what ends up stored. Two properties
 * use enum types, and several property names differ from their column names, while the events
 * always carry the property name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Common
{
	/// <summary>
	/// Entity per gestire l'evadibilità della riga di richiesta
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoOrigine : AbstractTempTableItem
    {
        #region Columns 
        #region IdDocumento 
        /// <summary>
        /// The property is IdDocumento, but the column is IdDoc. The contract name therefore
        /// differs from DettagliMovimentazioneEvadibili.IdDoc even though both map to the same
        /// column.
        /// </summary>
        private int mIdDocumento;       
        /// <summary>
        /// With no Name set, the member is written as IdDocumento. No member sets Order, so the
        /// serializer sorts this class's members by name: Articolo comes first, IdDocumento sits
        /// between IdAnagrafica and IdRiga, and UnitaMisuraBase comes last.
        /// </summary>
        [DataMember]
        [Column(Name="IdDoc")]
		public int IdDocumento
		{
            // Reads the field directly and raises nothing. A new instance returns 0 here until a
            // non-zero value is assigned.
            get { return this.mIdDocumento; }
            // Deserialization assigns members through this setter, so a record arriving with a
            // non-zero IdDocumento raises both events once during reading.
            set 
            {
                // For example, assigning 12 when the field already holds 12 returns at once with
                // no event, while assigning 13 runs each raise once.
                if (this.mIdDocumento != value)
                {
                    // Raised first, so a Changing handler that reads IdDocumento still sees the
                    // old value. If this call throws, the assignment below never runs and the
                    // field keeps its old value.
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    // Raised after the write, so Changed handlers read the new value. If this call
                    // throws, the field has already changed and the Changing event has already
                    // gone out.
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
		}
		#endregion IdDocumento

		#region TipoRiga 
        /// <summary>
        /// Enum != compares the underlying values. Any value cast to TipoRigaDocumento is stored
        /// without a check that it is a defined member.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;       
        [DataMember]
        [Column(Name="TipoRiga")]
		public TipoRigaDocumento TipoRiga
		{
            // A new instance returns the TipoRigaDocumento value whose underlying number is 0,
            // whether or not the enum names such a member.
            get { return this.mTipoRiga; }
            set 
            {
                // Two enum member names declared with the same number count as equal here, so
                // switching from one to the other raises nothing.
                if (this.mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    this.mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
		}
		#endregion TipoRiga

		#region Priorita 
        /// <summary>
        /// Short range is -32768 to 32767, and assigning an int needs an explicit cast. This class
        /// gives no rule on whether a higher or lower value comes first.
        /// </summary>
        private short mPriorita;       
        [DataMember]
        [Column(Name="Priorita")]
		public short Priorita
		{
            get { return this.mPriorita; }
            set 
            {
                if (this.mPriorita != value)
                {
                    // Here the event name, the property name and the column name are the same
                    // string, Priorita.
                    this.RaiseNotifyPropertyChanging("Priorita");
                    this.mPriorita = value;
                    this.RaiseNotifyPropertyChanged("Priorita");
                }
            }
		}
		#endregion Priorita

		#region IdRiga 
        private int mIdRiga;       
        /// <summary>
        /// Both the property and the column are named IdRiga, and the other record type maps its
        /// IdRiga property to the same column, so both contracts use the same member name for this
        /// value.
        /// </summary>
        [DataMember]
        [Column(Name="IdRiga")]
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
		#endregion IdRiga

		#region NumeroRiga 
        /// <summary>
        /// The property is NumeroRiga, and the column is NrRiga. Events and the contract use the
        /// property name.
        /// </summary>
        private int mNumeroRiga;       
        [DataMember]
        [Column(Name="NrRiga")]
		public int NumeroRiga
		{
            get { return this.mNumeroRiga; }
            set 
            {
                if (this.mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
		}
		#endregion NumeroRiga

		#region NumeroDocumento 
        /// <summary>
        /// A string with no length or format check. Null, empty and any length are stored as given,
        /// and a new instance returns null.
        /// </summary>
        private string mNumeroDocumento;       
        [DataMember]
        [Column(Name="NumeroDocumento")]
		public string NumeroDocumento
		{
            get { return this.mNumeroDocumento; }
            set 
            {
                // The string operator compares contents, not references, so assigning an equal
                // copy obtained elsewhere raises nothing.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
		}
		#endregion NumeroDocumento

		#region DataDocumento 
        /// <summary>
        /// Like DataRegistrazione and DataPresuntaConsegna, this is a non-nullable DateTime. An
        /// unset date reads as DateTime.MinValue, and a change of Kind alone raises no event.
        /// </summary>
        private DateTime mDataDocumento;       
        [DataMember]
        [Column(Name="DataDocumento")]
		public DateTime DataDocumento
		{
            get { return this.mDataDocumento; }
            set 
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
		}
		#endregion DataDocumento

		#region DataRegistrazione 
        /// <summary>
        /// Stored separately from DataDocumento. Nothing here compares the two dates, so either one
        /// may be the earlier.
        /// </summary>
        private DateTime mDataRegistrazione;       
        [DataMember]
        [Column(Name="DataRegistrazione")]
		public DateTime DataRegistrazione
		{
            get { return this.mDataRegistrazione; }
            set 
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
		}
		#endregion DataRegistrazione

		#region Articolo 
        private string mArticolo;       
        /// <summary>
        /// Maps to column CodArt under the property name Articolo, as on the other record type, so
        /// both contracts and both event streams use the name Articolo for this value.
        /// </summary>
        [DataMember]
        [Column(Name="CodArt")]
		public string Articolo
		{
            get { return this.mArticolo; }
            set 
            {
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
		}
		#endregion Articolo

		#region Descrizione 
        private string mDescrizione;       
        [DataMember]
        [Column(Name="Descrizione")]
		public string Descrizione
		{
            get { return this.mDescrizione; }
            set 
            {
                // No trimming happens, so "abc " and "abc" differ, and swapping one for the other
                // raises both events.
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
		}
		#endregion Descrizione

		#region UnitaMisura 
        /// <summary>
        /// UnitaMisura and UnitaMisuraBase are independent strings. No conversion happens here
        /// between them, or between QuantitaNonFatturata and QuantitaNonFatturataBase.
        /// </summary>
        private string mUnitaMisura;       
        /// <summary>
        /// The column is CodUnMis, but the event strings follow the property name, so a listener
        /// filtering on "CodUnMis" never sees this property change.
        /// </summary>
        [DataMember]
        [Column(Name="CodUnMis")]
		public string UnitaMisura
		{
            get { return this.mUnitaMisura; }
            set 
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
		}
		#endregion UnitaMisura

		#region UnitaMisuraBase 
        private string mUnitaMisuraBase;       
        [DataMember]
        [Column(Name="CodUnMisBase")]
		public string UnitaMisuraBase
		{
            get { return this.mUnitaMisuraBase; }
            set 
            {
                if (this.mUnitaMisuraBase != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    this.mUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
		}
		#endregion UnitaMisuraBase

		#region Deposito 
        private string mDeposito;       
        /// <summary>
        /// Same column, property and event name, Deposito, as on the other record type, so handlers
        /// written against that name match both.
        /// </summary>
        [DataMember]
        [Column(Name="Deposito")]
		public string Deposito
		{
            get { return this.mDeposito; }
            set 
            {
                if (this.mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
		}
		#endregion Deposito

		#region QuantitaRichiesta 
        /// <summary>
        /// The requested, available, fulfillable and not fulfillable quantities are separate
        /// decimals with no cross-check. Scale follows the Decimal equality rule, so 3.0 over 3
        /// raises nothing.
        /// </summary>
        private decimal mQuantitaRichiesta;       
        /// <summary>
        /// The column is QtaRichiesta, but the property is QuantitaRichiesta. The other record type
        /// maps the same column to a property named QtaRichiesta, so the two contracts name this
        /// value differently.
        /// </summary>
        [DataMember]
        [Column(Name="QtaRichiesta")]
		public decimal QuantitaRichiesta
		{
            get { return this.mQuantitaRichiesta; }
            set 
            {
                // Negative values pass. For example, -2 assigned over 0 raises both events and is
                // stored unchanged.
                if (this.mQuantitaRichiesta != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaRichiesta");
                    this.mQuantitaRichiesta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaRichiesta");
                }
            }
		}
		#endregion QuantitaRichiesta

		#region QuantitaDisponibile 
        private decimal mQuantitaDisponibile;       
        [DataMember]
        [Column(Name="QtaDisponibile")]
		public decimal QuantitaDisponibile
		{
            get { return this.mQuantitaDisponibile; }
            set 
            {
                if (this.mQuantitaDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDisponibile");
                    this.mQuantitaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDisponibile");
                }
            }
		}
		#endregion QuantitaDisponibile

		#region QuantitaEvadibile 
        private decimal mQuantitaEvadibile;       
        [DataMember]
        [Column(Name="QtaEvadibile")]
		public decimal QuantitaEvadibile
		{
            get { return this.mQuantitaEvadibile; }
            set 
            {
                // For example, with QuantitaRichiesta 10 and QuantitaDisponibile 4, assigning 4
                // here leaves QuantitaNonEvadibile at its old value. The caller must also set it
                // to 6 if the two are meant to add up to the request.
                if (this.mQuantitaEvadibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaEvadibile");
                    this.mQuantitaEvadibile = value;
                    this.RaiseNotifyPropertyChanged("QuantitaEvadibile");
                }
            }
		}
		#endregion QuantitaEvadibile

		#region QuantitaNonEvadibile 
        private decimal mQuantitaNonEvadibile;       
        [DataMember]
        [Column(Name="QtaNonEvadibile")]
		public decimal QuantitaNonEvadibile
		{
            get { return this.mQuantitaNonEvadibile; }
            set 
            {
                if (this.mQuantitaNonEvadibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNonEvadibile");
                    this.mQuantitaNonEvadibile = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNonEvadibile");
                }
            }
		}
		#endregion QuantitaNonEvadibile

		#region QuantitaNonFatturata 
        private decimal mQuantitaNonFatturata;       
        /// <summary>
        /// The column is QtaNonFatturata, while events and the contract use QuantitaNonFatturata.
        /// </summary>
        [DataMember]
        [Column(Name="QtaNonFatturata")]
		public decimal QuantitaNonFatturata
		{
            get { return this.mQuantitaNonFatturata; }
            set 
            {
                if (this.mQuantitaNonFatturata != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNonFatturata");
                    this.mQuantitaNonFatturata = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNonFatturata");
                }
            }
		}
		#endregion QuantitaNonFatturata

		#region QuantitaNonFatturataBase 
        /// <summary>
        /// Stored as given. Nothing here recomputes it when QuantitaNonFatturata or the units
        /// change.
        /// </summary>
        private decimal mQuantitaNonFatturataBase;       
        [DataMember]
        [Column(Name="QtaNonFatturataBase")]
		public decimal QuantitaNonFatturataBase
		{
            get { return this.mQuantitaNonFatturataBase; }
            set 
            {
                if (this.mQuantitaNonFatturataBase != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNonFatturataBase");
                    this.mQuantitaNonFatturataBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNonFatturataBase");
                }
            }
		}
		#endregion QuantitaNonFatturataBase

		#region QuantitaNetta 
        private decimal mQuantitaNetta;       
        /// <summary>
        /// A new instance holds 0, so assigning 0 or 0.00 to it raises nothing. Nothing here
        /// derives it from the other quantities.
        /// </summary>
        [DataMember]
        [Column(Name="QtaNetta")]
		public decimal QuantitaNetta
		{
            get { return this.mQuantitaNetta; }
            set 
            {
                if (this.mQuantitaNetta != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNetta");
                    this.mQuantitaNetta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNetta");
                }
            }
		}
		#endregion QuantitaNetta

		#region ForzaChiusuraRiga 
        /// <summary>
        /// Defaults to false. Setting false on a new instance raises no event.
        /// </summary>
        private bool mForzaChiusuraRiga;       
        [DataMember]
        [Column(Name="ForzaChiusuraRiga")]
		public bool ForzaChiusuraRiga
		{
            get { return this.mForzaChiusuraRiga; }
            set 
            {
                // Only a flip between true and false raises events, so assigning true twice in a
                // row raises them once.
                if (this.mForzaChiusuraRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("ForzaChiusuraRiga");
                    this.mForzaChiusuraRiga = value;
                    this.RaiseNotifyPropertyChanged("ForzaChiusuraRiga");
                }
            }
		}
		#endregion ForzaChiusuraRiga

		#region DataPresuntaConsegna 
        private DateTime mDataPresuntaConsegna;       
        [DataMember]
        [Column(Name="DataPresuntaConsegna")]
		public DateTime DataPresuntaConsegna
		{
            get { return this.mDataPresuntaConsegna; }
            set 
            {
                // Assigning DateTime.MinValue to a new instance raises nothing, because the field
                // already holds that value.
                if (this.mDataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    this.mDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
		}
		#endregion DataPresuntaConsegna

		#region RagioneSociale 
        /// <summary>
        /// Ordinal, case-sensitive comparison. A change of case alone still raises both events.
        /// </summary>
        private string mRagioneSociale;       
        [DataMember]
        [Column(Name="RagioneSociale")]
		public string RagioneSociale
		{
            get { return this.mRagioneSociale; }
            set 
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
		}
		#endregion RagioneSociale

		#region IdAnagrafica 
        private int mIdAnagrafica;       
        /// <summary>
        /// Not tied to RagioneSociale. Changing one leaves the other as it was, and a new instance
        /// holds 0.
        /// </summary>
        [DataMember]
        [Column(Name="IdAnagrafica")]
		public int IdAnagrafica
		{
            get { return this.mIdAnagrafica; }
            set 
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
		}
		#endregion IdAnagrafica

		#region GestitoDettagliOrUbicazioni 
        /// <summary>
        /// This flag, GestitoVarianti and NumeroVarianti are not checked against one another. For
        /// example, NumeroVarianti can be 3 while GestitoVarianti is false.
        /// </summary>
        private bool mGestitoDettagliOrUbicazioni;       
        [DataMember]
        [Column(Name="GestitoDettagliOrUbicazioni")]
		public bool GestitoDettagliOrUbicazioni
		{
            get { return this.mGestitoDettagliOrUbicazioni; }
            set 
            {
                if (this.mGestitoDettagliOrUbicazioni != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoDettagliOrUbicazioni");
                    this.mGestitoDettagliOrUbicazioni = value;
                    this.RaiseNotifyPropertyChanged("GestitoDettagliOrUbicazioni");
                }
            }
		}
		#endregion GestitoDettagliOrUbicazioni

		#region GestitoVarianti 
        private bool mGestitoVarianti;       
        [DataMember]
        [Column(Name="GestitoVarianti")]
		public bool GestitoVarianti
		{
            get { return this.mGestitoVarianti; }
            set 
            {
                if (this.mGestitoVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoVarianti");
                    this.mGestitoVarianti = value;
                    this.RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
		}
		#endregion GestitoVarianti

		#region NumeroVarianti 
        /// <summary>
        /// Short, and the column is NrVarianti. A negative value is not rejected here.
        /// </summary>
        private short mNumeroVarianti;       
        [DataMember]
        [Column(Name="NrVarianti")]
		public short NumeroVarianti
		{
            get { return this.mNumeroVarianti; }
            set 
            {
                // For example, assigning 2 over 0 raises both events. The short values are widened
                // to int only for the comparison, which gives the same result as comparing them as
                // shorts.
                if (this.mNumeroVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroVarianti");
                    this.mNumeroVarianti = value;
                    this.RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
		}
		#endregion NumeroVarianti

		#region TipoDocumento 
        /// <summary>
        /// Enum compared by underlying value. The column and property names match here, unlike
        /// IdDocumento or NumeroRiga.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;       
        [DataMember]
        [Column(Name="TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
            // A new instance returns the TipologiaDocumento value with underlying number 0,
            // whether or not that number is a named member.
            get { return this.mTipoDocumento; }
            set 
            {
                if (this.mTipoDocumento != value)
                {
                    // Property, column and event all use the string TipoDocumento, so one name
                    // covers the table mapping, the contract and the notifications.
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
		}
		#endregion TipoDocumento

		#endregion Columns 

    }
}
