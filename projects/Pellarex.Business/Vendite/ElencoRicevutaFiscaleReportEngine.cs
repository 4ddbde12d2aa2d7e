using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Anagrafiche;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Class ElencoRicevutaFiscaleReportEngine.
	/// </summary>
	public class ElencoRicevutaFiscaleReportEngine : ElencoDocumentiEmessiReportEngine
	{
		#region COSTRUTTORI
		protected ElencoRicevutaFiscaleReportEngine(String itemName) : base(itemName)
		{
		}
		#endregion
	
		#region PROPRIETA
		protected ElencoRicevutaFiscaleReportEntity Entity
		{
			get { return mEntity as ElencoRicevutaFiscaleReportEntity; }
		}
		#endregion
		
		
		#region METODI : OVERRIDE
		
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			// Both states start at Tutti on every read, so no registration or warehouse filter
			// applies until the user picks one.
			Entity.StatoMagazzino = e_DocStatoMagazzino.Tutti;
			Entity.StatoRegistrazione = e_DocStatoRegistrazione.Tutti;
			return Entity;
		}
		
		/// <summary>
		/// Tutti adds no parameter. Only Registrato or NonRegistrato narrow the query on the
		/// Registrato and Magazzino columns. A blank Numerazione adds no VAT section filter.
		/// </summary>
		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParameters = base.GetRecordSelections();
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.NonRegistrato)
			{
				dataParameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.Registrato)
			{
				dataParameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.NonRegistrato)
			{
				dataParameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.Registrato)
			{
				dataParameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				dataParameters.Add(new DataParameter("SezionaleIva", "SezionaleIva", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
			}
			return dataParameters;
		}

		/// <summary>
		/// aggiunge le righe di testata al report
		/// </summary>
		/// <returns></returns>
		protected override List<TextItem> GetHeaderSelection()
		{
			// Every header line matches a condition added in GetRecordSelections. Change both
			// together so the printed header describes the rows actually shown.
			List<TextItem> selections = base.GetHeaderSelection();
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.NonRegistrato)
			{
				selections.Add(new TextItem("Non Registrati", -1));
			}
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.Registrato)
			{
				selections.Add(new TextItem("Registrati", -1));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.NonRegistrato)
			{
				selections.Add(new TextItem("Magazzino non Registrato", -1));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.Registrato)
			{
				selections.Add(new TextItem("Magazzino Registrato", -1));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				selections.Add(new TextItem("Sezionale: {0}", -1, new string[] { Entity.Numerazione }));
			}
			return selections;
		}
		#endregion
	}
}
