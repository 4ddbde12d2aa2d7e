/*
 * Controls the dialog that generates a production order from a bill of materials. OnInit creates
 * the modal command and binds the product, revision and configuration lookups to their views and
 * filter callbacks. OnDataLoaded then sets each control's initial read-only state from the entity
 * flags. Changing ProdottoFinito fetches revision information, stores it on the entity and
 * re-evaluates which lookups stay editable, while the two Considera toggles lock or unlock their
 * dependent fields. "Ok" sends the entity to the server and keeps the response as the result.
 */
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Produzione
{
    public class GeneraOrdineProduzioneManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public GeneraOrdineProduzioneEntity Entity
        {
            get
            {
                return (GeneraOrdineProduzioneEntity)mEntity;
            }
        }

        public GeneraOrdineProduzioneManager()
        {
        }

        public DateControlDescriptor DataElaborazione { get; protected set; }
        public CodeControlDescriptor ProdottoFinito { get; protected set; }
        public CodeControlDescriptor IdRevisione { get; protected set; }
        public CodeControlDescriptor IdConfigurazione { get; protected set; }
        public NumericControlDescriptor LivelloDiEsplosione { get; protected set; }
        public CodeControlDescriptor Fasi { get; protected set; }
        public ControlDescriptor Costi { get; protected set; }
        public ControlDescriptor ValorizzaProdottoFinito { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
            // The filter delegates read Entity when the browser opens, so they use the values
            // current at that moment.
            ProdottoFinito.ViewName = "AnagraficaSemilavorati1";
            ProdottoFinito.BrowserFilter = ProdottoFinito_BrowserFilter;
            IdRevisione.ViewName = "RevisioneDistintaBase";
            IdRevisione.BrowserFilter = Revisione_BrowserFilter;
            IdConfigurazione.ViewName = "ConfigurazioniProdotto";
            IdConfigurazione.BrowserFilter = IdConfigurazione_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ProdottoFinito.IsReadOnly = true;
            IdRevisione.IsReadOnly = true;
            IdConfigurazione.IsReadOnly = true;
            DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;
            // This overrides the line two above: the configuration stays locked unless
            // TipoDocumento equals value 2 and a product is set. For example, type 2 with an empty
            // product is still read-only.
            IdConfigurazione.IsReadOnly = Entity.TipoDocumento != (TipologiaDocumento)2 || string.IsNullOrWhiteSpace(Entity.ProdottoFinito);
            Fasi.IsReadOnly = false;
            // Removing "Fasi" from HiddenContainers shows that container.
            DynamicContainers.HiddenContainers.Remove("Fasi");
            Costi.IsReadOnly = false;
            ValorizzaProdottoFinito.IsReadOnly = true;
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    ResultEntity response = mServerCommand.ExecuteAction("Ok", Entity);
                    Entity.Result = response;
                    break;
                case "Cancel":
                    break;


            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "ProdottoFinito":
                    // The lookup goes through the command's AlbeTor, so OnInit must already have
                    // created mServerCommand.
                    DistintaBaseInfo prodottoFinito = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ProdottoFinito);
                    Entity.SetProdottoFinito(prodottoFinito);
                    // The revision lookup is unlocked only when revisions are managed and a
                    // product is chosen. Without GestioneRevisioni, its read-only state is left
                    // unchanged.
                    if (Entity.GestioneRevisioni)
                    {
                        IdRevisione.IsReadOnly = string.IsNullOrWhiteSpace(Entity.ProdottoFinito);
                    }
                    IdConfigurazione.IsReadOnly = Entity.TipoDocumento != (TipologiaDocumento)2 || string.IsNullOrWhiteSpace(Entity.ProdottoFinito);
                    break;

                case "ConsideraLivelli":
                    LivelloDiEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
                    if (!Entity.ConsideraLivelli)
                    {
                        // Turning the flag off also resets the level to 0, so the value sent with
                        // "Ok" matches the locked field.
                        Entity.LivelloDiEsplosione = 0;
                    }
                    break;
                case "ConsideraDateValidita":
                    DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recomputes the date and level locks from the entity flags and locks the product once one
        /// is set. It never unlocks the product.
        /// </summary>
        protected void AbilitaControlli()
        {
            DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;
            LivelloDiEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
            if (!string.IsNullOrWhiteSpace(Entity.ProdottoFinito))
            {
                ProdottoFinito.IsReadOnly = true;
            }
        }

        private void ProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            // ForceWherePattern ORs the two named parameters, so the list shows rows whose
            // TipoDistinta equals either the entity's type or the neutral type.
            arg.Filters.ForceWherePattern = "(TipoDistintaBase OR TipoDistintaBaseNeutra)";
            arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)Entity.TipoDistintaBase));
            arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBaseNeutra));

        }

        private void Revisione_BrowserFilter(BrowserFilterArg arg)
        { 
            // The same OR pattern applies here: revisions of either the chosen product or
            // ProdottoFinitoNeutra are offered.
            arg.Filters.ForceWherePattern = "(CodDistinta OR CodDistintaNeutra)";
            arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ProdottoFinito));
            arg.Filters.Add(new DataParameter("CodDistintaNeutra", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ProdottoFinitoNeutra));
        }

        private void IdConfigurazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGConfigurazioniProdottoTeste", DataType.String, Operator.Equal, Entity.ProdottoFinito));
        }

    }
}
