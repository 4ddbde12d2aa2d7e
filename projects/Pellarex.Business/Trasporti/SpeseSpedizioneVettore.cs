namespace Pellarex.Trasporti
{
	using EstroAF;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// Entity per le spese di trasporto del vettore
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SpeseSpedizioneVettore : EntityDataInfoBase
	{

		/// <summary>
		/// Proprietà di SpeseTrasporto
		/// </summary>
		[DataMember]
		[Column("SpeseTrasporto")]
		public decimal SpeseTrasporto { get; set; }

	}

	/// <summary>
	/// Entity per i dati delle spese di spedizione call
	/// </summary>
	[DataContract]
	public class DatiSpeseSpedizione : EntityDataInfoBase
	{
		/// <summary>
		/// Proprietà di IdVettore
		/// </summary>
		[DataMember]
		public int IdVettore;

		/// <summary>
		/// Proprietà di Provincia
		/// </summary>
		[DataMember]
		public string Provincia;

		/// <summary>
		/// Proprietà di CapDa
		/// </summary>
		[DataMember]
		public string CapDa;

		/// <summary>
		/// Proprietà di CapA
		/// </summary>
		[DataMember]
		public string CapA;

		/// <summary>
		/// Proprietà di CodCatCosto
		/// </summary>
		[DataMember]
		public string CodCatCosto;

		/// <summary>
		/// Proprietà di PercMaggiorazione
		/// </summary>
		[DataMember]
		public int PercMaggiorazione;

		/// <summary>
		/// Proprietà di Maggiorazione
		/// </summary>
		[DataMember]
		public decimal Maggiorazione;

		/// <summary>
		/// Proprietà di CostoTrasporto
		/// </summary>
		[DataMember]
		public decimal CostoTrasporto;

		/// <summary>
		/// Lista di CategorieCosto
		/// </summary>
		[DataMember]
		public List<DatiCategorieCosto> CategorieCosto;
	}

	/// <summary>
	/// Entity per il dettagli delle spese di spedizione call
	/// </summary>
	[DataContract]
	public class DatiCategorieCosto : EntityDataInfoBase
	{
		/// <summary>
		/// Codice Categoria Costo
		/// </summary>
		[DataMember]
		public string CodCatCosto;
		/// <summary>
		/// Quantità tra da
		/// </summary>
		[DataMember]
		public decimal QtaDa;

		/// <summary>
		/// Quantità tra a
		/// </summary>
		[DataMember]
		public decimal QtaA;

		/// <summary>
		/// Unità di misura
		/// </summary>
		[DataMember]
		public string CodUnMis;

		/// <summary>
		/// Costo da applicare alla categoria
		/// </summary>
		[DataMember]
		public decimal CostoTrasporto;
	}
}
