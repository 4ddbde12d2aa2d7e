using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Report Engine per la stampa delle richieste di acquisto
	/// </summary>
	/// <creation date="05/07/2006"></creation>
	public class FincatoRichiestaDiAcquistoEngine : FincatoDocumentoAcquistoEngine
	{
		// constructors
		protected FincatoRichiestaDiAcquistoEngine(string itemName) : base(itemName) { }

		// provate properties
		protected FincatoRichiestaDiAcquistoEntity Entity
		{
			get
			{
				// Returns null for another entity type. An empty StatoChiusuraArray adds no
				// StatoChiusura filter, so requests in every closure state are printed.
				return this.mEntity as FincatoRichiestaDiAcquistoEntity;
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
	}
}
