/*
 * Builds the customer-order reports that share this engine, told apart by mItemName. Read ticks
 * every row category. GetRecordSelections turns the entity's filters into selection parameters on
 * document rows and headers. GetHeaderSelection writes a readable line for each active filter.
 * GetFormulas adds report formulas, including the user's agent flag. The Entity property casts
 * mEntity, and for some item names the code casts it further to a more specific entity, so the
 * item name and the entity type must match.
 */
using System;
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Tabelle;
using Pellarex.Operativi;
using Pellarex.EstroAF.Factories;
namespace Pellarex.Vendite
{
    public class StampeOrdiniClientiEngine : CategorieArticoliRptEngine
    {
        protected StampeOrdiniClientiEngine(string itemName) : base(itemName) { }

        #region Protected Properties

        protected StampeOrdiniClientiEntity Entity => mEntity as StampeOrdiniClientiEntity;

        #endregion Protected Properties

        #region Protected Methods




        /// <summary>
        /// After the base read, the four row-category flags and DescrizioneDocumento are set to
        /// true, whatever was loaded.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            Entity.Articoli = true;
            Entity.Servizi = true;
            Entity.Omaggi = true;
            Entity.Lavorazioni = true;
            Entity.DescrizioneDocumento = true;
            return Entity;
        }


