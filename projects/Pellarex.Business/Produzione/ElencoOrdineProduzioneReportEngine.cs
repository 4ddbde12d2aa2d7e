/*
 * Turns the choices for a production-order listing into query filters and header text, on top of
 * the category-based engine it extends. Read copies two company settings onto the entity: revision
 * management and validity-date handling. It also sets StatoOrdine to a -1 cast that means "any
 * state". GetRecordSelections adds filters on top of the base ones: header filters on PRDDocTeste
 * and row filters on PRDDocRighe. GetHeaderSelection echoes the same choices as text. Both read
 * Entity, so they see the values Read left there, including the -1 marker.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    public class ElencoOrdineProduzioneReportEngine : CategorieArticoliRptEngine
    {
        protected ElencoOrdineProduzioneReportEngine(string itemName) : base(itemName) { }
        public new ElencoOrdineProduzioneReportEntity Entity
        {
            // Uses as, so a mismatched entity gives null, and the first member access then throws
            // NullReferenceException.
            get { return this.mEntity as ElencoOrdineProduzioneReportEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is ignored. mEntity is returned after the adjustments below.
            base.Read(param);

            ParametriAziendaDistintaBase parametriAz = AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
            Entity.GestioneRevisioni = parametriAz.GestioneRevisioni;

            ParametriAziendaMagazzino paramAzienda = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            Entity.ConsideraDateValidita = paramAzienda.AbilitaGestioneDateValidita;

            // This overwrites any StatoOrdine present after base.Read. GetRecordSelections and
            // GetHeaderSelection treat -1 as "no state filter".
            Entity.StatoOrdine = (StatoChiusuraDocumentoReport)(-1);
            
            return this.mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();

            /*TESTATA*/
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                // Reached only when both dates are set. A single bound adds no filter, although
                // GetHeaderSelection still prints it.
                DateTime[] values = new DateTime[] { Entity.DataRegistrazioneDa, Entity.DataRegistrazioneA };
                parameters.Add(new DataParameter("DataRegistrazione", "DataRegistrazione", "PRDDocTeste", DataType.Date, Operator.Between, values));
            }

            UtilityGestionaleDataLayer udl = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The finished-product range filters CodArt on PRDDocTeste. The article range further
            // down filters CodArt on PRDDocRighe, so the same column name is told apart only by
            // the table argument.
            List<string> lstCodice = udl.CodBetween(Entity.ProdottoFinitoDa, Entity.ProdottoFinitoA, EntityHelper.GetStringLenFromAttribute(Entity, "ProdottoFinitoDa"), false, "MAGAnagraficaArticoli", "CodArt");
            if (lstCodice.Count > 0)
                parameters.Add(new DataParameter("CodArt", "CodArt", "PRDDocTeste", DataType.String, Operator.In, lstCodice));
            
            // Document numbers are resolved against PRDDocTeste.NumeroDocumento itself, not
            // against the article registry.
            List<string> lstCodiceDoc = udl.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), false, "PRDDocTeste", "NumeroDocumento");
            if (lstCodiceDoc.Count > 0)
                parameters.Add(new DataParameter("NumeroDocumento", "NumeroDocumento", "PRDDocTeste", DataType.String, Operator.In, lstCodiceDoc));

            // Skipped for the -1 marker. Otherwise the enum is cast to Int32 to match
            // DataType.Int.
            if (Entity.StatoOrdine != (StatoChiusuraDocumentoReport)(-1))
                parameters.Add(new DataParameter("StatoOrdine", "StatoOrdine", "PRDDocTeste", DataType.Int, Operator.Equal, (Int32)Entity.StatoOrdine));

            /*RIGHE*/
            List<string> lstArticoli = udl.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            // An empty list adds no filter on the rows.
            if (lstArticoli.Count > 0)
                parameters.Add(new DataParameter("CodArt", "CodArt", "PRDDocRighe", DataType.String, Operator.In, lstArticoli));

            // PrelievoMateriali has three states. 1 requires PrelievoWIP true and 2 requires it
            // false. Any other value, such as 0, adds neither filter.
            if (Entity.PrelievoMateriali == 1)
                parameters.Add(new DataParameter("PrelievoMateriali", "PrelievoWIP", "PRDDocTeste", DataType.Boolean, Operator.Equal, true));

            if (Entity.PrelievoMateriali == 2)
                parameters.Add(new DataParameter("PrelievoMateriali", "PrelievoWIP", "PRDDocTeste", DataType.Boolean, Operator.Equal, false));

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> lst = new List<TextItem>();

            // Any TipoStampa other than Sintetica prints "Dettagliato".
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                lst.Add(new TextItem("Sintetico", -1));
            else
                lst.Add(new TextItem("Dettagliato", -1));

            if (!string.IsNullOrWhiteSpace(Entity.ProdottoFinitoDa))
                lst.Add(new TextItem("Dal Codice: {0}", -1, Entity.ProdottoFinitoDa));

            if (!string.IsNullOrWhiteSpace(Entity.ProdottoFinitoA))
                lst.Add(new TextItem("Al Codice: {0}", -1, Entity.ProdottoFinitoA));

            // The revision is shown only when revisions are considered and the id is nonzero. An
            // id of 0 prints nothing.
            if (Entity.ConsideraRevisioni && Entity.IdRevisioneProdottoFinito != 0)
                lst.Add(new TextItem("Revisione: {0}", -1, Entity.IdRevisioneProdottoFinito.ToString()));

            // Each date bound is printed on its own, so one bound can appear in the header with no
            // matching date filter.
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
                lst.Add(new TextItem("Dalla Data:{0}", -1, TypeExtensions.ToString(Entity.DataRegistrazioneDa, CurrentUserContext.Data(UserContext.Current))));

            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                lst.Add(new TextItem("Alla Data:{0}", -1, TypeExtensions.ToString(Entity.DataRegistrazioneA, CurrentUserContext.Data(UserContext.Current))));

            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa))
                lst.Add(new TextItem("Dall' Ordine:{0}", -1, Entity.NumeroDocumentoDa));

            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
                lst.Add(new TextItem("All' Ordine:{0}", -1, Entity.NumeroDocumentoA));

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                lst.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                lst.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));

            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                lst.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));

            // At most one of the three state lines appears, and the -1 marker matches none of
            // them.
            if (Entity.StatoOrdine == StatoChiusuraDocumentoReport.Aperta)
                lst.Add(new TextItem("Ordini Aperti", -1));

            if (Entity.StatoOrdine == StatoChiusuraDocumentoReport.Parziale)
                lst.Add(new TextItem("Ordini Parziali", -1));

            if (Entity.StatoOrdine == StatoChiusuraDocumentoReport.Chiusa)
                lst.Add(new TextItem("Ordini Chiusi", -1));

            // Mirrors the filter: only 1 and 2 produce a line.
            if (Entity.PrelievoMateriali == 1)
                lst.Add(new TextItem("Prelievo Materiali", -1));

            if (Entity.PrelievoMateriali == 2)
                lst.Add(new TextItem("No Prelievo Materiali", -1));

            // The category lines only echo values. This method adds no filter for them.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                lst.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                lst.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));

            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                lst.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));

            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                lst.Add(new TextItem("Classe:{0}", -1, Entity.Classe));

            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                lst.Add(new TextItem("Natura:{0}", -1, Entity.Natura));

            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                lst.Add(new TextItem("Marca:{0}", -1, Entity.Marca));

            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                lst.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                lst.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));

            // Reparto is printed under the "Cat. Val." label.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                lst.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return lst;
        }
    }
}
