/*
 * Produces the movement details of one document row for test report generation. CreateEDI casts
 * EDIParam to the parameter entity and creates the result through the overridable
 * CreateEntityInstance. It then lets FillRigaAvanzamentoOrdineProduzioneResult populate that
 * result. The fill reads the details from warehouse movements via QualitaDataLayer, applies the
 * inspection-level rules and then overlays quantities the user already edited. mEntityInstance is
 * the state these steps share, so it must exist before the fill runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class DettagliRigaGenerazioneRapportiCollaudoDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Result being built for the current CreateEDI call; CreateEDI assigns it and the fill
		/// step changes it in place instead of receiving it as an argument.
		/// </summary>
		protected DettagliRigaGenerazioneRapportiCollaudoResult mEntityInstance;

		protected override Type GetEDIType(string EDIName)
		{
			return typeof(DettagliRigaGenerazioneRapportiCollaudoResult);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase? CreateEDI(string entityName)
		{
			// EDIParam is expected to be a DettagliRigaGenerazioneRapportiCollaudoParamEntity; the
			// fill step reads the document and row ids, the quantities and the inspection-level
			// fields from it.
			DettagliRigaGenerazioneRapportiCollaudoParamEntity ? parametri = this.EDIParam as DettagliRigaGenerazioneRapportiCollaudoParamEntity;
			// Must run before the fill, which appends to mEntityInstance.DettagliMovimentazione.
			mEntityInstance = CreateEntityInstance();

			FillRigaAvanzamentoOrdineProduzioneResult(parametri);

			return mEntityInstance;
		}

		#region Resolve

		/// <summary>
		/// Overridable factory so a derived provider can return a subclass of the result; the base
		/// returns a new empty result.
		/// </summary>
		protected virtual DettagliRigaGenerazioneRapportiCollaudoResult CreateEntityInstance()
		{
			return new DettagliRigaGenerazioneRapportiCollaudoResult();
		}

		/// <summary>
		/// The steps run in a fixed order: load details, apply inspection rules, then overlay user
		/// edits. Because the overlay comes last, edited quantities overwrite those set by the
		/// rules.
		/// </summary>
		protected virtual void FillRigaAvanzamentoOrdineProduzioneResult(DettagliRigaGenerazioneRapportiCollaudoParamEntity parametri)
		{
			QualitaDataLayer dlQualita = CreateDataLayer<QualitaDataLayer>("QualitaDataLayer");

			// Details come from the warehouse movements of document IdDocumento, row IdRiga, and
			// are appended to the list already on the new result.
			mEntityInstance.DettagliMovimentazione.AddRange(dlQualita.DeterminaDettagliMovimentazioneFromMovimentiMagazzino(parametri.IdDocumento, parametri.IdRiga));

			// Nothing is assigned from this call: the details list is passed in with the row
			// quantity, its base quantity and the inspection level with its sampling type,
			// percentage and sample count.
			dlQualita.ApplicaRegoleLivelloIntervento(mEntityInstance.DettagliMovimentazione, parametri.Quantita, parametri.QuantitaBase,
				parametri.LivelloIspezione, parametri.LivelloIspezione_TipoCampionamento, parametri.LivelloIspezione_PercCampionamento, parametri.LivelloIspezione_NumeroCampioni);

			// Without edited details, the rule-based quantities are kept unchanged.
			if (parametri.DettagliModificati != null)
			{
				// Each loaded detail is looked up in the edited set by the key IdDocumento,
				// IdRiga, NrDettaglio and NrDettaglioMovimentazione.
				foreach (RigaDettaglioMovimentazioneBase rigaDettaglioOrdine in mEntityInstance.DettagliMovimentazione)
				{
					List<RigaDettaglioMovimentazioneBase> dettagliAggiornati = parametri.DettagliModificati.DettagliMovimentazione.Where(a =>
						a.IdDocumento == rigaDettaglioOrdine.IdDocumento
						&& a.IdRiga == rigaDettaglioOrdine.IdRiga
						&& a.NrDettaglio == rigaDettaglioOrdine.NrDettaglio
						&& a.NrDettaglioMovimentazione == rigaDettaglioOrdine.NrDettaglioMovimentazione).ToList();
					// A detail missing from the edited set is zeroed in both quantities. For
					// example, with three loaded details and edits for only two, the third ends
					// with QtaDettaglio 0 and QtaDettaglioBase 0.
					if (dettagliAggiornati.Count == 0)
					{
						rigaDettaglioOrdine.QtaDettaglio = 0;
						rigaDettaglioOrdine.QtaDettaglioBase = 0;
					}
					else
					{
						// If several edited entries share the key, only the first one is used.
						rigaDettaglioOrdine.QtaDettaglio = dettagliAggiornati[0].QtaDettaglio;
						rigaDettaglioOrdine.QtaDettaglioBase = dettagliAggiornati[0].QtaDettaglioBase;
					}
				}
			}
		}

		/// <summary>
		///Leggi i dettagli documento secondo quanto previsto a magazzino
		/// </summary>
		private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idDocumento, int idRiga)
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder query = new StringBuilder();
			DataParameters parameters = new DataParameters();

			query.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
			query.Append("QtaDettaglio = DM.QtaDettaglio, QtaDettaglioBase = DM.QtaDettaglioBase, ");
			query.Append("DM.FattoreConversione, ");
			query.Append("DM.IdMatricola, DM.IdLotto, ");
			query.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
			query.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
			query.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
			query.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
			query.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            query.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, C.FlagQtaDisponibile ");
			query.Append("FROM MAGMovDettaglioMovimentazione DM ");
			query.Append("INNER JOIN MAGMovDettaglioRighe DR ON DM.IdDoc = DR.IdMovMag AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
			query.Append("INNER JOIN MAGMovDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
			query.Append("INNER JOIN MAGMovRighe R ON DR.IdMovMag = R.IdMovMag AND DR.IdRiga = R.IdRiga ");
			query.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
			query.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
			query.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
			query.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
			query.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
			query.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
			query.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
			query.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
			query.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");
            query.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
			query.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
			query.Append("DM.IdMatricola, DM.IdLotto, ");
			query.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
			query.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
			query.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
			query.Append("R.CodArt, AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna,  ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), ");
			query.Append("CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, ");
			query.Append("V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, ");
            query.Append("C.FlagQtaDisponibile ");

            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            List<RigaDettaglioMovimentazioneBase> result = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(query.ToString(), parameters);
			result.Where(a => a.IsDettaglioFittizio == false).ToList().ForEach(a => a.Precompilato = true);

			return result;
		}
        #endregion
    }
}
