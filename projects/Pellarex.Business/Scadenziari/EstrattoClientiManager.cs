/*
 * Sets up the client statement filters. OnInit points the lookups at client, category and
 * payment-type views. On load, risk is switched on with its date taken from RateAperteFinoAl, and
 * the effects and risk controls are locked without the Scadenze license. Later edits keep the risk
 * date following RateAperteFinoAl and let RateChiuseAl follow it too.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziari
{
	public class EstrattoClientiManager : ScadenziariCommonManager
	{
		public EstrattoClientiEntity Entity
		{
			get { return this.mEntity as EstrattoClientiEntity; }
		}

		public CodeControlDescriptor CategoriaSoggetto { get; protected set; }

		public CodeControlDescriptor TipologiaPagamento { get; protected set; }


		public ControlDescriptor Effetti { get; protected set; }


		public ControlDescriptor ValutaRischio { get; protected set; }


		public ControlDescriptor DataRischio { get; protected set; }

		public override void OnInit()
		{
			IdAnagrafica.ViewName = "AnagraficaClienti";
			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			CategoriaSoggetto.ViewName = "CategorieClienti";
			TipologiaPagamento.ViewName = "TipologiePagamento";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

            Entity.ValutaRischio = true;

			// Here the risk date copies the open-rates date; it is not computed as a month end.
			Entity.DataRischio = Entity.RateAperteFinoAl;

			Effetti.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
			ValutaRischio.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);

			Entity.ConsideraEffetti = ConsideraEffetti.SoloNonBonificati;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "ValutaRischio":
				{
					if (Entity.ValutaRischio)
					{
						DataRischio.IsReadOnly = false;
						Entity.DataRischio = Entity.RateAperteFinoAl;
					}
					else
					{
						DataRischio.IsReadOnly = true;
						Entity.DataRischio = DBHelper.NullDateValue;
					}

					break;
				}
				case "RateAperteFinoAl":
				{
					if (Entity.ValutaRischio)
					{
						Entity.DataRischio = Entity.RateAperteFinoAl;
					}

					// RateChiuseAl moves only while it still equals the previous open date. For
					// example, with both at 31/03, moving the open date to 30/06 moves the closed
					// one too, but a closed date of 15/02 stays. Both dates must be non-null.
					if (!DBHelper.IsNullDate(Entity.RateAperteFinoAl) &&
						!DBHelper.IsNullDate(Entity.RateChiuseAl) &&
						Entity.RateChiuseAl == (DateTime)e.OldValue)
					{
						Entity.RateChiuseAl = Entity.RateAperteFinoAl;
					}

					break;
				}
			}
		}
	}
}
