/*
 * Specializes the adjustment-posting engine for advances and deferrals (anticipi/posticipi). It
 * supplies its stored procedure name, captions and processing label, and adds the posting type to
 * the base stored-procedure parameters. Read seeds the entity with defaults that later overrides
 * rely on.
 */
namespace Pellarex.Contabilita
{
	#region using

	using Pellarex.Common;
	using Pellarex.EstroAF;

	#endregion

	#region Public

	public class ContabilizzazioneAnticipiPosticipiEngine : ContabilizzazioneRettificheEngine
	{
		protected ContabilizzazioneAnticipiPosticipiEngine( string itemName )
			: base( itemName )
		{
		}

		protected override AbstractWizardEntity Read()
		{
			mEntity = base.Read();
			// After the base read, the type defaults to Anticipi, no infra-annual run is used, and
			// both opening and closing entries use the same sezionale from the company accounting
			// parameters.
			Entity.TipoContabilizzazione = TipoContabilizzazioneRR.Anticipi;
			Entity.Infrannuali = false;
			Entity.SezionaleApertura = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili( this.AlbeTor ).SezionaleAnticipiPosticipi;
			Entity.SezionaleChiusura = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili( this.AlbeTor ).SezionaleAnticipiPosticipi;

			return mEntity;
		}

		protected override string GetTipoElaborazione()
		{
			// Any type other than Anticipi is labelled as posticipi.
			if ( Entity.TipoContabilizzazione != TipoContabilizzazioneRR.Anticipi )
			{
				return "posticipi";
			}
			return "anticipi";
		}
		protected override string GetSPName()
		{
			return "COGAnticipiPosticipiContabilizzazione";
		}

		protected override string GetRateiPosticipiCaption()
		{
			return "Posticipi";
		}
		protected override string GetRiscontiAnticipiCaption()
		{
			return "Anticipi";
		}

		protected override DataParameters GetSPDataParameters()
		{
			DataParameters dataParameters = base.GetSPDataParameters();
			// The posting type is sent as an Int so the stored procedure can tell advances from
			// deferrals.
			dataParameters.Add( new DataParameter( "@TipoContabilizzazione", EstroAF.DataType.Int, Entity.TipoContabilizzazione ) );

			return dataParameters;
		}

	}

	#endregion
}
