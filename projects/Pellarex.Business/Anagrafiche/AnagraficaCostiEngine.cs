/*
 * Engine for cost-item cards. Both reads copy the company validity-date flag onto the entity, and
 * the keyed read also stores the loaded description. Update compares against that stored
 * description and, when the bill-of-materials parameters allow it, writes a changed description
 * into the bill-of-materials links.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Anagrafiche
{
	public class AnagraficaCostiEngine : CardEngineBase
	{
		protected AnagraficaCostiEngine(string item) : base(item)
		{
		}

		protected AnagraficaCostiEntity Entity => (AnagraficaCostiEntity)mBusinessEntity;

		protected override AbstractCardEntity Read()
		{
			base.Read();

			var parAziendali = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			Entity.AbilitaDataFineValidita = parAziendali.AbilitaGestioneDateValidita;


			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			//Memorizzato contestualmente ad eventuali modifiche dall'utente
			Entity.DescrizioneOld = Entity.Descrizione;

			var parAziendali = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			Entity.AbilitaDataFineValidita = parAziendali.AbilitaGestioneDateValidita;
			return Entity;
		}



		protected override void Update(DataDB db)
		{
			base.Update(db);

			var parDistBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
			// DescrizioneOld is set only by the keyed read, so a card not read by key has no
			// description stored by this class to compare against.
			if (parDistBase.ModificaDescrizioneLegami && Entity.Descrizione != Entity.DescrizioneOld)
			{
				const string baseQuery =
				@"UPDATE PRDDistintaLegami
                                       SET Descrizione = @Descrizione
                                       WHERE CodFiglio = @CodArt";
				var parameters = new DataParameters();
				parameters.Add(new DataParameter("@CodArt", DataType.String, Entity.Costo));
				parameters.Add(new DataParameter("@Descrizione", DataType.String, Entity.Descrizione));

				db.ExecuteCommand(baseQuery, parameters);
			}


		}
	}
}
