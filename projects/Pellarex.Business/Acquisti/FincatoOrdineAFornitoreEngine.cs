using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Report Engine per la stampa degli ordini a fornitore
	/// </summary>
	/// <creation date="05/07/2006"></creation>
	public class FincatoOrdineAFornitoreEngine : FincatoDocumentoAcquistoEngine
	{
		// constructors
		protected FincatoOrdineAFornitoreEngine(string itemName) : base(itemName) { }

		// provate properties
		protected FincatoOrdineAFornitoreEntity Entity
		{
			get
			{
				// Returns null for another entity type. An empty StatoChiusuraArray adds no
				// filter. Otherwise only orders whose StatoChiusura is in the array are selected.
				return this.mEntity as FincatoOrdineAFornitoreEntity;
			}
		}

		// override
		protected override DataParameters GetRecordSelections()
		{
			// get super
			DataParameters parameters = base.GetRecordSelections();

			// check if need
			if (Entity.StatoChiusuraArray.Length != 0)
			{
				// add stato chiusura
				parameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", "PASDocTeste", DataType.Int, Operator.In, Entity.StatoChiusuraArray));
			}

			// save parameters
			return parameters;
		}
		/// <summary>
		/// mEntity takes the object returned by base.Read before StatoDocumento is forced to 2. The
		/// default therefore lands on the entity that is returned.
		/// </summary>
		protected override AbstractReportEntity Read (GenericParamEntity param)
		{
			// get
			mEntity = base.Read (param);
			
			// set statodoc
			Entity.StatoDocumento	= 2;

			// save
			return this.mEntity;
		}
	}
}
