/*
 * Card engine for asset master records. After the base class reads or creates the record, it
 * copies the company warehouse setting for validity dates onto the entity and adds asset-specific
 * defaults. Before a save it sets the article type to asset.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Tabelle;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	public class AnagraficaCespitiEngine : CardEngineBase
	{
		protected AnagraficaCespitiEngine(string item)
			: base(item)
		{
		}

		#region Risorse Locali
		protected AnagraficaCespitiEntity Entity
		{
			get
			{
				return (AnagraficaCespitiEntity)mBusinessEntity;
			}
		}
		#endregion

		#region Creazione Entity
		#region PrepareUpdate
		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
			// This runs after the base preparation, so the saved record carries the Cespite
			// article type whatever was loaded or edited.
			Entity.TipologiaArticolo = TipoArticolo.Cespite;
		}
		#endregion
		#region Read
		protected override AbstractCardEntity Read()
		{
			base.Read();
			ImpostaParametri();

			// These defaults apply only to a new record: Intrastat data generation is switched off
			// and depreciation starts as fiscal.
			Entity.DatiIntrastatCespiti.NonGenerareDatiIntrastat = true;
			Entity.TipoAmmortamento = TipoAmmortamentoFiscaleFinanziario.Fiscale;

			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			ImpostaParametri();

			Pellarex.Common.CategorieCespiti fCategoria = Pellarex.Common.AlbeTorCommon.GetCategorieCespiti(this.AlbeTor, Entity.Categoria);

			// The asset type is copied from the category only when the category lookup is valid;
			// otherwise the value read from storage stays.
			if (fCategoria.IsValid)
			{
				Entity.TipoCespite = fCategoria.TipoCespite;
			}

			return Entity;
		}
		#endregion
		private void ImpostaParametri()
		{
			ParametriAziendaMagazzino fParametri = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			Entity.AbilitaGestioneDateValidita = fParametri.AbilitaGestioneDateValidita;
		}
		#endregion
		
	}
}
