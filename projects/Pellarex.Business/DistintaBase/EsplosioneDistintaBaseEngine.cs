/*
 * Drives a modal dialog that explodes a distinta base for a finished product. The parameter entity
 * and the dialog entity are mirrored in both directions. Read fills the dialog from the parameters
 * after the data layer has prepared defaults. Before every action,
 * AggiornaEsplosioneDistintaBaseParamEntity copies the edited values back. Action then hands the
 * updated parameter entity to EsplosioneDistintaBaseDataLayer, which runs the standard, kit or
 * bundle explosion or builds the confirmation result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


namespace Pellarex.DistintaBase
{
    public class EsplosioneDistintaBaseEngine : ModalEngineBase
    {
        /// <summary>
        /// Typed view of mEntity. It is only valid after Read has assigned mEntity.
        /// </summary>
        protected EsplosioneDistintaBaseEntityBase Entity { get { return (EsplosioneDistintaBaseEntityBase)this.mEntity; } }
        protected EsplosioneDistintaBaseEngine(string itemName) : base(itemName)
        {

        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The incoming param must be an EsplosioneDistintaBaseParamEntity, because the as-cast
            // yields null otherwise and every later access through it would throw.
            Entity.EsplosioneDistintaBaseParamEntity = param as EsplosioneDistintaBaseParamEntity;
            EsplosioneDistintaBaseDataLayer esplosioneDistintaBaseDataLayer = CreateDataLayer<EsplosioneDistintaBaseDataLayer>("EsplosioneDistintaBaseDataLayer");
            // Defaults are prepared on the parameter entity before its values are copied, so the
            // dialog starts from the prepared values.
            esplosioneDistintaBaseDataLayer.PreparaDefaultEsplosioneDistintaBase(this.Entity.EsplosioneDistintaBaseParamEntity);

            // Revision data of the product are looked up without a revision id and passed to
            // SetProdottoFinito. The explicit field copies below then follow that call.
            DistintaBaseInfo info = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.AlbeTor, Entity.EsplosioneDistintaBaseParamEntity.ProdottoFinito);
            Entity.SetProdottoFinito(info);

            Entity.ProdottoFinito = Entity.EsplosioneDistintaBaseParamEntity.ProdottoFinito;
            Entity.IdRevisione = Entity.EsplosioneDistintaBaseParamEntity.IdRevisione;
            Entity.IdConfigurazione = Entity.EsplosioneDistintaBaseParamEntity.IdConfigurazione;
            Entity.IdRiga = Entity.EsplosioneDistintaBaseParamEntity.IdRiga;
            Entity.DataElaborazione = Entity.EsplosioneDistintaBaseParamEntity.DataElaborazione;
            Entity.UnitaMisura = Entity.EsplosioneDistintaBaseParamEntity.UnitaMisura;
            Entity.Quantita = Entity.EsplosioneDistintaBaseParamEntity.Quantita;
            Entity.TipoFamigliaDocumento = Entity.EsplosioneDistintaBaseParamEntity.TipoFamigliaDocumento;
            Entity.GestioneRevisioni = Entity.EsplosioneDistintaBaseParamEntity.GestioneRevisioni;
            // Any specific report valuation is cast by numeric value onto the product valuation
            // enum. For Tutti, the choice comes from the stored revision instead.
            if (this.Entity.EsplosioneDistintaBaseParamEntity.TipoValorizzazione != Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport.Tutti)
            {
                this.Entity.TipoValorizzazioneProdottoFinito = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)Entity.EsplosioneDistintaBaseParamEntity.TipoValorizzazione;
            }
            else
            {
                var infoRevisione = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.AlbeTor, Entity.EsplosioneDistintaBaseParamEntity.ProdottoFinito, Entity.EsplosioneDistintaBaseParamEntity.IdRevisione);
                // If the revision lookup is not valid, TipoValorizzazioneProdottoFinito keeps
                // whatever value it already had.
                if (infoRevisione.IsValid)
                {
                    this.Entity.TipoValorizzazioneProdottoFinito = infoRevisione.TipoValorizzazioneProdottoFinito;
                }
            }

            Entity.AssegnaParametriEsplosione(Entity.EsplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase);
            Entity.TipoDocumento = Entity.EsplosioneDistintaBaseParamEntity.TipoDocumento;
            // On read, ValorizzaProdottoFinito is taken only for DistintaBase documents. The
            // write-back in AggiornaEsplosioneDistintaBaseParamEntity also accepts BollaCarico and
            // OrdineFornitoreEntrante.
            if (Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.DistintaBase)
            {
                Entity.ValorizzaProdottoFinito = Entity.EsplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito;
            }

            return Entity;
        }

        /// <summary>
        /// Dispatches by action name. An unknown name returns an empty ResultEntity without calling
        /// the data layer.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            EsplosioneDistintaBaseDataLayer esplosioneDistintaBaseDataLayer = CreateDataLayer<EsplosioneDistintaBaseDataLayer>("EsplosioneDistintaBaseDataLayer");

            switch (actionName)
            {
                case "EsplosioneDistintaBase":
                    // Every action first pushes the dialog's current values into the parameter
                    // entity, so the data layer works on what the user edited rather than on the
                    // values read at open.
                    AggiornaEsplosioneDistintaBaseParamEntity();
                    result = esplosioneDistintaBaseDataLayer.EsplodiDistintaBase(this.Entity.EsplosioneDistintaBaseParamEntity);
                    break;
                case "EsplosioneDistintaBaseKit":
                    AggiornaEsplosioneDistintaBaseParamEntity();
                    result = esplosioneDistintaBaseDataLayer.EsplodiDistintaBaseKit(this.Entity.EsplosioneDistintaBaseParamEntity);
                    break;
                case "EsplosioneDistintaBaseBundle":
                    AggiornaEsplosioneDistintaBaseParamEntity();
                    result = esplosioneDistintaBaseDataLayer.EsplodiDistintaBaseBundle(this.Entity.EsplosioneDistintaBaseParamEntity);
                    break;
                case "Conferma":
                    AggiornaEsplosioneDistintaBaseParamEntity();
                    // On confirmation, the current legami and fasi rows travel with the parameters
                    // so that RiempiResult can build the result from them.
                    this.Entity.EsplosioneDistintaBaseParamEntity.LegamiDistintaBase = this.Entity.RigheLegami;
                    this.Entity.EsplosioneDistintaBaseParamEntity.FasiDistintaBase = this.Entity.RigheFasi;
                    // For ProgrammazioneMateriaPrima documents, no finished product result
                    // parameters are taken from the document row.
                    if (Entity.TipoFamigliaDocumento != Enum.TipoFamigliaDocumento.ProgrammazioneMateriaPrima)
                    {
                        this.Entity.EsplosioneDistintaBaseParamEntity.ParametriResultProdottoFinito = this.Entity.RigaDocumentoEsplosioneDistinta.ParametriResultProdottoFinito;
                    }
                    // Only the concrete EsplosioneDistintaBaseEntity carries ValoreProdottoFinito.
                    // Other entity types leave that parameter untouched.
                    if (Entity is EsplosioneDistintaBaseEntity)
                    {
                        this.Entity.EsplosioneDistintaBaseParamEntity.ValoreProdottoFinito = ((EsplosioneDistintaBaseEntity)Entity).ValoreProdottoFinito;
                    }
                    result = esplosioneDistintaBaseDataLayer.RiempiResult(this.Entity.EsplosioneDistintaBaseParamEntity);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reverses the copy done in Read, except IdRiga, which is never written back. It also sets
        /// NonStampa and EsplodiFasiInterne, which Read does not load from the parameters.
        /// </summary>
        public void AggiornaEsplosioneDistintaBaseParamEntity()
        {
            Entity.EsplosioneDistintaBaseParamEntity.ProdottoFinito = Entity.ProdottoFinito;
            Entity.EsplosioneDistintaBaseParamEntity.IdRevisione = Entity.IdRevisione;
            Entity.EsplosioneDistintaBaseParamEntity.IdConfigurazione = Entity.IdConfigurazione;
            Entity.EsplosioneDistintaBaseParamEntity.DataElaborazione = Entity.DataElaborazione;
            Entity.EsplosioneDistintaBaseParamEntity.UnitaMisura = Entity.UnitaMisura;
            Entity.EsplosioneDistintaBaseParamEntity.Quantita = Entity.Quantita;
            // Casts the valuation back to the report enum by numeric value, so Tutti is never
            // produced here once a specific valuation is set.
            Entity.EsplosioneDistintaBaseParamEntity.TipoValorizzazione = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport)Entity.TipoValorizzazioneProdottoFinito;
            Entity.EsplosioneDistintaBaseParamEntity.TipoFamigliaDocumento = Entity.TipoFamigliaDocumento;
            Entity.EsplosioneDistintaBaseParamEntity.GestioneRevisioni = Entity.GestioneRevisioni;
            Entity.EsplosioneDistintaBaseParamEntity.NonStampa= Entity.NonStampa;
            // EsplodiFasiInterne is stored on the explosion parameters before the entity applies
            // its own explosion settings to the same object.
            Entity.EsplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.EsplodiFasiInterne = Entity.EsplodiFasiInterne;
            Entity.AggiornaParametriEsplosione(Entity.EsplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase);
            Entity.EsplosioneDistintaBaseParamEntity.TipoDocumento = Entity.TipoDocumento;
            if (Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.DistintaBase ||
                Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.BollaCarico ||
                Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.OrdineFornitoreEntrante)
            {
                Entity.EsplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito = Entity.ValorizzaProdottoFinito;
            }
        }
    }
}
