/*
 * Prints a reclassified balance sheet identified by IdBilancio in one of several print types. The
 * balance definition is loaded into the entity on demand: when the header is built, when a
 * template is read, or during record selection. Its description becomes the only header line. For
 * the three balance print types the report filters on the balance id and sets Sopprimi. For the
 * chart-of-accounts and report types it instead fills a temporary report table with the chart of
 * accounts, minus accounts linked to the balance either by full code or by a code prefix, and may
 * filter that table by account type.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	public class RiclassificazioneBilancioReportEngine : InvioMailBaseReportEngine
	{    
		protected RiclassificazioneBilancioReportEngine(string itemName) : base(itemName)
		{
		}

		protected RiclassificazioneBilancioReportEntity Entity
		{
			get
			{
				return this.mEntity as RiclassificazioneBilancioReportEntity;
			}
		}
		
		protected override List<TextItem> GetHeaderSelection()
		{			
			// The base header lines are not used; the header holds only the balance description.
			List<TextItem> textItems = new List<TextItem>();
			// Read does not load the balance, so whichever method needs it first loads it from
			// IdBilancio.
			if (Entity.RiclassificazioneBilancioEDI == null)
			{
				Entity.SetBilancio(AlbeTorCommon.GetRiclassificazioneBilancio(AlbeTor, Entity.IdBilancio));
			}
			textItems.Add(new TextItem("{0}", -1, Entity.RiclassificazioneBilancioEDI.Descrizione));
			return textItems;
		}		

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);
			// New parameter forms default to the official balance print.
			Entity.TipoStampa = TipoStampaBilancio.BilancioOfficial;
			return Entity;
		}
      
		protected override AbstractReportEntity ReadFromTemplate(string templateName)
		{
			mEntity = base.ReadFromTemplate(templateName);
			// A template supplies its own IdBilancio, so the balance is reloaded to match it.
			Entity.SetBilancio(AlbeTorCommon.GetRiclassificazioneBilancio(AlbeTor, Entity.IdBilancio));
			return mEntity;
		}
		
		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();
			// PianoConti and Report print types add no Sopprimi formula.
			switch (Entity.TipoStampa)
			{				
				case TipoStampaBilancio.BilancioOfficial:
					parameters.Add(new DataParameter("Sopprimi", DataType.Boolean, true));
					break;
				case TipoStampaBilancio.BilancioConto:
				case TipoStampaBilancio.BilancioPC:					
					parameters.Add(new DataParameter("Sopprimi", DataType.Boolean, false));
					break;
			}
			return parameters;
		}
		
		protected override DataParameters GetRecordSelections()
		{
			DataParameters parameters = base.GetRecordSelections();
			switch (Entity.TipoStampa)
			{
				case TipoStampaBilancio.BilancioOfficial:
				case TipoStampaBilancio.BilancioConto:
				case TipoStampaBilancio.BilancioPC:
					parameters.Add(new DataParameter("IdBilancio", "IdBilancio", "COGBilanciTeste", DataType.Int, Operator.Equal, Entity.IdBilancio));
					break;
				case TipoStampaBilancio.PianoConti:
				case TipoStampaBilancio.Report:
					if (Entity.RiclassificazioneBilancioEDI == null)
					{
						Entity.SetBilancio(AlbeTorCommon.GetRiclassificazioneBilancio(AlbeTor, Entity.IdBilancio));
					}
					// A full chart-of-accounts balance keeps every account type. Otherwise only
					// rows whose TipoConto equals the balance's account type reach the report.
					if (Entity.RiclassificazioneBilancioEDI.TipoConti != TipoBilancioConto.PianoContiCompleto)
					{
						parameters.Add(new DataParameter("TipoConto", "TipoConto", "_RPTTMPPianoContiCompleto", DataType.Int, Operator.Equal, Entity.RiclassificazioneBilancioEDI.TipoConti));
					}
					break;
			}
			return parameters;
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> list = base.GetLocations(parameters);
			if (Entity.TipoStampa == TipoStampaBilancio.PianoConti || Entity.TipoStampa == TipoStampaBilancio.Report)
			{
				// The report table is filled through a callback that builds the filtered chart of
				// accounts and copies it, tagging each row with @UserName and @ItemName. Those
				// values must be among the parameters passed to this method.
				list.Add(new Location
				{
					ReportTable = "_RPTTMPPianoContiCompleto",
					FillReportTable = () => {
						TempTable table = CreaTabellaTemporaneo();
						StringBuilder select = new StringBuilder();
						select.Append("INSERT INTO _RPTTMPPianoContiCompleto (CodConto,DescrizioneConto,TipoConto,SezioneBilancio,MovCont,UserName,ItemName) ");
						select.Append("SELECT CodConto,DescrizioneConto,TipoConto,SezioneBilancio,MovCont, @UserName, @ItemName ");
						select.AppendFormat("FROM  {0} ",  table.TableName);
						DataDBFactory.DBCreate().ExecuteCommand(select.ToString(), parameters);
					}
				});
			}

			return list;
		}

		private TempTable CreaTabellaTemporaneo()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sb = new StringBuilder();
			int lastDotIndex = 0;
			string mask = CurrentUserContext.MaskConto(UserContext.Current);
			string columnConto = string.Empty;
			// Chart-of-accounts prints match accounts against the first link column; Report prints
			// match against the second.
			if (Entity.TipoStampa == TipoStampaBilancio.PianoConti)
			{
				columnConto = "Conto1";
			}
			else
			{
				columnConto = "Conto2";
			}

			// Copies only this balance's link rows into a temporary table that the delete
			// statements below read from.
			string selectContiCollegati = string.Format("SELECT * INTO {0} FROM COGBilanciLink WHERE IdBilancio = {1}", TempTablePlaceHolder, Entity.IdBilancio);
			TempTable contiCollegati = CreateTempTable<ContiCollegati>("ContiCollegati", selectContiCollegati);
			int count = CalcolaNumeroPunti(mask);
			
			string selectPianoConti = string.Format("SELECT * INTO {0} FROM STDViewPianoContiCompleto", TempTablePlaceHolder);
			// Starts from a full copy of the chart-of-accounts view, from which linked accounts
			// are then deleted level by level.
			TempTable pianoConti = CreateTempTable<PianoConti>("PianoConti", selectPianoConti);

			// The first pass removes accounts whose whole code equals a linked account.
			sb.AppendFormat("DELETE FROM {0} ", pianoConti.TableName);
			sb.AppendFormat("WHERE CodConto IN (SELECT {0} FROM {1} AS COGBilanciLink ", columnConto, contiCollegati.TableName);
			sb.Append("INNER JOIN STDViewPianoContiCompleto AS ContiLink ");
			sb.AppendFormat("ON COGBilanciLink.{0} = ContiLink.CodConto ", columnConto);
			sb.AppendFormat("WHERE COGBilanciLink.IdBilancio = {0})", Entity.IdBilancio);

			db.ExecuteCommand(sb.ToString());

			// Each later pass removes accounts whose code prefix, up to the next dot of the mask,
			// matches a linked account. With the mask "99.99.999", IndexOf finds dots at positions
			// 2 and 5, so lastDotIndex becomes 3 and then 6, and the passes compare Left(CodConto,
			// 2) and Left(CodConto, 5).
			for (int i = 0; i < count; i++)
			{								
				lastDotIndex = mask.IndexOf('.', lastDotIndex) + 1;
				// IndexOf returned -1, so the mask has no further dot.
				if (lastDotIndex == 0)
				{
					break;
				}
				sb.Clear();
				sb.AppendFormat("DELETE FROM {0} ", pianoConti.TableName);
				sb.AppendFormat("WHERE Left(CodConto, {0}) IN (SELECT {1} FROM {2} AS COGBilanciLink ",
									lastDotIndex - 1,
									columnConto,
									contiCollegati.TableName);
				sb.Append("INNER JOIN STDViewPianoContiCompleto AS ContiLink ");
				sb.AppendFormat("ON COGBilanciLink.{0} =  Left(ContiLink.CodConto, {1}) ", columnConto, lastDotIndex - 1);
				sb.AppendFormat("WHERE COGBilanciLink.IdBilancio = {0})", Entity.IdBilancio);

				db.ExecuteCommand(sb.ToString());
			}
					
			return pianoConti;
		}

		private int CalcolaNumeroPunti(string mask)
		{
			// Counts the dots as the length lost when they are removed; for "99.99.999" that is 9
			// minus 7, giving 2.
			return mask.Length - mask.Replace(".", "").Length;
		}
	}
}
