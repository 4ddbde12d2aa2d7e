/*
 * Sets up the receivables analysis filters. OnInit points the lookups at client, category and bank
 * views. Each load turns risk evaluation on, sets the risk date to month end and picks the default
 * effects option. The effects and risk controls are locked when the Scadenze module is unlicensed.
 * After the base change handling, edits keep the bank description and risk date in step.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziari
{
	public class AnalisiScadenziarioAttivoManager : ScadenziariCommonManager
	{
		public AnalisiScadenziarioAttivoEntity Entity
		{
			get { return this.mEntity as AnalisiScadenziarioAttivoEntity; }
		}

		public CodeControlDescriptor CategoriaSoggetto { get; protected set; }

		public CodeControlDescriptor BancaDitta { get; protected set; }

		public ControlDescriptor Effetti { get; protected set; }


		public ControlDescriptor ValutaRischio { get; protected set; }

		public ControlDescriptor DataRischio { get; protected set; }

		public override void OnInit()
		{
			IdAnagrafica.ViewName = "AnagraficaClienti";
			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			CategoriaSoggetto.ViewName = "CategorieClienti";
			BancaDitta.ViewName = "BancheDitta";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Risk is switched on at every load whatever the license; only the controls are
			// locked.
			Entity.ValutaRischio = true;

			Effetti.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
			ValutaRischio.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);

			Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);

			Entity.ConsideraEffetti = ConsideraEffetti.SoloNonBonificati;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "BancaDitta":
				{
					// A bank code of 0 means no bank chosen, and the description is then left as
					// it was.
					if (Entity.BancaDitta != 0)
					{
						Entity.DescrizioneBanca = BancaDitta.LastBrowserResult.Description;
					}

					break;
				}
				case "ValutaRischio":
				{
					if (Entity.ValutaRischio)
					{
						DataRischio.IsReadOnly = false;
						Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
					}
					else
					{
						DataRischio.IsReadOnly = true;
						Entity.DataRischio = DBHelper.NullDateValue;
					}

					break;
				}
				case "Mese":
				{
					if (Entity.ValutaRischio)
					{
						if (Entity.Mese != 0)
						{
							Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
						}
						else
						{
							Entity.DataRischio = DBHelper.NullDateValue;
						}
					}

					break;
				}
				// Unlike the Mese case, there is no check for month 0, so UltimoGiornoMese is
				// always called with the current month.
				case "Anno":
				{
					if (Entity.ValutaRischio)
					{
						Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
					}

					break;
				}
			}
		}
	}
}
