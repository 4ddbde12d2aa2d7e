/*
 * Prints operative documents, either one document directly or a range of numbers. GetLocations
 * registers a temporary report table whose fill callback, CreaTemporaneo, runs a stored procedure
 * chosen by document family and type. GetRecordSelections narrows a direct print to one IdDoc.
 * EndPrintAction then marks the printed headers as Stampato by joining to rows in that temporary
 * table tagged with the current user and item name. The header table choice is repeated in
 * selections, temporary fill and update and must stay aligned: PASDocTeste for DocPS,
 * ATTPackingTeste for packing lists, ATTDocTeste otherwise. Mail sending builds a
 * PelderoMailProvider filled with document data and placeholders.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Operativi
{
	public abstract class FincatoDocumentoOperativoEngine : InvioMailBaseReportEngine
	{
		#region Constructor
		protected FincatoDocumentoOperativoEngine(string itemName)
			: base(itemName)
		{
		}
		#endregion

		#region Fields
		private DocumentoGenerico mInfoDocumento;
		#endregion

		#region Properties

		/// <summary>
		/// `as` cast: null if the base entity is not a FincatoDocumentoOperativoEntity.
		/// </summary>
		protected FincatoDocumentoOperativoEntity Entity
		{
			get { return mEntity as FincatoDocumentoOperativoEntity; }
		}

		#endregion

		#region Methods

		#region Formule, Selezioni, Locations
		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();

			ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			// Adds the company's general conditions text and the current user's discount precision
			// as report formulas.
			parameters.Add(new DataParameter("CondizioniGenerali", DataType.String, parametri.CondizioniGenerali));
			parameters.Add(new DataParameter("PercScontoDecimali", DataType.Int, CurrentUserContext.PercentualeSconto(UserContext.Current).DecimalNumber));

			return parameters;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters sp = base.GetRecordSelections();

			// Only StampaDiretta adds an IdDoc condition, and other origins keep just the base
			// selections. DocPS is tested before PackingList, so any DocPS document, whatever its
			// type, is matched on PASDocTeste.
			if (Entity.OrigineDocumenti == TipoOrigineStampaDocumenti.StampaDiretta)
			{
				if (Entity.TipoFamiglia == TipoFamigliaDocumento.DocPS)
				{
					sp.Add(new DataParameter("IdDoc", "IdDoc", "PASDocTeste", DataType.Int, Operator.Equal, Entity.IdDocumento));
				}
				else if(Entity.TipoDocumento == TipologiaDocumento.PackingList)
				{
					sp.Add(new DataParameter("IdDoc", "IdDoc", "ATTPackingTeste", DataType.Int, Operator.Equal, Entity.IdDocumento));
				}
				else
				{
					sp.Add(new DataParameter("IdDoc", "IdDoc", "ATTDocTeste", DataType.Int, Operator.Equal, Entity.IdDocumento));
				}
			}

			return sp;
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> locations = base.GetLocations(parameters);

			// Both lambdas capture the same parameters collection, so the entries CreaTemporaneo
			// adds change that collection when the base engine invokes FillReportTable.
			if (Entity.TipoDocumento != TipologiaDocumento.PackingList)
			{
				locations.Add(new Location() { ReportTable = "_RPTTMPIdDocFatture", FillReportTable = () => { CreaTemporaneo(parameters); } });
			}
			else
			{
				locations.Add(new Location() { ReportTable = "_RPTTMPPackingList", FillReportTable = () => { CreaTemporaneo(parameters); } });
			}

			return locations;
		}
		#endregion

		#region End Print Action

		/// <summary>
		/// Packing lists are never marked as printed. For other types the UPDATE sets Stampato,
		/// UltimaModifica and Utente on headers joined to the current user's and item's temporary
		/// rows. It touches only rows with Stampato = 0, so documents printed earlier keep their
		/// first timestamp and user. For example, DocPS produces UPDATE D ... FROM
		/// _RPTTMPIdDocFatture T INNER JOIN PASDocTeste D. base.EndPrintAction runs last in every
		/// case.
		/// </summary>
		protected override void EndPrintAction()
		{
			DataDB db = DataDBFactory.DBCreate();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@UserName", DataType.String, Pellarex.EstroAF.UserContext.Current.User));
			parameters.Add(new DataParameter("@ItemName", DataType.String, mItemName));

			if (Entity.TipoDocumento != TipologiaDocumento.PackingList)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("UPDATE D ");
				sb.Append("SET D.Stampato = 1, ");
				sb.Append("D.UltimaModifica = GETDATE(), ");
				sb.Append("D.Utente = @UserName ");
				if (Entity.TipoDocumento != TipologiaDocumento.PackingList)
				{
					sb.Append("FROM _RPTTMPIdDocFatture T ");
				}
				else
				{
					sb.Append("FROM _RPTTMPPackingList T ");
				}
				if (Entity.TipoFamiglia == TipoFamigliaDocumento.DocPS)
				{
					sb.AppendFormat("INNER JOIN {0} D ", "PASDocTeste");
				}
				else if (Entity.TipoDocumento == TipologiaDocumento.PackingList)
				{
					sb.AppendFormat("INNER JOIN {0} D ", "ATTPackingTeste");
				}
				else
				{
					sb.AppendFormat("INNER JOIN {0} D ", "ATTDocTeste");
				}

				if (Entity.TipoFamiglia == TipoFamigliaDocumento.GestioneLibera)
				{
					sb.Append("ON T.IDDoc = D.IdDoc AND T.UserName = @UserName AND T.ItemName = @ItemName ");
				}
				else
				{
					sb.Append("ON T.IDDoc = D.IdDoc AND T.UserName = @UserName AND T.ItemName = @ItemName ");
				}

				sb.Append("WHERE D.Stampato = 0 ");

				db.ExecuteCommand(sb.ToString(), parameters);
			}

			base.EndPrintAction();
		}
		#endregion

		#region Invio Mail

		/// <summary>
		/// Consente al report di creare il fill mail provider
		/// </summary>
		protected override IFillMailProvider GetFillMailProvider()
		{
			// Creation stays here, while filling is delegated to the virtual
			// FillInternalMailProvider, so derived engines can change the contents without
			// replacing the provider type.
			PelderoMailProvider mailProvider = new PelderoMailProvider();
			FillInternalMailProvider(mailProvider);

			return mailProvider;
		}

		/// <summary>
		/// Consente di riempire il mail provider per i doc. Attivi e ProntoSpesa
		/// </summary>
		protected virtual void FillInternalMailProvider(PelderoMailProvider mailProvider)
		{
			// Runs the base mail initialisation first, then sets AlbeTor before the document
			// lookups that use it.
			InitInvioMailProvider(mailProvider);
			mailProvider.AlbeTor = AlbeTor;

			//  Viene passato l'IdDocumento se la numerazione è uguale tra i parametri di stampa inseriti
			if (Entity.IdDocumento == 0 && Entity.DaNumeroDocumento == Entity.ANumeroDocumento && Entity.IdAnagrafica != 0)
			{
				int id;
				PopolaEntità(Entity.TipoDocumento, out id);
				mailProvider.InfoDocumento = AlbeTorCommon.GetDocumentoGenerico(AlbeTor, Entity.TipoDocumento, id);
			}
			else
			{
				mailProvider.InfoDocumento = AlbeTorCommon.GetDocumentoGenerico(AlbeTor, Entity.TipoDocumento, Entity.IdDocumento);
			}

			// A null InfoDocumento makes both placeholders empty strings. Otherwise the date is
			// always formatted as dd/MM/yyyy, whatever the user's culture.
			mailProvider.SubstituteList.Add("{NumeroDocumento}", mailProvider.InfoDocumento == null ? string.Empty : mailProvider.InfoDocumento.NumeroDocumento);
			mailProvider.SubstituteList.Add("{DataDocumento}", mailProvider.InfoDocumento == null ? string.Empty : mailProvider.InfoDocumento.DataDocumento.ToString("dd/MM/yyyy"));
		}
		#endregion

		/// <summary>
		/// Always queries attdocteste, whatever the family, matching number, subject and type. The
		/// ID is set only when exactly one row comes back, so zero or several matches leave it at
		/// 0.
		/// </summary>
		private void PopolaEntità(TipologiaDocumento tipoDocumento, out int idDocumento)
		{
			idDocumento = 0;

			DataDB db = DataDBFactory.DBCreate();
			DataTable dt = new DataTable();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
			parameters.Add(new DataParameter("@NroDocumento", DataType.String, Entity.DaNumeroDocumento));
			parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));

			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT IdDoc FROM attdocteste");
			sb.Append(" WHERE NumeroDocumento = @NroDocumento AND IdAnagrafica = @IdAnagrafica AND TipoDocumento = @TipoDocumento");

			db.ExecuteRead(dt, sb.ToString(), parameters);
			if (dt.Rows.Count == 1)
				idDocumento = dt.Rows[0].GetField<int>("IdDoc");
		}

		#region Private Methods

		private void CreaTemporaneo(DataParameters parameters)
		{
			// Picks the same header table as GetRecordSelections and EndPrintAction, then passes
			// it to CodBetween to build the number range.
			string tableName = string.Empty;

			if (Entity.TipoFamiglia == TipoFamigliaDocumento.DocPS)
			{
				tableName = "PASDocTeste";
			}
			else if (Entity.TipoDocumento == TipologiaDocumento.PackingList)
			{
				tableName = "ATTPackingTeste";
			}
			else
			{
				tableName = "ATTDocTeste";
			}
			UtilityGestionaleDataLayer dl = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
			List<string> numerazioni = dl.CodBetween(Entity.DaNumeroDocumento, Entity.ANumeroDocumento, Entity.GetStringLenFromAttribute("DaNumeroDocumento"), true, tableName, "CodProprieta");

			string tabellaStampe = string.Empty;

			// When the range list is non-empty, its first two entries become the from and to
			// bounds of the stored procedure. Otherwise neither bound parameter is added.
			if (numerazioni.Count > 0)
			{
				parameters.Add(new DataParameter("@DaNumeroDocumento", DataType.String, numerazioni[0]));
				parameters.Add(new DataParameter("@ANumeroDocumento", DataType.String, numerazioni[1]));
			}

			// DocPS filters: StatoEmissione FatturaNonEmessa for every type except the four
			// listed, StatoRegistrazione NonRegistrato for four types, and StatoMagazzino
			// DaNonScaricare for two. For example, MovimentoContoMetallo gets no StatoEmissione
			// but gets both StatoRegistrazione and StatoMagazzino.
			if (Entity.TipoFamiglia == TipoFamigliaDocumento.DocPS)
			{
				if (Entity.TipoDocumento != TipologiaDocumento.AccontoFornitore && Entity.TipoDocumento != TipologiaDocumento.MovimentoContoMetallo && 
					Entity.TipoDocumento != TipologiaDocumento.NotaDiAccreditoAnticipoFornitore && Entity.TipoDocumento != TipologiaDocumento.NotaDiAccreditoMetallo)
				{
					parameters.Add(new DataParameter("StatoEmissione", DataType.Int, (int)Enum.StatoEmissioneDocumento.FatturaNonEmessa));
				}
				if (Entity.TipoDocumento == TipologiaDocumento.AccontoSaldoContabilizzato || Entity.TipoDocumento == TipologiaDocumento.SaldoOrdineContabilizzato ||
					Entity.TipoDocumento == TipologiaDocumento.MovimentoContoMetallo || Entity.TipoDocumento == TipologiaDocumento.NotaDiAccreditoAnticipoFornitore)
				{
					parameters.Add(new DataParameter("StatoRegistrazione", DataType.Int, (int)StatoRegistrazioneDocumento.NonRegistrato));
				}
				if (Entity.TipoDocumento == TipologiaDocumento.MovimentoContoMetallo || Entity.TipoDocumento == TipologiaDocumento.NotaDiAccreditoAnticipoFornitore)
				{
					parameters.Add(new DataParameter("StatoMagazzino", DataType.Int, (int)StatoMagazzinoDocumento.DaNonScaricare));
				}

				tabellaStampe = "PASStampaDocumenti";
			}
			else
			{
				if (Entity.TipoDocumento == TipologiaDocumento.Vendita)
				{
					parameters.Add(new DataParameter("StatoMagazzino", DataType.Int, (int)StatoMagazzinoDocumento.DaNonScaricare));
				}
				if (Entity.TipoDocumento == TipologiaDocumento.DDT)
				{

					// Any StatoRegistrazione already in the shared collection is removed first, so
					// at most one remains. NonFatturato maps to NonRegistrato and
					// FatturazioneIncompleta to Manuale, and any other StatoDocumento leaves no
					// StatoRegistrazione filter.
					if (parameters.FindByName("StatoRegistrazione") != null)
					{
						parameters.Remove("StatoRegistrazione");
					}

					switch (Entity.StatoDocumento)
					{
						case StatoDocumentoDDT.NonFatturato:
							parameters.Add(new DataParameter("StatoRegistrazione", DataType.Int, (int)StatoRegistrazioneDocumento.NonRegistrato));
							break;
						case StatoDocumentoDDT.FatturazioneIncompleta:
							parameters.Add(new DataParameter("StatoRegistrazione", DataType.Int, (int)StatoRegistrazioneDocumento.Manuale));
							break;
					}
				}

				// Packing lists use their own procedure and also pass the TipologiaAnagrafica
				// value as TipoAnagrafica.
				if (Entity.TipoDocumento == TipologiaDocumento.PackingList)
				{
					tabellaStampe = "ATTStampaPackingList";
					parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, (int)Entity.TipologiaAnagrafica));
				}
				else
				{
					tabellaStampe = "ATTStampaDocumenti";
				}
			}

			// Runs on a DataDB instance created here, separate from the one EndPrintAction
			// creates.
			DataDBFactory.DBCreate().ExecuteStoredProc(tabellaStampe, parameters);
		}

		#endregion
		#endregion
	}
}
