/*
 * Card engine for discount categories. After a new-card read or a read by key, it copies the
 * number of sales discounts from the company sales parameters into the entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
	public class CategorieScontiEngine : CardEngineBase
	{
		#region Constructors
		protected CategorieScontiEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read
		protected override AbstractCardEntity Read()
		{
			base.Read();
			ReadParametriAggiuntivi();
			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			ReadParametriAggiuntivi();
			return Entity;
		}
		#endregion

		#region CheckUpdate
		#endregion

		#region Custom
		/// <summary>
		/// Runs after the base read in both paths, so the company setting replaces whatever the
		/// base read put in NumeroSconti.
		/// </summary>
		private void ReadParametriAggiuntivi()
		{
			ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			Entity.NumeroSconti = parametriAziendaVendite.NumeroScontiVendita;
		}

		protected CategorieScontiEntity Entity
		{
			get
			{
				return (CategorieScontiEntity)mBusinessEntity;
			}
		}
		#endregion
	}
}
