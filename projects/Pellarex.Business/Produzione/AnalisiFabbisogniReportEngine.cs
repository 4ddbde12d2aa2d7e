/*
 * Fills the shared report table _RPTTMPAnalisiFabbisogni from the entity's requirement rows, then
 * narrows it and builds the printed header. GetLocations registers a fill step whose INSERT ...
 * SELECT copies each row of Entity.RigheFabbisogni and stamps it with the @UserName and @ItemName
 * values. GetRecordSelections then adds filters on that report table's columns: the CodFiglio
 * range and, optionally, only positive requirement quantities. GetHeaderSelection prints the
 * calculation date and the netting mode chosen for each of the PF, SL and MP levels.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using System.Text;
using System;

namespace Pellarex.Produzione
{
    public class AnalisiFabbisogniReportEngine : ReportEngineBase
    {
        /// <summary>
        /// The constructor is protected, so the type can't be created with new from outside its
        /// hierarchy.
        /// </summary>
        protected AnalisiFabbisogniReportEngine(string itemName) : base(itemName) { }
        public new AnalisiFabbisogniReportEntity Entity
        {
            // A hard cast: if mEntity holds another entity type, reading Entity throws
            // InvalidCastException instead of returning null.
            get { return (AnalisiFabbisogniReportEntity)mEntity; }
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Keeps the base locations and appends one more, so the base locations come first in
            // the list.
            var lst = base.GetLocations(parameters);
            lst.Add(new Location
            {
                ReportTable = "_RPTTMPAnalisiFabbisogni",
                FillReportTable = () =>
                {
                    var sb = new StringBuilder();
                    sb.Append("INSERT INTO _RPTTMPAnalisiFabbisogni ");
                    // The target list of 20 columns matches the SELECT positionally: 18 copied
                    // columns, then UserName and ItemName from parameters. Adding or reordering a
                    // column means editing both lists in step.
                    sb.Append("(NrDistinta, CodPadre, IdRevisione, Livello, Sequenza, TipoFiglio, CodFiglio, Descrizione, IdDistintaSL, IdRevisioneSL, ");
                    sb.Append("Deposito, TipoProvenienza, CodUnMis, QuantitaRichiesta, CodUnMisBase, QuantitaRichiestaBase, QuantitaDisponibile, QuantitaFabbisogno, UserName, ItemName) ");
                    sb.Append("SELECT NrDistinta, CodPadre, IdRevisione, Livello, Sequenza, TipoFiglio, CodFiglio, Descrizione, IdDistintaSL, IdRevisioneSL, ");
                    sb.Append("Deposito, TipoProvenienza, CodUnMis, QuantitaRichiesta, CodUnMisBase, QuantitaRichiestaBase, QuantitaDisponibile, QuantitaFabbisogno, @UserName, @ItemName ");
                    // The source table name is spliced into the SQL text because a table name
                    // can't be a bound parameter.
                    sb.AppendFormat("FROM {0} ", Entity.RigheFabbisogni.TableName);
                    DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
                }
            });
            return lst;
        }

        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            base.CheckEntity(entity, messageList);
        }

        protected override DataParameters GetRecordSelections()
        {
            var parameters = base.GetRecordSelections();

            // CodBetween resolves the ArticoloDa..ArticoloA range against
            // MAGAnagraficaArticoli.CodArt, using the declared string length of ArticoloDa.
            var udl = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            var lstArticoli = udl.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            // An empty list adds no CodFiglio filter, so every article stays in the report.
            if (lstArticoli.Count > 0)
            {
                parameters.Add(new DataParameter("CodFiglio", "CodFiglio", "_RPTTMPAnalisiFabbisogni", DataType.String, Operator.In, lstArticoli));
            }

            if (Entity.EscludiFabbisogniAZero)
            {
                // Greater keeps only quantities strictly above zero. For example, rows with 0 or
                // -3 are dropped and a row with 0.5 is kept.
                parameters.Add(new DataParameter("QuantitaFabbisogno", "QuantitaFabbisogno", "_RPTTMPAnalisiFabbisogni", DataType.Decimal, Operator.Greater, Decimal.Zero));
            }
            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var lst = new List<TextItem>();
            lst.Add(new TextItem("Data Calcolo:{0}", -1, TypeExtensions.ToString(Entity.DataCalcolo, CurrentUserContext.Data(UserContext.Current))));
            lst.Add(new TextItem("Nettifica PF:{0}", -1, DescrizioneTipoNettifica(Entity.TipoNettificaProdottiFiniti)));
            lst.Add(new TextItem("Nettifica SL:{0}", -1, DescrizioneTipoNettifica(Entity.TipoNettificaSemilavorati)));
            lst.Add(new TextItem("Nettifica MP:{0}", -1, DescrizioneTipoNettifica(Entity.TipoNettificaMateriePrime)));
            // The presumed-availability date is printed only when it is set and at least one of
            // the three levels uses PresuntoDisponibile. For example, PF=DisponibileReale,
            // SL=NessunaNettifica and MP=PresuntoDisponibile with a date prints the line.
            if (!DBHelper.IsNullDate(Entity.DataPresuntoDisponileAl)) 
            {
                if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.PresuntoDisponibile || Entity.TipoNettificaSemilavorati == TipoNettifica.PresuntoDisponibile || Entity.TipoNettificaMateriePrime == TipoNettifica.PresuntoDisponibile)
                    lst.Add(new TextItem("Data Pres. Disp.:{0}", -1, TypeExtensions.ToString(Entity.DataPresuntoDisponileAl, CurrentUserContext.Data(UserContext.Current))));
            }
            return lst;
        }

        private string DescrizioneTipoNettifica(TipoNettifica tipoNettifica)
        {
            switch (tipoNettifica)
            {
                case TipoNettifica.NessunaNettifica:
                    return "Nessuna";
                case TipoNettifica.DisponibileReale:
                    return "Disponibile Reale";
                case TipoNettifica.PresuntoDisponibile:
                    return "Presunto Disponibile";
            }
            // Any value outside the three cases, such as an undefined cast, gets the same text as
            // NessunaNettifica.
            return "Nessuna";
        }
    }
}