        protected override DataParameters GetRecordSelections()
        {
            DataParameters li_Result;
            li_Result = base.GetRecordSelections();
            //Rimuovo alcuni tipi di riga che di solito non interessano
            li_Result.Add(new DataParameter("TipoRiga", "TipoRiga", "ATTDocRighe", DataType.Int, Operator.NotEqual, Entity.TipoRiga));

            // Only these two reports read a StatoDocumento. The cast goes through object because
            // the typed Entity property is of another class. It fails at run time if mEntity holds
            // a different entity type.
            if ((mItemName == "RptOrdiniCliente") || (mItemName == "RptAnaDataConsConfPerCli"))
            {
                int lint_StatoDocumento;
                if (mItemName == "RptOrdiniCliente")
                {
                    lint_StatoDocumento = ((StampeOrdiniClientiSituazioneOrdiniEntity)(object)this.Entity).StatoDocumento;
                }
                else
                {
                    lint_StatoDocumento = ((StampeOrdiniClientiAnalisiDataConsegnaEntity)(object)this.Entity).StatoDocumento;
                }
                // A value of 2 adds no filter. A value of 1 keeps only headers whose StatoChiusura
                // equals Aperto. A value of 0 keeps all the others. Any other value also adds no
                // filter.
                switch (lint_StatoDocumento)
                {
                    case 2: //tutti
                        break;
                    case 1: // Aperti
                        li_Result.Add(new DataParameter("StatoChiusura", "StatoChiusura", "ATTDocTeste", DataType.Int, Operator.Equal, StatoChiusuraDocumento.Aperto));
                        break;
                    case 0: //Chiusi
                        li_Result.Add(new DataParameter("StatoChiusura", "StatoChiusura", "ATTDocTeste", DataType.Int, Operator.NotEqual, StatoChiusuraDocumento.Aperto));
                        break;
                }
            }

            // CodBetween is given the article range, the field length read from the attribute on
            // ArticoloDa, and the MAGAnagraficaArticoli table with its CodArt column. A Between
            // filter on the row CodArt is added only when it returns at least one code.
            IList<string> lstr_Codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute((AbstractBindableEntity)this.Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            if (lstr_Codici.Count > 0)
            {
                li_Result.Add(new DataParameter("CodArt", "CodArt", "ATTDocRighe", DataType.String, Operator.Between, lstr_Codici));
            }

            return li_Result;
        }
        /// <summary>
        /// Each header line holds a format text, -1 and the values for its placeholders. Blank or
        /// zero filters add no line.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> lltxt_Result = base.GetHeaderSelection();
            FormatInfo lform_Data = CurrentUserContext.Data(UserContext.Current);
            if (!string.IsNullOrWhiteSpace(Entity.ClasseOrdine))
            {
                lltxt_Result.Add(new TextItem("Classe Ordine {0}", -1, new string[] { Entity.ClasseOrdine }));
            }
            // A zero StatoOrdine adds nothing. Otherwise the description is looked up and shown
            // only when the lookup is valid.
            if (Entity.StatoOrdine != 0)
            {
                StatoOrdine statoOrdine = AlbeTorTabelle.GetStatoOrdine(this.AlbeTor, (int)Entity.StatoOrdine);
                if (statoOrdine.IsValid)
                {
                    lltxt_Result.Add(new TextItem("Stato Ordine {0}", -1, new string[] { statoOrdine.Descrizione }));
                }
            }
            // When both bounds are set, one combined line is written. With only one bound, a
            // single "from" or "to" line is written for it.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa) && !string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                lltxt_Result.Add(new TextItem("Dall'articolo {0} all'articolo {1}", -1, new string[] { Entity.ArticoloDa, Entity.ArticoloA }));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                {
                    lltxt_Result.Add(new TextItem("Dall'articolo {0} ", -1, new string[] { Entity.ArticoloDa }));
                }
                if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                {
                    lltxt_Result.Add(new TextItem("All'articolo {0} ", -1, new string[] { Entity.ArticoloA }));
                }
            }
            if (Entity.Articoli)
            {
                lltxt_Result.Add(new TextItem("Articoli ", -1));
            }
            if (Entity.Servizi)
            {
                lltxt_Result.Add(new TextItem("Servizi", -1));
            }
            if (Entity.Omaggi)
            {
                lltxt_Result.Add(new TextItem("Omaggi ", -1));
            }
            if (Entity.Lavorazioni)
            {
                lltxt_Result.Add(new TextItem("Lavorazioni ", -1));
            }

            // A non-zero IdAnagrafica is looked up, and the customer's RagioneSociale is shown in
            // the header.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica lana_Anagrafica = AlbeTorCommon.GetAnagrafica(this.AlbeTor, Entity.IdAnagrafica);
                lltxt_Result.Add(new TextItem("Cliente {0} ", -1, new string[] { lana_Anagrafica.RagioneSociale }));

            }
            // Only the late-delivery entity has DataControllo. A date that DBHelper.IsNullDate
            // treats as null is left out.
            if ((object)this.Entity is StampeOrdiniClientiRitardoConsegneEntity)
            {
                if (!DBHelper.IsNullDate(((StampeOrdiniClientiRitardoConsegneEntity)(object)this.Entity).DataControllo))
                {
                    lltxt_Result.Add(new TextItem("Data Controllo {0} ", -1, new string[] { ((StampeOrdiniClientiRitardoConsegneEntity)(object)this.Entity).DataControllo.ToString(lform_Data) }));
                }
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                lltxt_Result.Add(new TextItem("Cat. Merceologica:{0}", -1, new string[] { Entity.CategoriaMerceologica }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                lltxt_Result.Add(new TextItem("Cat. Statistica:{0}", -1, new string[] { Entity.CategoriaStatistica }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                lltxt_Result.Add(new TextItem("Famiglia:{0}", -1, new string[] { Entity.Famiglia }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                lltxt_Result.Add(new TextItem("Classe:{0}", -1, new string[] { Entity.Classe }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                lltxt_Result.Add(new TextItem("Natura:{0}", -1, new string[] { Entity.Natura }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                lltxt_Result.Add(new TextItem("Marca:{0}", -1, new string[] { Entity.Marca }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                lltxt_Result.Add(new TextItem("Modello:{0}", -1, new string[] { Entity.Modello }));
            }
            return lltxt_Result;
        }
        protected override DataParameters GetFormulas()
        {

            DataParameters li_Result = base.GetFormulas();

            ParametriAziendaVendite lpar_Azienda = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);

            // The six listed order reports get no CastellettoIva formula. Every other item name
            // gets the company's VisualizzaCastellettoIva setting.
            switch (mItemName)
            {
                case "RptPrevConsClienti":
                case "RptArtDaConsegnare":
                case "RptArtDaConsegnareACliente":
                case "RptConsegnaArtCliente":
                case "RptAnaDataConsConfPerCli":
                case "RptOrdiniCliente":
                    break;
                default:
                    li_Result.Add(new DataParameter("CastellettoIva", DataType.Boolean, lpar_Azienda.VisualizzaCastellettoIva));
                    break;
            }
            // Utente and UtenteNoAgenti are added for every item name, so each print runs the
            // count query in UtenteNoAgenti.
            li_Result.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
            li_Result.Add(new DataParameter("UtenteNoAgenti", DataType.Boolean, UtenteNoAgenti()));
            return li_Result;
        }

        /// <summary>
        /// Queries ATTUtentiAgentiTesta for the current user's login and returns true when the
        /// count is zero. Because it is protected, subclasses can call it.
        /// </summary>
        protected bool UtenteNoAgenti()
        {
            DataDB ldtb_DB = DataDBFactory.DBCreate();
            string lstr_Select = "SELECT COUNT(*) FROM ATTUtentiAgentiTesta WHERE UtenteLogin = @Utente";
            DataParameters ldtpa_Param = new DataParameters();
            ldtpa_Param.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
            int uteinautotorizzato = ldtb_DB.ExecuteScalar<int>(lstr_Select, ldtpa_Param);
            return uteinautotorizzato == 0; ;
        }
        #endregion Protected Methods
    }

}
