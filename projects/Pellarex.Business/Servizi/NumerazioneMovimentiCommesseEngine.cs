using System;
using System.Text;
using Pellarex.Servizi;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Classe dell'Engine delle numerazioni dei movimenti delle commesse.
	/// </summary>
	public class NumerazioneMovimentiCommesseEngine : NumerazioneMovimentiAnaliticiEngine
	{
		#region Costruttori
		/// <summary>
		/// La visibilita' del costruttore viene ristretta al fine di forzare l'utilizzo della Factory.<br />
		/// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
		/// </summary>
		/// <param name="item">Istanza della ICardEngine da costruire.</param>
		protected NumerazioneMovimentiCommesseEngine(string item)
			: base(item)
		{
		}
		#endregion

		/// <summary>
		/// Here a series is keyed by financial-year code (CodEsercizio) and class in
		/// ANANumerazioniCommessa, not by calendar year. A null scalar means no such series exists.
		/// </summary>
		protected override bool EsisteNumerazione()
		{
			StringBuilder commandText = new StringBuilder();
			DataParameters parameters = new DataParameters()
			{
				new DataParameter("@Esercizio", DataType.Int, Entity.Esercizio),
				new DataParameter("@Classe", DataType.String, Entity.Classe)
			};

			commandText.Append("SELECT TOP 1 IdNumerazione ");
			commandText.Append("FROM ANANumerazioniCommessa ");
			commandText.Append("WHERE CodEsercizio = @Esercizio AND CodClasse = @Classe ");

			return DataDBFactory.DBCreate().ExecuteScalar(commandText.ToString(), parameters) != null;
		}
	}
}
