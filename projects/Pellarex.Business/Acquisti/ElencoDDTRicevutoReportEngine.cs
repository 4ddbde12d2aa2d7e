/*
 * Report read for received DDTs. It extends the received-document selections with
 * warehouse-status, open-only and numbering filters, adds a formula for the detailed print only,
 * and repeats the filters as header lines.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Class di lettura Report
	/// </summary>
	public class ElencoDDTRicevutoReportEngine:ElencoDocumentiRicevutiReportEngine
	{

		protected ElencoDDTRicevutoReportEngine(string itemName):base(itemName)
		        {
		        }
		protected new ElencoDDTRicevutoReportEntity Entity
		{
			get
			{
				return this.mEntity as ElencoDDTRicevutoReportEntity;
			}
		}

		/// <summary>
		/// Lettura
		/// </summary>
		/// <param name="param">istanza.</param>
		/// <returns>dati di entity.</returns>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			// Reset after base.Read, so by default no Magazzino condition is added below.
			Entity.StatoMagazzino = MagazzinoDDT.Entrambi;
			return Entity;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters _result = base.GetRecordSelections();

			if (Entity.StatoMagazzino == MagazzinoDDT.NonRegistrato)
			{
				_result.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if (Entity.StatoMagazzino == MagazzinoDDT.Registrato)
			{
				_result.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			// Open-only adds two conditions together: StatoChiusura different from Chiuso and
			// SegueFattura true. An open DDT with SegueFattura false is therefore excluded.
			if (Entity.SoloDocumentiAperti)
			{
				_result.Add(new DataParameter("StatoChiusura", "StatoChiusura", Entity.TableName, DataType.Int, Operator.NotEqual, StatoChiusuraDocumento.Chiuso));
				_result.Add(new DataParameter("SegueFattura", "SegueFattura", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				_result.Add(new DataParameter("CodBollettario", "CodBollettario", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
			}
			return _result;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters result = base.GetFormulas();

			// SoloRigheAperte is passed only for the detailed print; for any other print type the
			// formula is not added at all.
			if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
			{
				result.Add(new DataParameter("SoloRigheAperte", DataType.Boolean, Entity.SoloRigheAperte));
			}

			return result;
		}

		/// <summary>
		/// Header lines follow the record selections, but SoloRigheAperte gets no header line.
		/// </summary>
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
				_result.Add(new TextItem("Bollettario: {0}", -1, new[] { Entity.Numerazione }));
			}
			if (Entity.SoloDocumentiAperti)
			{
				_result.Add(new TextItem("Solo Doc. Aperti", -1));
			}
			return _result;
		}
	}
}
