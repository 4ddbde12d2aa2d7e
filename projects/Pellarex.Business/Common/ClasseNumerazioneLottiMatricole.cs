/*
 * Describes one numbering class for lots and serial numbers as a serializable entity whose
 * properties map to named data columns. All setters are protected, so values can be assigned only
 * inside this class or a subclass. The two empty subclasses add no members; they share this shape
 * and differ only by type.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.Common
{
	/// <summary>
	/// Empty subclass for lots; every member is inherited from the shared base.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ClasseNumerazioneLotti  :ClasseNumerazioneLottiMatricole
	{
	}
	#region Classe Numerazione Matricole
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ClasseNumerazioneMatricole :ClasseNumerazioneLottiMatricole
	{
	}
	#endregion Classe Numerazione Matricole

	#region Classe Numerazione Lotti e Matricole
	/// <summary>
	/// Shared base holding every property of a numbering class; the property name and the column
	/// name can differ.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ClasseNumerazioneLottiMatricole : EntityDataInfoBase
	{
		#region Properties

		/// <summary>
		/// The property is named Classe but is bound to the column CodClasse.
		/// </summary>
		[DataMember]
		[Column(Name = "CodClasse")]
		public string Classe { get; protected set; }

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; protected set; }

		[DataMember]
		[Column(Name = "DataCaricoProposta")]
		public DataCaricoProposta DataCaricoProposta { get; protected set; }

		[DataMember]
		[Column(Name = "CaricoAutomatico")]
		public bool CaricoAutomatico { get; protected set; }

		/// <summary>
		/// The property name FormatoDataCarico is bound to the shorter column name FormatoData.
		/// </summary>
		[DataMember]
		[Column(Name = "FormatoData")]
		public FormatoDataLottiMatricole FormatoDataCarico { get; protected set; }

		/// <summary>
		/// Declared as short, so the stored length must fit in the 16-bit signed range.
		/// </summary>
		[DataMember]
		[Column(Name = "LunghezzaNumeroProgressivo")]
		public short LunghezzaNumeroProgressivo { get; protected set; }

		[DataMember]
		[Column(Name = "Prefisso")]
		public string Prefisso { get; protected set; }

		[DataMember]
		[Column(Name = "Suffisso")]
		public string Suffisso { get; protected set; }

		[DataMember]
		[Column(Name = "Separatore1")]
		public string Separatore1 { get; protected set; }

		[DataMember]
		[Column(Name = "Separatore2")]
		public string Separatore2 { get; protected set; }

		[DataMember]
		[Column(Name = "Separatore3")]
		public string Separatore3 { get; protected set; }

		[DataMember]
		[Column(Name = "Separatore4")]
		public string Separatore4 { get; protected set; }

		/// <summary>
		/// The three ParametroDefinizioneCodice properties map to the columns ParamDefCodice1 to
		/// ParamDefCodice3.
		/// </summary>
		[DataMember]
		[Column(Name = "ParamDefCodice1")]
		public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodice1 { get; protected set; }

		[DataMember]
		[Column(Name = "ParamDefCodice2")]
		public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodice2 { get; protected set; }

		[DataMember]
		[Column(Name = "ParamDefCodice3")]
		public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodice3 { get; protected set; }

		[DataMember]
		[Column(Name = "AutoCompilazioneDataScadenza")]
		public bool AutoCompilazioneDataScadenza { get; protected set; }

		[DataMember]
		[Column(Name = "ScaricoAutomatico")]
		public bool ScaricoAutomatico { get; protected set; }

		[DataMember]
		[Column(Name = "CriterioScarico")]
		public CriterioScarico CriterioScarico { get; protected set; }

		[DataMember]
		[Column(Name = "NumerazionePerAnno")]
		public bool NumerazionePerAnno { get; protected set; }

		#endregion Properties
	}
	#endregion
}
