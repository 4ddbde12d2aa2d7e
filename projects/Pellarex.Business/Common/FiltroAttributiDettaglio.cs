using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	/// <summary>
	/// Classe rappresentante il filtro per l'attributo in fase di inserimento/modifica
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ThreeStateBoolValue))]
	public class FiltroAttributiDettaglio
	{
		/// <summary>
		/// Tipo del dato
		/// </summary>
		[DataMember]
		public TipoDatoAttributo TipoDato { get; set; }

		/// <summary>
		/// Valore 1
		/// </summary>
		[DataMember]
		public object Valore1 { get; set; }

		/// <summary>
		/// Valore 2
		/// </summary>
		[DataMember]
		public object Valore2 { get; set; }

		/// <summary>
		/// Tipo operatori
		/// </summary>
		[DataMember]
		public TipoOperatoreFiltro TipoOperatore { get; set; }

		/// <summary>
		/// Tipologia operatore del filtro sul testo (Proprietà)
		/// </summary>
		[DataMember]
		public TipoOperatoreFiltroTesto TipoOperatoreTesto { get; set; }

		/// <summary>
		/// Tabellato
		/// </summary>
		[DataMember]
		public bool Tabellato { get; set; }

		/// <summary>
		/// Indica se è una vista/pers
		/// </summary>
		[DataMember]
		public bool IsPersView { get; set; }
	}
}
