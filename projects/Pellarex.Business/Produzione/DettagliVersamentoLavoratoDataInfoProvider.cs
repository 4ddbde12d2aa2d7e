/*
 * Produces the movement details still open on one production document row, with their remaining
 * quantities. CreateEDI calls CreateEntityInstance, stores the result in mEntityInstance, then
 * FillDettagliVersamentoLavoratoResult loads the details through LeggiDettagliDocumento and, when
 * the caller passes already edited details, overwrites quantities from them. The query reads
 * either ATT or PAS document tables and subtracts either produced or cross-area quantities, chosen
 * from the element type and document type. Only details with a positive remainder come back, and
 * those whose IsDettaglioFittizio is false are marked Precompilato.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
	public class DettagliVersamentoLavoratoDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Variabili di classe

		/// <summary>
		/// Filled in place by the fill step, so it must be assigned before
		/// FillDettagliVersamentoLavoratoResult runs; CreateEDI does this by calling
		/// CreateEntityInstance first.
		/// </summary>
		protected DettagliVersamentoLavoratoResult mEntityInstance;

		#endregion
		
		#region Metodi ereditati
		
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(DettagliVersamentoLavoratoResult);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// An as-cast: a parameter object of another type becomes null here and the fill step
			// throws on its first property read.
			DettagliVersamentoLavoratoParamEntity parametri = EDIParam as DettagliVersamentoLavoratoParamEntity;
			mEntityInstance = CreateEntityInstance();
			FillDettagliVersamentoLavoratoResult(parametri);

			return mEntityInstance;
		}

		#endregion

		#region Metodi virtuali

		/// <summary>
		/// Override point for supplying a derived result type; whatever it returns becomes
		/// mEntityInstance and is cast to RigaDocumentoMorphingResult in the fill step.
		/// </summary>
		protected virtual DettagliVersamentoLavoratoResult CreateEntityInstance()
		{
			return new DettagliVersamentoLavoratoResult();
		}
		
		protected virtual void FillDettagliVersamentoLavoratoResult(DettagliVersamentoLavoratoParamEntity parametri)
		{
			//leggo i dettagli del documento origine
			((RigaDocumentoMorphingResult)mEntityInstance).DettagliMovimentazione = LeggiDettagliDocumento(parametri.TipoDocumento, parametri.IdDocumento, parametri.IdRiga, parametri.TipoElementoProduzione);

			// Without edited details, the quantities keep the remainders computed by the query.
			if (parametri.DettagliModificati != null)
			{
				foreach (var rigaDettaglioOrdine in ((RigaDocumentoMorphingResult)mEntityInstance).DettagliMovimentazione)
				{
					// A detail matches on IdDocumento, IdRiga, NrDettaglio and
					// NrDettaglioMovimentazione together; if several edited entries match, only
					// the first is used.
					var dm = parametri.DettagliModificati.DettagliMovimentazione.Where(a => a.IdDocumento == rigaDettaglioOrdine.IdDocumento && a.IdRiga == rigaDettaglioOrdine.IdRiga && a.NrDettaglio == rigaDettaglioOrdine.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglioOrdine.NrDettaglioMovimentazione).ToList();
					// Example: the query returns details 1 and 2 with remainders 5 and 3, and the
					// edited list holds only detail 2 with quantity 2; detail 1 becomes 0 and
					// detail 2 becomes 2.
					if (dm.Count == 0)
					{
						//il dettaglio non correlato alle modifiche eseguite e quindi azzero le quantità
						rigaDettaglioOrdine.QtaDettaglio = 0;
						rigaDettaglioOrdine.QtaDettaglioBase = 0;
					}
					else
					{
						rigaDettaglioOrdine.QtaDettaglio = dm[0].QtaDettaglio;
						rigaDettaglioOrdine.QtaDettaglioBase = dm[0].QtaDettaglioBase;
					}
				}
			}
		}

		#endregion

		#region Metodi privati

		private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(TipologiaDocumento tipoDocumento, int idDocumento, int idRiga, TipoElementoProduzione tipoElementoProduzione)
		{
			List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione;
			var db = DataDBFactory.DBCreate();
			var sqlCommand = new System.Text.StringBuilder();
			var parametri = new DataParameters();
			sqlCommand.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
			// Fase, or TC on an M_TC document, is the load case, where the remainder is the detail
			// quantity minus the summed produced quantity; every other case subtracts cross-area
			// quantities. The same test also picks the tables and the HAVING clause below, so the
			// three conditions must stay identical.
			if (tipoElementoProduzione == TipoElementoProduzione.Fase || (tipoElementoProduzione == TipoElementoProduzione.TC && tipoDocumento == TipologiaDocumento.M_TC))
			{
				//FASE/TC (carico)
				sqlCommand.Append("QtaDettaglio = DM.QtaDettaglio - SUM(DE.QtaProdotta), QtaDettaglioBase = DM.QtaDettaglioBase - SUM(DE.QtaProdottaBase), ");
			}
			else
			{
				//FASE/TC (scarico)
				sqlCommand.Append("QtaDettaglio = DM.QtaDettaglio - SUM(DE.QtaCrossArea), QtaDettaglioBase = DM.QtaDettaglioBase - SUM(DE.QtaCrossAreaBase), ");
			}
			sqlCommand.Append("DM.FattoreConversione, ");
			sqlCommand.Append("DM.IdMatricola, DM.IdLotto, ");
			sqlCommand.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
			sqlCommand.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
			sqlCommand.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
			sqlCommand.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
			sqlCommand.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
			sqlCommand.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, C.FlagQtaDisponibile ");
			if (tipoElementoProduzione == TipoElementoProduzione.Fase || (tipoElementoProduzione == TipoElementoProduzione.TC && tipoDocumento == TipologiaDocumento.M_TC))
			{
				// The load case reads the ATT tables; the other branch runs the same joins over
				// the PAS tables.
				sqlCommand.Append("FROM ATTDocDettaglioMovimentazione DM ");
				sqlCommand.Append("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
				// This is an inner join on evasion rows, so a movement detail with no evasion row
				// yields no row, and SUM adds all evasion rows of that detail. Example:
				// QtaDettaglio 10 with evasion rows of 3 and 4 leaves 3.
				sqlCommand.Append("INNER JOIN ATTDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
				sqlCommand.Append("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
			}
			else
			{
				sqlCommand.Append("FROM PASDocDettaglioMovimentazione DM ");
				sqlCommand.Append("INNER JOIN PASDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
				sqlCommand.Append("INNER JOIN PASDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
				sqlCommand.Append("INNER JOIN PASDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
			}
			sqlCommand.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
			sqlCommand.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
			sqlCommand.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
			sqlCommand.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
			sqlCommand.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
			sqlCommand.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
			sqlCommand.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
			sqlCommand.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
			sqlCommand.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
			sqlCommand.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
			sqlCommand.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
			// The availability flag comes from the stock causal of the detail row and is null when
			// that causal is not found.
			sqlCommand.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
			sqlCommand.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");
			// Every selected column that is not aggregated, including the ISNULL expression for
			// Anno, is repeated here, so a column added to the SELECT list must also be added to
			// the GROUP BY.
			sqlCommand.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
			sqlCommand.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
			sqlCommand.Append("DM.IdMatricola, DM.IdLotto, ");
			sqlCommand.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
			sqlCommand.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
			sqlCommand.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
			sqlCommand.Append("R.CodArt, AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna,  ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), ");
			sqlCommand.Append("CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, ");
			sqlCommand.Append("V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, ");
			sqlCommand.Append("C.FlagQtaDisponibile ");
			if (tipoElementoProduzione == TipoElementoProduzione.Fase || (tipoElementoProduzione == TipoElementoProduzione.TC && tipoDocumento == TipologiaDocumento.M_TC))
			{
				// Both the unit and the base remainder must exceed zero. In the example above,
				// evasion rows summing to 10 leave 0, so that detail is dropped.
				sqlCommand.Append("HAVING (DM.QtaDettaglio - SUM(DE.QtaProdotta)) > 0 AND (DM.QtaDettaglioBase - SUM(DE.QtaProdottaBase)) > 0 ");
			}
			else
			{
				sqlCommand.Append("HAVING (DM.QtaDettaglio - SUM(DE.QtaCrossArea)) > 0 AND (DM.QtaDettaglioBase - SUM(DE.QtaCrossAreaBase)) > 0 ");
			}
			parametri.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
			parametri.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

			// After the read, every detail whose IsDettaglioFittizio is false gets Precompilato
			// set to true; fittizio details are left as they are.
			dettagliMovimentazione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sqlCommand.ToString(), parametri);

			//imposto il precompilato sui dettagli non fittizi
			dettagliMovimentazione.Where(a => !a.IsDettaglioFittizio).ToList().ForEach(a => a.Precompilato = true);

			return dettagliMovimentazione;
		}

		#endregion
	}
}
