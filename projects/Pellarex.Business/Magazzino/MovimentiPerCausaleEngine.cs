/*
 * Builds the stock movements report on top of the item category report engine. Read lets the base
 * load the parameters, then replaces the depot and the validity-date flag with the company
 * warehouse settings and stores the esercizi of the two registration dates on the entity.
 * GetRecordSelections adds to the base selections an open-ended DataReg range on the movement
 * heads and a CodArt range on the item master. GetHeaderSelection turns each criterion that is set
 * into a labelled header line. Both selection methods read the entity fields that Read fills.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Stock movements report. It filters on registration date and item code ranges, and the header
    /// lists every criterion that is set.
    /// </summary>
    public class MovimentiPerCausaleEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// The as cast yields null when mEntity is not a MovimentiPerCausaleEntity. Because of new,
        /// code that sees the engine as its base type reaches the base Entity instead.
        /// </summary>
        protected new MovimentiPerCausaleEntity Entity => mEntity as MovimentiPerCausaleEntity;

        /// <summary>
        /// Protected, so the engine is only created from within this class or a subclass. itemName
        /// is passed straight to the base.
        /// </summary>
        protected MovimentiPerCausaleEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// The depot and the validity-date flag come from company parameters and override anything
        /// base.Read set.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Called first so that the assignments below overwrite whatever the base put in
            // Deposito and AbilitaGestioneDateValidita.
            base.Read(param);
            var parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Deposito = parametriAzienda.DepositoDefault;
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            // Computed after base.Read, so the esercizi match the dates that were just read.
            var esercizioDa = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazioneDa);
            var esercizioA = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazioneA);
            // Both esercizi are computed and stored even when one or both dates are null.
            Entity.SetEsercizio(esercizioDa, esercizioA);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            var dataParameters = base.GetRecordSelections();

            // The date filter applies when at least one date is set. A missing bound is left open.
            if (!Entity.DataRegistrazioneDa.IsNullDate() || !Entity.DataRegistrazioneA.IsNullDate())
            {
                // A null bound is widened to the full SqlDateTime range. For example, with only
                // DataRegistrazioneDa set to 1 March, the filter becomes 1 March to 31 December
                // 9999. With only DataRegistrazioneA set, it becomes 1 January 1753 to that date.
                var rangeValori = new[]
                {
                    Entity.DataRegistrazioneDa.IsNullDate() ? SqlDateTime.MinValue.Value : Entity.DataRegistrazioneDa,
                    Entity.DataRegistrazioneA.IsNullDate() ? SqlDateTime.MaxValue.Value : Entity.DataRegistrazioneA
                };
                // The two-element array is the Between pair on column DataReg of the movement head
                // table.
                dataParameters.Add(new DataParameter("DataReg", "DataReg", TablesName.MAGMovTeste, DataType.Date, Operator.Between, rangeValori));
            }

            // The length taken from the ArticoloDa attribute is used for both codes. The false
            // argument is passed unchanged, and the shape of the returned list decides the filter
            // below.
            var rangeValori1 =
                CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute(nameof(Entity.ArticoloDa)),
                    false,
                    TablesName.MAGAnagraficaArticoli, "CodArt");

            // An empty list adds no CodArt filter.
            if (rangeValori1.Count > 0)
            {
                // The whole list is handed over as the Between values on the item master's CodArt.
                dataParameters.Add(new DataParameter("CodArt", "CodArt", TablesName.MAGAnagraficaArticoli, DataType.String, Operator.Between, rangeValori1));
            }

            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Looked up even when IdAnagrafica is not positive. The result is read only inside the
            // IdAnagrafica > 0 branch.
            var anagrafica = Pellarex.Common.AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
            // The order of the Add calls below is the order of the header lines: items,
            // description, dates, depot, counterparty, then categories.
            var list = new List<TextItem>();

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                list.Add(new TextItem("Dall'Articolo:{0}", Entity.ArticoloDa));
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                list.Add(new TextItem("All'Articolo:{0}", Entity.ArticoloA));
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                list.Add(new TextItem("Descrizione:{0}", Entity.Descrizione));
            // The date format comes from the current user's context.
            if (!Entity.DataRegistrazioneDa.IsNullDate())
                list.Add(new TextItem("Dalla Data:{0}", Entity.DataRegistrazioneDa.ToString(CurrentUserContext.Data(UserContext.Current))));
            if (!Entity.DataRegistrazioneA.IsNullDate())
                list.Add(new TextItem("Alla Data:{0}", Entity.DataRegistrazioneA.ToString(CurrentUserContext.Data(UserContext.Current))));
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
                list.Add(new TextItem("Deposito:{0}", Entity.Deposito));
            // A TipoAnagrafica outside the four cases below adds no counterparty line.
            if (Entity.IdAnagrafica > 0)
            {
                // All four cases print the same RagioneSociale value. Only the label changes with
                // the counterparty type.
                switch (Entity.TipoAnagrafica)
                {
                    case TipoAnagraficaOperativa.Controparte:
                        list.Add(new TextItem("Controparte:{0}", anagrafica.RagioneSociale));
                        break;
                    case TipoAnagraficaOperativa.Cliente:
                        list.Add(new TextItem("Cliente:{0}", anagrafica.RagioneSociale));
                        break;
                    case TipoAnagraficaOperativa.Fornitore:
                        list.Add(new TextItem("Fornitore:{0}", anagrafica.RagioneSociale));
                        break;
                    case TipoAnagraficaOperativa.CassaCorrispettivi:
                        list.Add(new TextItem("Cassa Corrispettivi:{0}", anagrafica.RagioneSociale));
                        break;
                }
            }
            // Each category line appears only for a non-blank value, so whitespace-only values are
            // skipped like null.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                list.Add(new TextItem("Cat. Merc.:{0}", Entity.CategoriaMerceologica));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                list.Add(new TextItem("Cat. Stat.:{0}", Entity.CategoriaStatistica));
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                list.Add(new TextItem("Fam.:{0}", Entity.Famiglia));
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                list.Add(new TextItem("Classe:{0}", Entity.Classe));
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                list.Add(new TextItem("Natura:{0}", Entity.Natura));
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                list.Add(new TextItem("Marca:{0}", Entity.Marca));
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                list.Add(new TextItem("Mod.:{0}", Entity.Modello));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                list.Add(new TextItem("Cat. Prov.:{0}", Entity.CategoriaProvvigioni));
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                list.Add(new TextItem("Cat. Val.:{0}", Entity.Reparto));

            // Empty when no criterion is set.
            return list;
        }
    }
}
