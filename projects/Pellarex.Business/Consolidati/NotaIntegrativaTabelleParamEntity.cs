/*
 * Serializable parameter that carries a table id, with an optional company and period, under a
 * fixed DataContract namespace.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotaIntegrativaTabelleParamEntity : GenericParamEntity
    {
        [DataMember]
        public Int32 IdTabella { get; set; }
		[DataMember]
		public string Azienda { get; set; }
	    [DataMember]
		public string Periodo { get; set; }

		/// <summary>
		/// IdTabella stays 0 and both strings stay null.
		/// </summary>
		public NotaIntegrativaTabelleParamEntity() : base() { }

		/// <summary>
		/// Leaves Azienda and Periodo null. Use the three-argument overload when they are needed.
		/// </summary>
		public NotaIntegrativaTabelleParamEntity(int idTabella) : base() {
			IdTabella = idTabella;
		}

		/// <summary>
		/// Stores the three values as given, null strings included.
		/// </summary>
		public NotaIntegrativaTabelleParamEntity(int idTabella, string azienda, string periodo) : base() {
			IdTabella = idTabella;
			Azienda = azienda;
			Periodo = periodo;
		}
    }
}
