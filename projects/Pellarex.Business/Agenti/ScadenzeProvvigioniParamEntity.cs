using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
	/// <summary>
	/// Parametri per le scadenze provvigioni
	/// </summary>
	public class ScadenzeProvvigioniParamEntity : GenericParamEntity
	{
		/// <summary>
		/// Documento di selezione delle scadenze
		/// </summary>
		[DataMember]
		public int IdDocumento { get; set; }

		/// <summary>
		/// Tipo di documento delle scadenze
		/// </summary>
		[DataMember]
		public TipologiaDocumento TipoDocumento { get; set; }

		/// <summary>
		/// id del agente
		/// </summary>
		[DataMember]
		public int IdAgente { get; set; }
	}
}
