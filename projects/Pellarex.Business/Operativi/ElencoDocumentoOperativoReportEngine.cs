/*
 * Builds the filter header and the record selection for a list report of operative documents, both
 * driven by the criteria stored on the report entity. Read loads the entity through the base
 * engine and then sets its defaults. GetHeaderSelection turns each filled criterion into a
 * readable header line. GetRecordSelections turns largely the same criteria into DataParameter
 * conditions, so a criterion handled in only one of them makes the printed header disagree with
 * the rows. GetFormulas passes the user's discount precision to the report.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Operativi
{
	public abstract class ElencoDocumentoOperativoReportEngine : InvioMailBaseReportEngine
	{
		#region Constructors
		protected ElencoDocumentoOperativoReportEngine(string itemName)
			: base(itemName)
		{
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Uses an `as` cast, so a base entity of another type yields null and every member below
		/// that dereferences Entity would throw a NullReferenceException.
		/// </summary>
		protected ElencoDocumentoOperativoReportEntity Entity
		{
			get { return mEntity as ElencoDocumentoOperativoReportEntity; }
		}

		#endregion Properties

		#region Methods

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// Runs the base read first so the entity exists, then overwrites its fields.
			// StatoStampa 2 matches neither the 1 nor the 0 branch below, so by default no printed
			// or not-printed filter is applied.
			base.Read(param);
			Entity.StatoStampa = 2;
			Entity.TipoStampa = Enum.TipoStampaSinteticaDettagliata.Sintetica;
			Entity.UtenteNoAgente = UtenteNoAgente();

			return this.Entity;
		}

		#region Stampa

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> filters = base.GetHeaderSelection();

			// Formatting data of the current user, used so header dates appear in that user's
			// format.
			FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

			// Each date bound is checked on its own, so a header can show only a start date, only
			// an end date, both or neither.
			if (! DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
			{
				filters.Add(new TextItem("Dalla Data Reg: {0}", -1, Entity.DataRegistrazioneDa.ToString(formatInfo)));
			}

			if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
			{
				filters.Add(new TextItem("Alla Data Reg: {0}", -1, Entity.DataRegistrazioneA.ToString(formatInfo)));
			}

			if (! string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa))
			{
				filters.Add(new TextItem("Dal Num. Doc,: {0}", -1, Entity.NumeroDocumentoDa));
			}

			if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
			{
				filters.Add(new TextItem("Al Num. Doc,: {0}", -1, Entity.NumeroDocumentoA));
			}

			// An IdAnagrafica of 0 means no subject was chosen. The label depends on the family: a
			// CicloAttivo document that is not a NotaDiCredito shows Cliente, and DocPS shows
			// Fornitore. Other families, credit notes or an invalid record add no line, even
			// though GetRecordSelections still filters by IdAnagrafica.
			if (Entity.IdAnagrafica != 0)
			{
				Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);

				if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloAttivo && 
                    Entity.TipoDocumento != Enum.TipologiaDocumento.NotaDiCredito &&
                    anagrafica.IsValid)
				{
					filters.Add(new TextItem("Cliente: {0}", -1, anagrafica.RagioneSociale));
				}
                if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.DocPS && anagrafica.IsValid)
				{
					filters.Add(new TextItem("Fornitore: {0}", -1, anagrafica.RagioneSociale));
				}
			}

            if (!string.IsNullOrWhiteSpace(Entity.Proprieta))
			{
				filters.Add(new TextItem("Proprietà Doc: {0}", -1, Entity.Proprieta));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				filters.Add(new TextItem("Bollettario: {0}", -1, Entity.Numerazione));
			}

			// 1 and 0 add a line and any other value, such as the default 2 from Read, adds none.
			// GetRecordSelections applies the same mapping.
			if (Entity.StatoStampa == 1)
			{
				filters.Add(new TextItem("Solo Stampati.", -1));
			}

			if (Entity.StatoStampa == 0)
			{
				filters.Add(new TextItem("Solo Non Stampati", -1));
			}

			return filters;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters sp = base.GetRecordSelections();

			// Date bounds are inclusive (GreatEqual and LessEqual). IdAnagrafica is matched on
			// AnagraficaTableName, while the other conditions use TableName.
			if (Entity.TipoDocumento != Enum.TipologiaDocumento.Nessuno)
			{
				sp.Add(new DataParameter("TipoDocumento", "TipoDocumento", Entity.TableName, DataType.Int,
												 Operator.Equal, Entity.TipoDocumento));
			}

			if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
			{
				sp.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TableName, DataType.Date,
												 Operator.GreatEqual, Entity.DataRegistrazioneDa));
			}

			if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
			{
				sp.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TableName, DataType.Date,
												 Operator.LessEqual, Entity.DataRegistrazioneA));
			}

			if (Entity.IdAnagrafica != 0)
			{
				sp.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", Entity.AnagraficaTableName, DataType.Int,
												 Operator.Equal, Entity.IdAnagrafica));
			}

            if (!string.IsNullOrWhiteSpace(Entity.Proprieta))
			{
				sp.Add(new DataParameter("CodProprieta", "CodProprieta", Entity.TableName, DataType.String,
												 Operator.Equal, Entity.Proprieta));
			}

			if (Entity.StatoStampa == 1) // True
			{
				sp.Add(new DataParameter("Stampato", "Stampato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}

			if (Entity.StatoStampa == 0) // False
			{
				sp.Add(new DataParameter("Stampato", "Stampato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}

			// CodBetween gets both range ends, the string length declared for NumeroDocumentoDa
			// and the column name. Its list becomes a Between operand only when it is non-empty,
			// so an empty result adds no document-number condition.
			List<string> numDocCond = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, Entity.GetStringLenFromAttribute("NumeroDocumentoDa"), false, Entity.TableName, "NumeroDocumento");

			if (numDocCond.Count > 0)
			{
				sp.Add(new DataParameter("NumeroDocumento", "NumeroDocumento", Entity.TableName, DataType.String, Operator.Between, numDocCond));
			}

			return sp;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();

			// Sends the number of decimals of the current user's discount percentage, so the
			// report can format discounts with it.
			parameters.Add(new DataParameter("PercScontoDecimali", DataType.Int, CurrentUserContext.PercentualeSconto(UserContext.Current).DecimalNumber));

			return parameters;
		}

		/// <summary>
		/// Counts the rows for the current login in ATTUtentiAgentiTesta through a parameterized
		/// query. It returns true only when the count is zero, meaning the user is not listed
		/// there.
		/// </summary>
		private bool UtenteNoAgente()
		{
			DataDB db = DataDBFactory.DBCreate();
			string cmdText = "SELECT COUNT(*) FROM ATTUtentiAgentiTesta WHERE UtenteLogin = @Utente";
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("Utente", DataType.String, Pellarex.EstroAF.UserContext.Current.User));

			return db.ExecuteScalar<int>(cmdText, parameters) == 0;
		}

		#endregion Stampa

		#endregion Methods
	}
}
