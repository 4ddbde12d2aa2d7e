/*
 * Describes one row as a serializable temp table item. Each property maps through a Column
 * attribute to a column with the same name as the property. Each setter raises
 * RaiseNotifyPropertyChanging, assigns, then raises RaiseNotifyPropertyChanged, and does nothing
 * when the new value equals the current one.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    /// <summary>
    /// No constructor is declared, so a new row starts with null strings, zero ids and amounts, and
    /// Sollecitato false. Its base is AbstractTempTableItem.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaSollecitiMaster : AbstractTempTableItem
    {
        private string mRelation;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mDivisaApertura;
        private decimal mImportoScaduto;
        private decimal mImportoScadutoVB;
        private decimal mEscluse;
        private decimal mTotaleSollecitato;
        private bool mSollecitato;
        
	
		/// <summary>
		/// Relation is a plain string compared by content. Assigning equal text raises nothing,
		/// while null is stored and notified like any other change.
		/// </summary>
		[DataMember, Column(Name = "Relation")]
        public string Relation
		{
			get {return mRelation;}
			set
			{
				if(	mRelation != value )
				{
					RaiseNotifyPropertyChanging("Relation");
					mRelation = value;
					RaiseNotifyPropertyChanged("Relation");
				}
			}
		}

		/// <summary>
		/// The IdAnagrafica column defaults to 0 until assigned, the same as an explicit 0.
		/// </summary>
		[DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
		{
			get {return mIdAnagrafica;}
			set
			{
				if(	mIdAnagrafica != value )
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		[DataMember, Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get {return mRagioneSociale;}
			set
			{
				if(	mRagioneSociale != value )
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		[DataMember, Column(Name = "DivisaApertura")]
		public string DivisaApertura
		{
			get {return mDivisaApertura;}
			set
			{
				if(	mDivisaApertura != value )
				{
					RaiseNotifyPropertyChanging("DivisaApertura");
					mDivisaApertura = value;
					RaiseNotifyPropertyChanged("DivisaApertura");
				}
			}
		}

		/// <summary>
		/// The amount columns use decimal equality, which ignores scale. Replacing 100m with
		/// 100.00m raises nothing and keeps 100m in the field.
		/// </summary>
		[DataMember, Column(Name = "ImportoScaduto")]
		public decimal ImportoScaduto
		{
			get {return mImportoScaduto;}
			set
			{
				if(	mImportoScaduto != value )
				{
					RaiseNotifyPropertyChanging("ImportoScaduto");
					mImportoScaduto = value;
					RaiseNotifyPropertyChanged("ImportoScaduto");
				}
			}
		}

		[DataMember, Column(Name = "ImportoScadutoVB")]
		public decimal ImportoScadutoVB
		{
			get {return mImportoScadutoVB;}
			set
			{
				if(	mImportoScadutoVB != value )
				{
					RaiseNotifyPropertyChanging("ImportoScadutoVB");
					mImportoScadutoVB = value;
					RaiseNotifyPropertyChanged("ImportoScadutoVB");
				}
			}
		}

		[DataMember, Column(Name = "Escluse")]
		public decimal Escluse
		{
			get {return mEscluse;}
			set
			{
				if(	mEscluse != value )
				{
					RaiseNotifyPropertyChanging("Escluse");
					mEscluse = value;
					RaiseNotifyPropertyChanged("Escluse");
				}
			}
		}

		[DataMember, Column(Name = "TotaleSollecitato")]
		public decimal TotaleSollecitato
		{
			get {return mTotaleSollecitato;}
			set
			{
				if(	mTotaleSollecitato != value )
				{
					RaiseNotifyPropertyChanging("TotaleSollecitato");
					mTotaleSollecitato = value;
					RaiseNotifyPropertyChanged("TotaleSollecitato");
				}
			}
		}

		/// <summary>
		/// Sollecitato is a bool column. Toggling it raises both notifications, while assigning its
		/// current value raises none.
		/// </summary>
		[DataMember, Column(Name = "Sollecitato")]
		public bool Sollecitato
		{
			get {return mSollecitato;}
			set
			{
				if(	mSollecitato != value )
				{
					RaiseNotifyPropertyChanging("Sollecitato");
					mSollecitato = value;
					RaiseNotifyPropertyChanged("Sollecitato");
				}
			}
		}

        #region CUSTOM

        #endregion
    }
}
