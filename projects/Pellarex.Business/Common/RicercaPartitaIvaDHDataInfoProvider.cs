/*
 * Looks up a VAT number through a remote search proxy and returns the company details found as a
 * RicercaPartitaIvaDH. The company parameters must hold a VAT number, an email and a business
 * name. When no token is stored, one is requested first and written to STDParametriAziendaExt
 * before searching. Outcomes are reported through Success and Messaggio instead of exceptions.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
	public class RicercaPartitaIvaDHDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RicercaPartitaIvaDH);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			string CodPiva = string.Empty;

      // The PartitaIva parameter is optional; without it CodPiva stays empty and the search below
      // is skipped.
      if (this.Parameters.FindByName("PartitaIva") != null)
				CodPiva = (string)this.Parameters["PartitaIva"].Value;

			RicercaPartitaIvaDH itemFound = new RicercaPartitaIvaDH();
      ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

			// All three company fields are needed to create a token; if any is missing, only the
			// warning message is returned.
			if (!string.IsNullOrEmpty(parametriAzienda.PartitaIva) && !string.IsNullOrEmpty(parametriAzienda.Email) && !string.IsNullOrEmpty(parametriAzienda.RagioneSociale))
			{
				ValnotiaSearchProxy proxy = new ValnotiaSearchProxy();
      
				string token = parametriAzienda.TokenDH;

				// With no stored token, a new one is requested from the proxy using the company's
				// own data.
				if (string.IsNullOrEmpty(token))
				{
					ValnotiaSearchCreateTokenResult res = proxy.CreateToken(new ValnotiaSearchCreateTokenInput()
					{
						RagioneSociale = parametriAzienda.RagioneSociale,
						Email = parametriAzienda.Email,
						PartitaIVA = parametriAzienda.PartitaIva						
					});

					if (res.Success)
					{
						token = res.Token;
            StringBuilder sb = new StringBuilder();
            DataParameters param = new DataParameters();

						param.Add(new DataParameter("@Token", DataType.String, token));

            // Stores the newly created token; the update has no WHERE clause, so it applies to
            // every row of the table.
            sb.Append("UPDATE STDParametriAziendaExt SET TokenRicercaPartitaIVA = @Token");

						DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), param);

						sb.Clear();
					}
					else
						itemFound.Messaggio = res.Message;
				}

				// If token creation failed, token is still empty, so no search runs and only the
				// creation message is returned.
				if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(CodPiva))
				{
					ValnotiaSearchResult result = new ValnotiaSearchProxy().Search(new ValnotiaSearchInput()
					{
						Token = token,
						PartitaIVA = parametriAzienda.PartitaIva,
						RicercaPartitaIVA = CodPiva
					});

					if (result.Success)
					{
						// A successful call with a null Result is treated as not found.
						if (result.Result != null)
						{
							itemFound.Cap = result.Result.Cap;
							itemFound.CodiceFiscale = result.Result.CodiceFiscale;
							itemFound.Indirizzo = result.Result.Indirizzo;
							itemFound.Localita = result.Result.Localita;
							itemFound.PartitaIVA = result.Result.PartitaIVA;
							itemFound.Pec = result.Result.Pec;
							itemFound.Provincia = result.Result.Prov;
							itemFound.RagioneSociale = result.Result.RagioneSociale;
							itemFound.StatoAttivita = result.Result.StatoAttivita;
							itemFound.Success = true;
						}
						else
						{
							itemFound.Success = false;
							itemFound.Messaggio = result.Message;
						}

					}
					else
					{
						itemFound.Success = false;

						// An empty service message leaves Messaggio unchanged.
						if (!string.IsNullOrEmpty(result.Message))
							itemFound.Messaggio = result.Message;
					}
				}
			}
			else
				itemFound.Messaggio = "Attenzione: Nei Parametri Azienda non è presente la Partita IVA, la Ragione Sociale o l'Email dell'Azienda. Non è possibile eseguire la Ricerca senza tutti e tre i parametri.";

			return itemFound;
		}
	}
}
