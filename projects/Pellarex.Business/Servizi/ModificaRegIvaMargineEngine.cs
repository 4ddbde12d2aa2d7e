/*
 * Card engine for changing a margin VAT register entry. A blank entity takes
 * AbilitaGestioneDateValidita from the company warehouse parameters. A loaded entity is flagged
 * RegIvaMargStampato when COGBollati has a row for its registration year and month. Saving
 * requires CodIvaScorporo whenever the operation is VariaAliqOriginaria.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Servizi
{
	public class ModificaRegIvaMargineEngine : CardEngineBase
	{
		// Constructors
		//******************************************************************************
		protected ModificaRegIvaMargineEngine(string item) : base(item) { }

		// Protected methods
		//******************************************************************************
		protected ModificaRegIvaMargineEntity Entity { get { return (ModificaRegIvaMargineEntity)mBusinessEntity; } }

		protected override AbstractCardEntity Read()
		{
			base.Read();
			ImpostaParametri();
			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			// Computed only when an existing entry is loaded; a blank entity keeps the default set
			// by base.Read.
			Entity.RegIvaMargStampato = CheckRegIvaMargStampato();
			return Entity;
		}

		// Private methods
		//******************************************************************************
		private void ImpostaParametri()
		{
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			Entity.AbilitaGestioneDateValidita = parametriMagazzino.AbilitaGestioneDateValidita;
		}

		private bool CheckRegIvaMargStampato()
		{
			DataParameters pars = new DataParameters();
			pars.Add("@anno", DataType.String, Entity.DataRegistrazione.Year);
			pars.Add("@mese", DataType.String, Entity.DataRegistrazione.Month);
			StringBuilder sql = new StringBuilder();

			sql.Append("SELECT IdBollato FROM COGBollati WHERE Anno = @anno AND Mese = @Mese");
			// Only the presence of a row matters; the IdBollato value is never used. For example,
			// a DataRegistrazione in March returns true as soon as any COGBollati row exists for
			// that year with month 3.
			return DataDBFactory.DBCreate().ExecuteScalar(sql.ToString(), pars) != null;
		}

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Only VariaAliqOriginaria needs a scorporo code. A null, empty or whitespace code
			// adds an error after the base checks.
			if (Entity.TipoOperazione == TipoOperazioneMargine.VariaAliqOriginaria && String.IsNullOrWhiteSpace(Entity.CodIvaScorporo))
			{
				messageList.Add(new MessageItem("Inserire un codice iva per lo scorporo.", -1, MessageType.Error));
			}
		}
	}
}
