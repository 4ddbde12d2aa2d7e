/*
 * Holds one error record as a data-contract entity: RelationInfoErrori, a TipoProvenienza value,
 * item code with description, quantity to produce and RagioneSociale. Each setter does nothing
 * when the value is equal. Otherwise it raises the changing notification, assigns the field and
 * raises the changed notification, passing the property name each time.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.ProduzioneAvanzata
{
	#region TestaEsitoNegativoMRP

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaEsitoNegativoMRP: AbstractTempTableItem
	{
		#region Properties
		private string mRelationInfoErrori;
		[DataMember()]
		[Column(Name="RelationInfoErrori")]
		public string RelationInfoErrori
		{
			get
			{
				return mRelationInfoErrori;
			}
			set
			{
				if(mRelationInfoErrori!= value)
				{
					RaiseNotifyPropertyChanging("RelationInfoErrori");
					
					mRelationInfoErrori=value;
					RaiseNotifyPropertyChanged("RelationInfoErrori");
				}
			}
		}
		
		/// <summary>
		/// The property shares its name with its enum type, which C# allows; inside this class the
		/// bare name TipoProvenienza can denote either, resolved by context.
		/// </summary>
		private TipoProvenienza mTipoProvenienza;
		[DataMember()]
		[Column(Name="TipoProvenienza")]
		public TipoProvenienza TipoProvenienza
		{
			get
			{
				return mTipoProvenienza;
			}
			set
			{
				if(mTipoProvenienza!= value)
				{
					RaiseNotifyPropertyChanging("TipoProvenienza");
					
					mTipoProvenienza=value;
					RaiseNotifyPropertyChanged("TipoProvenienza");
				}
			}
		}
		
		private string mArticolo;
		/// <summary>
		/// Column CodArt stores Articolo, and further down QuantitaDaProdurre maps to
		/// QtaDaProdurre; the serialized names remain the property names.
		/// </summary>
		[DataMember()]
		[Column(Name="CodArt")]
		public string Articolo
		{
			get
			{
				return mArticolo;
			}
			set
			{
				if(mArticolo!= value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					
					mArticolo=value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		
		private decimal mQuantitaDaProdurre;
		[DataMember()]
		[Column(Name="QtaDaProdurre")]
		public decimal QuantitaDaProdurre
		{
			get
			{
				return mQuantitaDaProdurre;
			}
			set
			{
				if(mQuantitaDaProdurre!= value)
				{
					RaiseNotifyPropertyChanging("QuantitaDaProdurre");
					
					mQuantitaDaProdurre=value;
					RaiseNotifyPropertyChanged("QuantitaDaProdurre");
				}
			}
		}
		
		private string mDescrizione;
		[DataMember()]
		[Column(Name="Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if(mDescrizione!= value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					
					mDescrizione=value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		private string mRagioneSociale;
		[DataMember()]
		[Column(Name="RagioneSociale")]
		public string RagioneSociale
		{
			get
			{
				return mRagioneSociale;
			}
			set
			{
				// With null stored, assigning null raises nothing, but assigning an empty string
				// does, since != treats the two as different.
				if(mRagioneSociale!= value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					
					mRagioneSociale=value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		#endregion
	
	}
	#endregion
}
