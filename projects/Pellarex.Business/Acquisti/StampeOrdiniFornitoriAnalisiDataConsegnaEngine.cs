/*
 * Extends the dated supplier order print with a document number range and requested delivery
 * dates. GetRecordSelections adds an In condition on NumeroDocumento, built from the codes that
 * CodBetween finds between the two bounds. The open/closed filter for this report is applied in
 * StampeOrdiniFornitoriEngine, which casts to this entity when the item name is
 * "RptAnaDataConsConfPerFor". GetHeaderSelection appends lines after the base ones: row state,
 * document state, requested delivery dates, then document numbers.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriAnalisiDataConsegnaEngine : StampeOrdiniFornitoriDateEngine
    {
        protected StampeOrdiniFornitoriAnalisiDataConsegnaEngine(string itemName) : base(itemName)
        {
        }

        protected StampeOrdiniFornitoriAnalisiDataConsegnaEntity Entity
        {
            get { return mEntity as StampeOrdiniFornitoriAnalisiDataConsegnaEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            var selezioni = base.GetRecordSelections();
            // CodBetween receives both bounds, the string length read from NumeroDocumentoDa's
            // attribute, false, and the table and column to search. It returns the list of
            // matching codes.
            List<string> codici = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, Entity.GetStringLenFromAttribute(nameof(Entity.NumeroDocumentoDa)), false, "PASDocTeste", "NumeroDocumento");
            // An empty list adds no condition, so the report is then not limited by document
            // number.
            if (codici.Count > 0)
            {
                selezioni.Add(new DataParameter("NumeroDocumento", "NumeroDocumento", "PASDocTeste", DataType.String, Operator.In, codici));
            }

            return selezioni;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selezione = base.GetHeaderSelection();
            // formato is taken from the current user context and passed to ToString for each date
            // printed below.
            var formato = CurrentUserContext.Data(UserContext.Current);
            // Values outside 0 to 3 add no row-state line.
            switch (Entity.StatoRigaOrdine)
            {
                case 0: //tutti
                    selezione.Add(new TextItem("Stato RigaOrdine: Tutti", -1));
                    break;
                case 1: //solo le righe completamente da evadere
                    selezione.Add(new TextItem("Stato RigaOrdine: solo le righe completamente da evadere", -1));
                    break;
                case 2: //solo le righe parzialmente evase
                    selezione.Add(new TextItem("Stato RigaOrdine: solo le righe parzialmente evase", -1));
                    break;
                case 3: //solo le righe da evadere
                    selezione.Add(new TextItem("Stato RigaOrdine: solo le righe da evadere", -1));
                    break;
            }
            // These labels match the StatoDocumento filter in StampeOrdiniFornitoriEngine: 0 keeps
            // open documents, 1 keeps closed ones, and 2 adds no filter. Any other value adds no
            // line.
            switch (Entity.StatoDocumento)
            {
                case 0:
                    selezione.Add(new TextItem("Stato Documento: Aperti", -1));    
                    break;
                case 1:
                    selezione.Add(new TextItem("Stato Documento: Chiusi", -1));
                    break;
                case 2:
                    selezione.Add(new TextItem("Stato Documento: Tutti", -1));
                    break;
            }

            // With both dates set, one "Dal ... Al" line is printed. With only one set, the else
            // branch prints that bound alone. With neither set, nothing is added.
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaDa) && !DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaA))
            {
                selezione.Add(new TextItem("Data Presunta Consegna Richiesta Dal {0} Al {1}", -1, Entity.DataPresuntaConsegnaRichiestaDa.ToString(formato), Entity.DataPresuntaConsegnaRichiestaA.ToString(formato)));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaDa))
                {
                    selezione.Add(new TextItem("Data Presunta Consegna Richiesta Dal {0} ", -1, Entity.DataPresuntaConsegnaRichiestaDa.ToString(formato)));
                }
                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaA))
                {
                    selezione.Add(new TextItem("Data Presunta Consegna Richiesta Al {0} ", -1, Entity.DataPresuntaConsegnaRichiestaA.ToString(formato)));
                }
            }
            // Document numbers follow the same pattern, with blank or whitespace counting as
            // unset. For example, NumeroDocumentoDa alone prints only the "Dal" line.
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa) && !string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
            {
                selezione.Add(new TextItem("Dal Numero Documento {0} al Numero Documento {1}", -1, Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa))
                {
                    selezione.Add(new TextItem("Dal Numero Documento {0} ", -1, Entity.NumeroDocumentoDa));
                }
                if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
                {
                    selezione.Add(new TextItem("Al Numero Documento {0} ", -1, Entity.NumeroDocumentoA));
                }
            }
            return selezione;
        }
    }
}
