/*
 * Validates the sample counts entered on movement-detail rows for test-report generation and adds
 * an error to the supplied list for each shortfall. The required count depends on the inspection
 * level's sampling type, either a percentage of the quantity or a fixed number of samples. In
 * percentage sampling, a placeholder first row or serial-number handling turns the per-row check
 * into one total over all master rows. Sampling types other than the two handled add no messages.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Linq;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ParametriDettagliGenerazioneRapportiCollaudo))]
	[KnownType(typeof(ParametriDettagli))]
	public class DettagliMovimentazioneGenerazioneRapportiCollaudoEntity : DettagliMovimentazioneModalEntity
	{
		protected override void OnIsValid(MessageList messageList)
		{
			Decimal numeroCampioniDaConsiderare;
			switch (ParametriDettagli.LivelloIspezione_TipoCampionamento)
			{
				case TipoCampionamento.PercentualeSulLotto:
					{
						numeroCampioniDaConsiderare = 0;
						// The first master row is dereferenced, so this case expects Master to
						// hold at least one row.
						if (DettagliMovimentazione.Master.FirstOrDefault().IsDettaglioFittizio || ParametriDettagli.GestitoMatricole)
						{
							if (DettagliMovimentazione.Master.FirstOrDefault().IsDettaglioFittizio)
							{
								if (ParametriDettagli.LivelloIspezione_TipoQuantitaApplicazioneRegole == TipoQuantitaApplicazioneRegole.Quantita)
								{
									// The required total is the percentage of the whole quantity,
									// rounded up. Where the division keeps fractions, 255 at 10
									// percent gives 25.5, which becomes 26 samples.
									numeroCampioniDaConsiderare = Convert.ToInt32(Math.Ceiling(ParametriDettagli.Quantita / 100 * ParametriDettagli.LivelloIspezione_PercCampionamento)); 
								}
								else
								{
									numeroCampioniDaConsiderare = Convert.ToInt32(Math.Ceiling(ParametriDettagli.QuantitaBase / 100 * ParametriDettagli.LivelloIspezione_PercCampionamento));
								}
							}

							// This branch uses the same formula as the placeholder-row branch, so
							// the result is unchanged when both conditions hold.
							if (ParametriDettagli.GestitoMatricole)
							{
								if (ParametriDettagli.LivelloIspezione_TipoQuantitaApplicazioneRegole == TipoQuantitaApplicazioneRegole.Quantita)
								{
									numeroCampioniDaConsiderare = Convert.ToInt32(Math.Ceiling(ParametriDettagli.Quantita / 100 * ParametriDettagli.LivelloIspezione_PercCampionamento));
								}
								else
								{
									numeroCampioniDaConsiderare = Convert.ToInt32(Math.Ceiling(ParametriDettagli.QuantitaBase / 100 * ParametriDettagli.LivelloIspezione_PercCampionamento));
								}
							}

							// Samples are summed over all master rows and compared once; the break
							// leaves the switch after a single error.
							if (DettagliMovimentazione.Master.Sum(a => a.NumeroCampioni) < numeroCampioniDaConsiderare)
							{
								messageList.Add(new MessageItem("Il Numero di Campioni totali è insufficiente.", -1, MessageType.Error));
								break;
							}
						}
						else
						{
							// Otherwise each row needs its own rounded-up share of its detail
							// quantity, and every short row gets a separate message naming its
							// NrRigaDettaglioFiltrato.
							foreach (RigaDettaglioMovimentazioneBase dettaglio in DettagliMovimentazione.Master)
							{
								if (ParametriDettagli.LivelloIspezione_TipoQuantitaApplicazioneRegole == TipoQuantitaApplicazioneRegole.Quantita)
								{
									numeroCampioniDaConsiderare = Convert.ToInt32(Math.Ceiling(dettaglio.QtaDettaglio / 100 * ParametriDettagli.LivelloIspezione_PercCampionamento));
								}
								else
								{
									numeroCampioniDaConsiderare = Convert.ToInt32(Math.Ceiling(dettaglio.QtaDettaglioBase / 100 * ParametriDettagli.LivelloIspezione_PercCampionamento));
								}

								if (dettaglio.NumeroCampioni < numeroCampioniDaConsiderare)
								{
									messageList.Add(new MessageItem("Il Numero di Campioni alla riga {0} è insufficiente.", -1, MessageType.Error, new string[] { dettaglio.NrRigaDettaglioFiltrato.ToString() }));
								}
							}
						}
						break;
					}
				case TipoCampionamento.NumeroCampioni:
					{
						foreach (RigaDettaglioMovimentazioneBase dettaglio in DettagliMovimentazione.Master)
						{
							// With serial numbers each row needs at least one sample; otherwise
							// each row needs the configured LivelloIspezione_NumeroCampioni.
							if (ParametriDettagli.GestitoMatricole)
							{
								numeroCampioniDaConsiderare = 1; 
							}
							else
							{
								numeroCampioniDaConsiderare = ParametriDettagli.LivelloIspezione_NumeroCampioni; 
							}
							

							if (dettaglio.NumeroCampioni < numeroCampioniDaConsiderare)
							{
								messageList.Add(new MessageItem("Il Numero di Campioni alla riga {0} è insufficiente.", -1, MessageType.Error, new string[] { dettaglio.NrRigaDettaglioFiltrato.ToString() }));
							}
						} 
						break;
					}					
			}
		}
	}
}
