/*
 * Sets up the parameter screen of a report for a finished product. OnInit wires the product,
 * revision, article and sub-order lookups. OnDataLoaded sets the starting locks and warns when
 * stock is not yet updated. OnDataChanged proposes a revision when the product changes and clears
 * the sub-order when the order changes. When the calculation date changes, it fetches the
 * Esercizio for that date and repeats the stock warning. The product lookup's validity filter
 * takes its reference date from the calculation date and the registration range.
 */
#region

using System;
using System.Data.Common;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;

#endregion

namespace Pellarex.Produzione
{
    public class MaterialiMancantiReportManager : Common.CategorieArticoliRptManager
    {
        /// <summary>
        /// A direct cast, so a manager bound to another entity type throws at first use instead of
        /// yielding null.
        /// </summary>
        public MaterialiMancantiReportEntity Entity => (MaterialiMancantiReportEntity) mEntity;

        protected ReportCommand mServerCommand;

        public MaterialiMancantiReportManager()
        {
        }

        public CodeControlDescriptor ProdottoFinito { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito { get; protected set; }

        public CodeControlDescriptor Articolo { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }

        #region Eventi del manager

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();

            // All lookups are wired once here; their filters read the entity each time they open.
            ProdottoFinito.ViewName = "AnagraficaSemilavorati1";
            ProdottoFinito.BrowserFilter = ProdottoFinito_BrowserFilter;

            IdRevisioneProdottoFinito.ViewName = "RevisioneDistintaBase";
            IdRevisioneProdottoFinito.BrowserFilter = IdRevisioneDistintaBase_BrowserFilter;

            Articolo.ViewName = "AnagraficaArticoli";

            Sottocommessa.ViewName = "Sottocommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The revision starts locked; only a ProdottoFinito change can unlock it.
            IdRevisioneProdottoFinito.IsReadOnly = true;
            Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);

            // Warns on load; the same check runs again after every calculation-date change.
            CheckMagazzinoDaAggiornare();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(MaterialiMancantiReportEntity.ProdottoFinito):

                    // The lookup runs on every product change, even with a blank product or
                    // unmanaged revisions. The revision is therefore always rewritten: the found
                    // id when valid, otherwise 0.
                    DistintaBaseInfo distintaInfo =
                        AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ProdottoFinito);
                    // Editable only when revisions are managed and a product is set; for example,
                    // GestioneRevisioni true with the product cleared to spaces still locks it.
                    IdRevisioneProdottoFinito.IsReadOnly = !Entity.GestioneRevisioni || string.IsNullOrWhiteSpace(Entity.ProdottoFinito);

                    if(distintaInfo.IsValid)
                        Entity.IdRevisioneProdottoFinito = distintaInfo.IdRevisione;
                    else
                        Entity.IdRevisioneProdottoFinito = 0;

                    break;
                case nameof(MaterialiMancantiReportEntity.Commessa):
                    Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
                    // Cleared on every order change, so a sub-order from the previous order cannot
                    // remain.
                    Entity.Sottocommessa = string.Empty;
                    break;
                case nameof(MaterialiMancantiReportEntity.DataCalcolo):
                    // The Esercizio for the new date is fetched from the server and stored on the
                    // entity, and then the stock check is repeated.
                    Esercizio eserizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCalcolo);
                    Entity.SetEsercizio(eserizio);

                    CheckMagazzinoDaAggiornare();

                    break;
            }
        }

        #endregion

        /// <summary>
        /// Limits the product lookup to finished products with a plain bill of materials and, when
        /// validity dates are considered, to ones whose end of validity is null or not before a
        /// reference date.
        /// </summary>
        private void ProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            if(Entity.ConsideraDateValidita)
            {
                arg.Filters.ForceWherePattern =
                    "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND TipoDistinta ";
                // The reference date is the start of the registration range when DataCalcolo
                // differs from DBHelper.NullDateValue, and the end of the range otherwise. For
                // example, with no calculation date, products whose validity ended before
                // DataRegistrazioneA are hidden.
                arg.Filters.Add(new DataParameter
                ("DataFineValidita",
                 "FineValidita",
                 "PRDSemilavoratiDistinta",
                 DataType.Date,
                 Operator.GreatEqual,
                 Entity.DataCalcolo != DBHelper.NullDateValue ? Entity.DataRegistrazioneDa : Entity.DataRegistrazioneA));
                arg.Filters.Add(new DataParameter
                ("FineValiditaNulla",
                 "FineValidita",
                 "PRDSemilavoratiDistinta",
                 DataType.Date,
                 Operator.Equal,
                 null));
            }

            arg.Filters.Add(new DataParameter
            ("TipoArticoloProduzione",
             "TipoArticoloProduzione",
             "PRDSemilavoratiDistinta",
             DataType.Int,
             Operator.Equal,
             TipoArticoloProduzione.ProdottoFinito));

            arg.Filters.Add(new DataParameter
            ("TipoDistinta",
             "TipoDistinta",
             "PRDSemilavoratiDistinta",
             DataType.Int,
             Operator.Equal,
             TipoDistintaBase.DistintaBase));
        }

        /// <summary>
        /// Lists revisions only from the bill-of-materials heads of the current product; a blank
        /// product adds no condition here.
        /// </summary>
        private void IdRevisioneDistintaBase_BrowserFilter(BrowserFilterArg arg)
        {
            if(!string.IsNullOrWhiteSpace(Entity.ProdottoFinito))
            {
                arg.Filters.Add(new DataParameter
                ("CodDistinta",
                 nameof(TestaDistintaBase.CodDistinta),
                 "PRDDistintaTesta",
                 DataType.String,
                 Operator.Equal,
                 Entity.ProdottoFinito));

                arg.Filters.Add(new DataParameter
                ("TipoDistinta",
                 "TipoDistinta",
                 "PRDDistintaTesta",
                 DataType.Int,
                 Operator.Equal,
                 TipoDistintaBase.DistintaBase));
            }
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if(!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter
                ("CodCommessa",
                 "CodCommessa",
                 "ANAMatriceCommesse",
                 DataType.String,
                 Operator.Equal,
                 Entity.Commessa));
            }
        }

        /// <summary>
        /// Each time it runs while MagazzinoDaAggiornare is true, it shows an informational message
        /// under the caption "Attenzione:" saying stock is not yet updated and the data may be
        /// inconsistent. It does not change the entity.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            if(Entity.MagazzinoDaAggiornare)
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem( "Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.",
                                             -1, MessageType.Info));
                ClientCommand.ShowUserMessage
                (new TextItem("Attenzione:", -1), messages);
            }
        }
    }
}
