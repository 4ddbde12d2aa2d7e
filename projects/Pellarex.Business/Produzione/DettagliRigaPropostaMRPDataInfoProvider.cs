/*
 * Builds one MRP proposal-row result whose only filled content is the list of movement details
 * belonging to a given proposal id. CreateEDI stores a new result in mEntityInstance, then
 * FillDettagliRigaPropostaMRPResult reads the parameter entity and assigns the list produced by
 * LeggiDettagliDocumento, which runs a single SQL query. The details table name comes from the
 * parameters, so the query text is assembled at run time once that name has passed a pattern
 * check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Produzione
{
	public class DettagliRigaPropostaMRPDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Variabili di classe

		/// <summary>
		/// Result under construction; CreateEDI sets it before the fill step runs, so overriding
		/// fill methods can write into it.
		/// </summary>
		protected RigaDocumentoAnalisiFabbisogniResult mEntityInstance;
		
		#endregion
		
		#region Metodi ereditati
		
		/// <summary>
		/// The same result type is returned whatever EDIName is passed.
		/// </summary>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RigaDocumentoAnalisiFabbisogniResult);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// EDIParam is read with an as-cast, so a parameter object of another type arrives here
			// as null, and the fill step then throws when it reads IdProposta.
			DettagliRigaPropostaMRPParamEntity parametri = EDIParam as DettagliRigaPropostaMRPParamEntity;
			mEntityInstance = new RigaDocumentoAnalisiFabbisogniResult();
			FillDettagliRigaPropostaMRPResult(parametri);

			return mEntityInstance;
		}

		#endregion

		#region Metodi virtuali
		
		/// <summary>
		/// Virtual so derived providers can fill more of the result; this version only sets
		/// DettagliMovimentazione through the RigaDocumentoMorphingResult view of the instance.
		/// </summary>
		protected virtual void FillDettagliRigaPropostaMRPResult(DettagliRigaPropostaMRPParamEntity parametri)
		{
			((RigaDocumentoMorphingResult)mEntityInstance).DettagliMovimentazione = LeggiDettagliDocumento(parametri.IdProposta, parametri.TabellaProposteDettagli);
		}

		#endregion

		#region Metodi privati

		private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idProposta, string tabellaProposteDettagli)
		{
			// The table name is spliced into the FROM clause rather than bound as a parameter, so
			// only names made of word characters, '#', '.', '[' and ']' are accepted, for example
			// "#Dettagli" or "dbo.[Tab]"; a null or empty name, or one with spaces or quotes,
			// raises ArgumentException.
			if (string.IsNullOrEmpty(tabellaProposteDettagli) || !Regex.IsMatch(tabellaProposteDettagli, @"^[\w#\.\[\]]+$"))
				throw new ArgumentException("Nome tabella non valido.", "tabellaProposteDettagli");

			List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione;
			var db = DataDBFactory.DBCreate();
			var sqlCommand = new StringBuilder();
			var parametri = new DataParameters();
			sqlCommand.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
			sqlCommand.Append("QtaDettaglio = DM.QtaDettaglio, QtaDettaglioBase = DM.QtaDettaglioBase, ");
			sqlCommand.Append("DM.FattoreConversione, ");
			sqlCommand.Append("DM.IdMatricola, DM.IdLotto, ");
			sqlCommand.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
			sqlCommand.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
			sqlCommand.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
			// The year comes from the lot, else from the serial number, else 0, so rows with
			// neither still get a numeric Anno.
			sqlCommand.Append("AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
			sqlCommand.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
			sqlCommand.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
			// FlagQtaDisponibile is the constant 1 on every returned row.
			sqlCommand.Append("FlagQtaDisponibile = 1, DM.IdFabbisognoProposta ");
			sqlCommand.AppendFormat("FROM {0} DM ", tabellaProposteDettagli);
			// Every lookup is a left outer join, so a detail with no lot, serial, coordinate or
			// variant is still returned, with null descriptions.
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
			sqlCommand.Append("WHERE DM.IdFabbisognoProposta = @IdProposta ");
			parametri.Add(new DataParameter("@IdProposta", DataType.Int, idProposta));

			// ExecuteRead maps the rows into the detail list, which is returned unchanged.
			dettagliMovimentazione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sqlCommand.ToString(), parametri);

			return dettagliMovimentazione;
		}

		#endregion
	}
}
