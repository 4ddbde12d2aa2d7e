/*
 * After each base read, whether of a blank card or a stored one, this card engine copies the
 * company parameters' AbilitaGestioneDateValidita flag onto the entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita {

	public class ClasseCollaudiEngine : CardEngineBase {

		protected ClasseCollaudiEngine(string item)
			: base(item) {
		}

		protected ClasseCollaudiEntity Entity { get { return (ClasseCollaudiEntity)mBusinessEntity; } }

		protected override AbstractCardEntity Read() {
			base.Read();

			// Both Read overloads fetch the company parameters again after the base load, so the
			// flag always comes from the parameters and not from the loaded card.
			var parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
			Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
			return this.Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			base.Read(pkValue, onlyBrowsing);

			var parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
			Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
			return this.Entity;
		}
	}
}
