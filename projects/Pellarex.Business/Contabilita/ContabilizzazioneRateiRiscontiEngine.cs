/*
 * Specializes the adjustment-posting engine for ratei and risconti. It names its stored procedure,
 * captions and processing label, and adds the infra-annual flag and date to the base parameters.
 */
namespace Pellarex.Contabilita
{
	#region using

	using Pellarex.Common;
	using Pellarex.EstroAF;

	#endregion

	#region Public

	public class ContabilizzazioneRateiRiscontiEngine : ContabilizzazioneRettificheEngine
	{
		protected ContabilizzazioneRateiRiscontiEngine( string itemName )
			: base( itemName )
		{
		}

		protected override string GetTipoElaborazione()
		{
			return "ratei o risconti";
		}
		protected override string GetSPName()
		{
			return "COGRateiRiscontiContabilizzazione";
		}

		protected override string GetRateiPosticipiCaption()
		{
			return "Ratei";
		}
		protected override string GetRiscontiAnticipiCaption()
		{
			return "Risconti";
		}

		protected override DataParameters GetSPDataParameters()
		{
			DataParameters dataParameters = base.GetSPDataParameters();
			dataParameters.Add( new DataParameter( "@Infrannuali", EstroAF.DataType.Boolean, Entity.Infrannuali ) );
			// The infra-annual date is DataCompetenzaChiusura only when Infrannuali is true;
			// otherwise the database null date is sent.
			dataParameters.Add( new DataParameter( "@DataElaborazioneInfra", EstroAF.DataType.Date, Entity.Infrannuali ? Entity.DataCompetenzaChiusura : DBHelper.NullDateValue ) );

			return dataParameters;
		}
	}

	#endregion
}
