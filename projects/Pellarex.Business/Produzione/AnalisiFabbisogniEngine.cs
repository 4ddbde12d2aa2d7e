using System.Data.SqlTypes;
using Pellarex.EstroAF;

namespace Pellarex.Produzione 
{
    public class  AnalisiFabbisogniEngine : AnalisiFabbisogniBaseEngine
    {
		/// <summary>
		/// The as cast yields null, not an exception, when mEntity is not an
		/// AnalisiFabbisogniEntity.
		/// </summary>
		protected AnalisiFabbisogniEntity Entity { get { return this.mEntity as AnalisiFabbisogniEntity; } }

		/// <summary>
		/// Protected, so only derived engines can create an instance.
		/// </summary>
		protected AnalisiFabbisogniEngine(string itemName) : base(itemName) {}

		/// <summary>
		/// Aggiunge i parametri obbligatori e specifici del modulo alla collection da passare alla SP per l'analisi dei dati di selezione
		/// </summary>
		protected override void AggiungiParametriSelezione(DataParameters parameters)
		{
			// Each flag is sent as false and each criterion as 0, whatever the entity holds.
			mParameters.Add(new DataParameter("@EscludiScortaMinimaZero",	DataType.Boolean,		false));
			mParameters.Add(new DataParameter("@ConsideraCriterioAS",		DataType.Boolean,		false));
			mParameters.Add(new DataParameter("@CriterioApprovigionamentoAS",	DataType.Int,		0));
		}

		/// <summary>
		/// Aggiunge i parametri obbligatori e specifici del modulo alla collection da passare alla SP per l'analisi dei dati di simulazione (per le materie prime o i semilavorati)
		/// </summary>
		protected override void AggiungiParametriSimulazione(DataParameters parameters)
		{
			mParameters.Add(new DataParameter("@ConsideraCriterioAS",			DataType.Boolean,		false));
			mParameters.Add(new DataParameter("@CriterioApprovigionamentoAS",	DataType.Int,		0));
			mParameters.Add(new DataParameter("@EscludiScortaMinimaZero",		DataType.Boolean,		false));
			mParameters.Add(new DataParameter("@GeneraOrdiniFornitore",			DataType.Boolean,		false));
			mParameters.Add(new DataParameter("@GeneraRichiestaAcquisto",		DataType.Boolean,		false));
			// Entity is read here, so the entity must be an AnalisiFabbisogniEntity with its
			// selection rows set, or this call throws.
			mParameters.Add(new DataParameter("@CodiceProprieta_OLT",			DataType.String,	Entity.RigheSelezioneAnalisiFabbisogni.TableName));
			mParameters.Add(new DataParameter("@CodiceProprieta_OF",			DataType.String,	Entity.RigheSelezioneAnalisiFabbisogni.TableName));
			mParameters.Add(new DataParameter("@CodiceProprieta_RDA",			DataType.String,	Entity.RigheSelezioneAnalisiFabbisogni.TableName));		
			mParameters.Add(new DataParameter("@TipoCriterioLeadTime1",			DataType.Int,		0));
			mParameters.Add(new DataParameter("@TipoCriterioLeadTime2",			DataType.Int,		0));
			mParameters.Add(new DataParameter("@TipoCriterioLeadTime3",			DataType.Int,		0));
			mParameters.Add(new DataParameter("@CodCalendario",					DataType.String,	string.Empty));
		}
    }
}
