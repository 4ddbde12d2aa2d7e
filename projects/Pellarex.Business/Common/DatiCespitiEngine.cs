/*
 * Copies the data of a fixed asset from the caller's parameter entity onto the modal entity and
 * fills in the values the caller may leave out. Read first runs the base read and stores its
 * result in mEntity, which the typed Entity property then casts. Next it passes the asset category
 * to the entity, copies each parameter field one by one, and then works out the cause code, taking
 * the first of three sources that yields one. Last, it loads the list of asset cause codes.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class DatiCespitiEngine : ModalEngineBase
    {
        protected DatiCespitiEngine(string itemName)
            : base(itemName)
        { }

        protected DatiCespitiEntity Entity
        {
            get { return mEntity as DatiCespitiEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The result must be stored in mEntity before anything else, because the Entity
            // property casts mEntity and would otherwise give null.
            mEntity = base.Read(param);

            // The later lines use this cast directly, so param is expected to be a
            // DatiCespitiParamEntity.
            DatiCespitiParamEntity paramEntity = param as DatiCespitiParamEntity;

            // The flag is true only when the fiscal, civil and deductible percentages are all
            // zero; for example 0/0/0 gives true, while 0/20/0 gives false.
            Entity.SetCategoriaCespiti(AlbeTorCommon.GetCategorieCespiti(this.AlbeTor, paramEntity.Categoria), paramEntity.PercentualeFiscale == 0 && paramEntity.PercentualeCivilistica == 0 && paramEntity.PercentualeDeducibile == 0);

            //Setto le properties sull'entity
            Entity.AnagraficaCespite = paramEntity.AnagraficaCespite;
            Entity.Descrizione = paramEntity.Descrizione;

            Entity.Categoria = paramEntity.Categoria;
            Entity.Classe = paramEntity.Classe;
            Entity.Sottoclasse = paramEntity.Sottoclasse;
            Entity.CodiceCespite = paramEntity.CodiceCespite;

            Entity.CostoStorico = paramEntity.CostoStorico;

            Entity.PercentualeCivilistica = paramEntity.PercentualeCivilistica;
            Entity.PercentualeFiscale = paramEntity.PercentualeFiscale;
            Entity.PercentualeDeducibile = paramEntity.PercentualeDeducibile;

            Entity.QuantitaAcquisto = paramEntity.QuantitaAcquisto;

            Entity.AbilitaAmmortamentoCivilistico = paramEntity.AbilitaAmmortamentoCivilistico;
            Entity.ManutenzioneOrdinaria = paramEntity.ManutenzioneOrdinaria;

            Entity.DataInizioVitaUtile = paramEntity.DataInizioVitaUtile;
            Entity.DataFineVitaUtile = paramEntity.DataFineVitaUtile;
            Entity.DurataVitaUtile = paramEntity.DurataVitaUtile;

            Entity.DataAcquisizione = paramEntity.DataAcquisizione;

            Entity.DatiAnagraficiNonModificabili = paramEntity.DatiAnagraficiNonModificabili;

            Entity.DurataConcessione = paramEntity.DurataConcessione;
            Entity.ContributoConcedente = paramEntity.ContributoConcedente;

            Entity.TipoAmmortamento = paramEntity.TipoAmmortamento;

            Entity.AmmortamentoEffettuato = paramEntity.AmmortamentoEffettuato;

            Entity.CentroDiCosto = paramEntity.CentroDiCosto;
            Entity.Sottocentro = paramEntity.Sottocentro;

            Entity.IdDoc = paramEntity.IdDoc;

            Entity.EntityStateDocChiamante = paramEntity.EntityStateDocChiamante;

            // A cause code supplied by the caller wins; otherwise it is looked up from the asset
            // movement for the document and asset code.
            if (paramEntity.CausaleCespite != null)
            {
                Entity.CausaleCespite = paramEntity.CausaleCespite;
            }
            else
            {
                // This uses Entity.IdDoc and Entity.CodiceCespite, so their assignments above must
                // stay before this lookup.
                string causale = AlbeTorCommon.GetMovimentiCespite(this.AlbeTor, Entity.IdDoc, Entity.CodiceCespite).Causale;

                // When the movement has no cause code, the purchase cause code from the
                // accounting-document properties named by paramEntity.Proprieta is used.
                Entity.CausaleCespite = causale != null ? causale : AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, paramEntity.Proprieta).CausaleAcquistoCespite;
            }

            Entity.CausaliCespiti = AlbeTorCommon.GetCausaliCespiti(this.AlbeTor, true);

            return Entity;
        }
    }
}
