/*
 * Loads one Contratto: CreateEDI picks one of three SQL queries by the key found in Parameters,
 * reads the result as a list and keeps a contract only when exactly one row matches. GetEDIType
 * names the returned entity type, and GetGenericParameterType returns null because all inputs come
 * from Parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
	public class ContrattoDataInfoProvider : EntityDataInfoProviderBase
	{

		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nel EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(Contratto);
		}
		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		/// <summary>
		/// Crea l'entità
		/// </summary>
		/// <param name="entityName"></param>
		/// <returns></returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataParameters parms = this.Parameters;

			StringBuilder lQuery = new StringBuilder();

			// DISTINCT collapses the repeated contract rows that the joins to clients and products
			// produce when several of them match.
			lQuery.Append("SELECT DISTINCT CRMContratti.IdDoc, CRMContratti.Descrizione, NumeroContratto, DataDisdetta, Disdettato, CodFornitura, DataRegistrazione, DataDecorrenza ");
			lQuery.Append(", CodCausaleAnaCom, CodCommessa, CodSottoCommessa, TipoContratto ");
			lQuery.Append("FROM CRMContratti ");
			// IdContratto wins over the other modes: the contract is read by IdDoc alone, with no
			// customer, date or active check.
			if (parms.Contains("IdContratto"))
			{
				lQuery.Append("WHERE IdDoc = @IdContratto ");
			}
			else if (parms.Contains("IdProdotto"))
			{
				// Product mode: a contract applies if it lists the product itself or shares its
				// tipologia, famiglia or classe with product row P.
				lQuery.Append("INNER JOIN CRMProdotti P ON P.IdProdotto = @IdProdotto ");
				lQuery.Append("inner join CRMContrattiProdotti CP on CRMContratti.IdDoc = CP.IdDoc ");
				lQuery.Append("LEFT JOIN CRMContrattiClienti ON CRMContrattiClienti.IdDoc = CRMContratti.IdDoc ");
				lQuery.Append("WHERE (CRMContratti.IdAnagrafica = @IdAnagrafica OR CRMContrattiClienti.IdAnagrafica = @IdAnagrafica) ");
				lQuery.Append("AND isnull(CRMContratti.Disattivo,0) = 0 ");
				// A null DataScadenza is replaced by a fixed sentinel date, so open-ended
				// contracts pass the @DataDoc upper bound.
				lQuery.Append("AND DataDecorrenza <= @DataDoc AND isnull(DataScadenza,'2100-01-01') >=  @DataDoc ");
				lQuery.Append("AND (CP.IdProdotto = @IdProdotto OR ISNULL(CP.CodTipologiaProdotto,'') = P.CodTipologiaProdotto ");
				lQuery.Append("OR ISNULL(CP.CodFamiglia,'') = P.CodFamiglia OR ISNULL(CP.CodClasse,'') = P.CodClasse ) ");
			}
			else
			{
				lQuery.Append("LEFT JOIN CRMContrattiClienti ON CRMContrattiClienti.IdDoc = CRMContratti.IdDoc ");
				lQuery.Append("WHERE (CRMContratti.IdAnagrafica = @IdAnagrafica OR CRMContrattiClienti.IdAnagrafica = @IdAnagrafica) ");
				lQuery.Append("AND isnull(Disattivo,0) = 0 ");
				lQuery.Append("AND DataDecorrenza <= @DataDoc AND isnull(DataScadenza,'2100-01-01') >=  @DataDoc");
			}




			List<Contratto> info = DataDBFactory.DBCreate().ExecuteRead<List<Contratto>>(lQuery.ToString(), parms);

			// Zero matches and several matches both yield an empty Contratto.
			if (info.Count > 0 && info.Count == 1)
			{
				return info[0];
			}
			else
			{
				return new Contratto();
			}
		}

	}
}
