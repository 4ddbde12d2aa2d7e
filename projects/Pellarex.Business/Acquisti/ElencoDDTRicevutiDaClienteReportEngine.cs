/*
 * Report read for DDTs received from a client. It adds warehouse-status and numbering filters to
 * the inherited record selections and repeats them as text lines in the report header.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
	/// <summary>
	///  Classe di lettura per Report.
	/// </summary>
	public class ElencoDDTRicevutiDaClienteReportEngine:ElencoDocumentiRicevutiReportEngine
	{

		protected ElencoDDTRicevutiDaClienteReportEngine(string itemName):base(itemName)
		        {
		        }
		protected new ElencoDDTRicevutiDaClienteReportEntity Entity
		{
			get
			{
				return this.mEntity as ElencoDDTRicevutiDaClienteReportEntity;
			}
		}

		/// <summary>
		/// Lettura
		/// </summary> 
		/// <param name="param"></param> 
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			// Set after base.Read, so each read starts with Entrambi, which adds no Magazzino
			// condition in the two methods below.
			Entity.StatoMagazzino = MagazzinoDDT.Entrambi;

			return Entity;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters _result = base.GetRecordSelections();

			// NonRegistrato filters on Magazzino false and Registrato on Magazzino true; Entrambi
			// matches neither branch and leaves Magazzino unfiltered.
			if (Entity.StatoMagazzino == MagazzinoDDT.NonRegistrato)
			{
				_result.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if (Entity.StatoMagazzino == MagazzinoDDT.Registrato)
			{
				_result.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			// An empty or whitespace-only Numerazione adds no CodBollettario filter.
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				_result.Add(new DataParameter("CodBollettario", "CodBollettario", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
			}
			return _result;
		}

		protected override System.Collections.Generic.List<TextItem> GetHeaderSelection()
		{
			System.Collections.Generic.List<TextItem> _result = base.GetHeaderSelection();

			if (Entity.StatoMagazzino == MagazzinoDDT.NonRegistrato)
			{
				_result.Add(new TextItem("Magazzino non Registrato", -1));
			}
			if (Entity.StatoMagazzino == MagazzinoDDT.Registrato)
			{
				_result.Add(new TextItem("Magazzino Registrato", -1));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				// The numbering value fills the {0} placeholder of the label.
				_result.Add(new TextItem("Bollettario: {0}", -1, new[] { Entity.Numerazione }));
			}

			return _result;
		}
	}
}
