/*
 * Base report read for received documents. It extends the operational-document selections with
 * category, analytic-reason, commessa and sottocommessa filters. Only the category is echoed in
 * the report header. Read just returns the typed entity after base.Read.
 */
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
	/// <summary>
	///  Classe di lettura per Report.
	/// </summary>
	public class ElencoDocumentiRicevutiReportEngine:ElencoDocumentoOperativoReportEngine
	{

		/// <summary>
		/// Costruttore
		/// </summary>
		protected ElencoDocumentiRicevutiReportEngine(string itemName):base(itemName)
		{
		}

		protected new ElencoDocumentiRicevutiReportEntity Entity
		{
			get
			{
				return this.mEntity as ElencoDocumentiRicevutiReportEntity;
			}
		}

		/// <summary>
		/// Lettura
		/// </summary> 
		/// <param name="param"></param> 
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			return Entity;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters _result = base.GetRecordSelections();

			// The category is matched against the client category for DDTs received from a client
			// and against the supplier category for any other type, both on the registry table.
			if (!string.IsNullOrWhiteSpace(Entity.Categoria))
			{
				if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
				{
					_result.Add(new DataParameter("CodCatCliente", "CodCatCliente", Entity.AnagraficaTableName, DataType.String, Operator.Equal, Entity.Categoria));
				}
				else
				{
					_result.Add(new DataParameter("CodCatFornitore", "CodCatFornitore", Entity.AnagraficaTableName, DataType.String, Operator.Equal, Entity.Categoria));
				}
			}

			// The Sintetica print filters on the header table, and any other print type filters on
			// the rows table. For the analytic reason the column also changes: CodCausaleAnaCom on
			// the header, CodCausaleAnalitica on the rows.
			if (!string.IsNullOrWhiteSpace(Entity.CausaleAnalitica))
			{
				if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
				{
					_result.Add(new DataParameter("CausaleAnalitica", "CodCausaleAnaCom", Entity.TableName, DataType.String, Operator.Equal, Entity.CausaleAnalitica));
				}
				else
				{
					_result.Add(new DataParameter("CausaleAnalitica", "CodCausaleAnalitica", Entity.TableNameRighe, DataType.String, Operator.Equal, Entity.CausaleAnalitica));
				}
			}

			// Same header-versus-rows choice as above; commessa and sottocommessa use CodCommessa
			// and CodSottoCommessa on either table.
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
				{
					_result.Add(new DataParameter("Commessa", "CodCommessa", Entity.TableName, DataType.String, Operator.Equal, Entity.Commessa));
				}
				else
				{
					_result.Add(new DataParameter("Commessa", "CodCommessa", Entity.TableNameRighe, DataType.String, Operator.Equal, Entity.Commessa));
				}
			}

			if (!string.IsNullOrWhiteSpace(Entity.Sottocommessa))
			{
				if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
				{
					_result.Add(new DataParameter("SottoCommessa", "CodSottoCommessa", Entity.TableName, DataType.String, Operator.Equal, Entity.Sottocommessa));
				}
				else
				{
					_result.Add(new DataParameter("SottoCommessa", "CodSottoCommessa", Entity.TableNameRighe, DataType.String, Operator.Equal, Entity.Sottocommessa));
				}
			}
			return _result;
		}

		protected override System.Collections.Generic.List<TextItem> GetHeaderSelection()
		{
			List<TextItem> _result = base.GetHeaderSelection();

			// Only the category adds a header line; the analytic-reason, commessa and
			// sottocommessa filters add none here.
			if (!string.IsNullOrWhiteSpace(Entity.Categoria))
			{
				if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
				{
					_result.Add(new TextItem("Categoria Cliente: ", -1, new[] { Entity.Categoria }));
				}
				else
				{
					_result.Add(new TextItem("Categoria Fornitore: ", -1, new[] { Entity.Categoria }));
				}
			}

			return _result;
		}

	}
}
