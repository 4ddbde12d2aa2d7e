/*
 * Builds a data-contract entity over fixed table names, where the four table-name properties
 * return constants and the two registration-date bounds are derived from month and year values
 * held in the base class.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AcquistatoAziendaEntity : FatturatoAcquistatoAziendaEntity
	{

		#region Costruttore
		/// <summary>
		/// Costruttore di AcquistatoAziendaEntity
		/// </summary>
		public AcquistatoAziendaEntity() : base()
		{
			// Runs after the base constructor, so every new instance starts with its family set to
			// Foglia.
			TipoFamiglia = Pellarex.Enum.TipoFamigliaDocumento.Foglia;
		}
		#endregion

		#region Proprietà

		/// <summary>
		/// The four overrides return constant strings, so the table set cannot be changed per
		/// instance.
		/// </summary>
		public override string TabellaTeste { get { return "PASDocTeste"; } }

		public override string TabellaRighe { get { return "PASDocRighe"; } }

		public override string TabellaCoda { get { return "PASDocCoda"; } }

		public override string TabellaAnagrafiche { get { return "STDAnagraficaFornitori"; } }
		#endregion

		#region Parametri
		/// <summary>
		/// Read-only: recomputed from base MeseDa and AnnoDa on every read and bound to
		/// DataRegistrazione with a greater-or-equal operator.
		/// </summary>
		[DataParameter(Group = "RecordSelections", Name = "DataRegistrazioneDa", TableName = "", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
		public DateTime PeriodoDa { get { return Pellarex.Common.DateUtility.PrimoGiornoMese(base.MeseDa, base.AnnoDa); } }

		/// <summary>
		/// Counterpart of PeriodoDa, built from MeseA and AnnoA with a less-or-equal operator, so
		/// the pair brackets DataRegistrazione.
		/// </summary>
		[DataParameter(Group = "RecordSelections", Name = "DataRegistrazioneA", TableName = "", FieldName = "DataRegistrazione", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
		public DateTime PeriodoA { get { return Pellarex.Common.DateUtility.UltimoGiornoMese(base.MeseA, base.AnnoA); } }

        #endregion

	}
}
