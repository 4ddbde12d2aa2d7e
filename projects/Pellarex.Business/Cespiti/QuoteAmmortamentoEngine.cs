/*
 * Loads and recalculates the Fiscali, Finanziarie and Civilistiche amortisation quotas of one
 * asset for one Esercizio in a modal dialog. Read stores the ParametriQuoteAmmortamento, reuses
 * quota sets already carried in them and computes the missing ones through CespitiDataLayer.
 * Action then serves reload, recalculation and end-of-useful-life requests. The Leggi methods read
 * Entity.Parametri, so Read must run first, and each result wraps one computed set with empty
 * instances of the other two.
 */
namespace Pellarex.Cespiti
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using System;

    public class QuoteAmmortamentoEngine : ModalEngineBase
    {
        protected QuoteAmmortamentoEngine(string itemName) : base(itemName)
        {
        }

        protected QuoteAmmortamentoEntity Entity
        {
            get { return this.mEntity as QuoteAmmortamentoEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // param must be a ParametriQuoteAmmortamento; any other type makes the cast yield null
            // and the next line throw.
            ParametriQuoteAmmortamento baseParam = param as ParametriQuoteAmmortamento;
            Entity.Parametri = baseParam;
            Entity.Esercizio = Entity.Parametri.Esercizio;

            Esercizio vEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Parametri.Esercizio);
            // Stored before the Leggi calls, which copy AmmortamentoDefinitivo into each result.
            Entity.AmmortamentoDefinitivo = vEsercizio.AmmortamentoEffettuato;
            bool needToCreateQuote = false;

            QuoteAmmortamentoResult quoteResult = new QuoteAmmortamentoResult();
            // Only one of the fiscal or financial sets is loaded: Fiscale takes the first branch
            // and any other type takes the second. A null set in the parameters is computed here
            // and flagged for CalcolaQuotaPersa. A set already present is applied with the
            // parameters' own AmmortamentoDefinitivo.
            if (Entity.Parametri.TipoAmmortamento == Pellarex.Enum.TipoAmmortamentoFiscaleFinanziario.Fiscale)
            {
                if (Entity.Parametri.quoteFiscali == null)
                {
                    quoteResult = LeggiQuoteAmmortamentoFiscali();
                    Entity.ImpostaQuoteAmmortamentoFiscali(quoteResult.QuoteFiscali, quoteResult.AmmortamentoDefinitivo);
                    needToCreateQuote = true;
                }
                else
                {
                    Entity.SetQuoteEsercizioFiscali(Entity.Parametri.quoteFiscali, Entity.Parametri.AmmortamentoDefinitivo);
                }
                // Taken from whichever set was just applied; the Ricalcola actions later copy it
                // into AbilitaSospensione.
                Entity.AmmortamentoSospeso = Entity.QuoteFiscali.AmmortamentoSospeso;
            }
            else
            {
                if (Entity.Parametri.quoteFinanziarie == null)
                {
                    quoteResult = LeggiQuoteAmmortamentoFinanziarie();
                    Entity.ImpostaQuoteAmmortamentoFinanziarie(quoteResult.QuoteFinanziarie, quoteResult.AmmortamentoDefinitivo);
                    needToCreateQuote = true;
                }
                else
                {
                    Entity.SetQuoteEsercizioFinanziarie(Entity.Parametri.quoteFinanziarie, Entity.Parametri.AmmortamentoDefinitivo);
                }
                Entity.AmmortamentoSospeso = Entity.QuoteFinanziarie.AmmortamentoSospeso;
            }

            // Civil quotas are always loaded and never set needToCreateQuote.
            if (Entity.Parametri.quoteCivilistiche == null)
            {
                quoteResult = LeggiQuoteAmmortamentoCivilistiche();
                Entity.ImpostaQuoteAmmortamentoCivilistiche(quoteResult.QuoteCivilistiche, quoteResult.AmmortamentoDefinitivo);
            }
            else
            {
                Entity.SetQuoteEsercizioCivilistiche(Entity.Parametri.quoteCivilistiche, Entity.Parametri.AmmortamentoDefinitivo);
            }

            // Runs only when the fiscal or financial set was computed here, not when it arrived in
            // the parameters.
            if (needToCreateQuote)
                Entity.CalcolaQuotaPersa();

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            QuoteAmmortamentoFiscali qaFiscali = new QuoteAmmortamentoFiscali();
            QuoteAmmortamentoFinanziarie qaFinanziarie = new QuoteAmmortamentoFinanziarie();
            QuoteAmmortamentoCivilistiche qaCivilistiche  = new QuoteAmmortamentoCivilistiche();
            CespitiDataLayer dl = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            string codeCespite = Entity.Parametri.CodCespite;
            // These are the parameters stored by Read, so Action needs a prior Read on this
            // instance.
            short esercizio = Entity.Parametri.Esercizio;

            Esercizio vEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, esercizio);
            // Refreshed on every action, so each result carries the Esercizio's current
            // AmmortamentoEffettuato.
            Entity.AmmortamentoDefinitivo = vEsercizio.AmmortamentoEffettuato;
            Entity.Esercizio = Entity.Parametri.Esercizio;

            switch (actionName)
            {
                case "ReadFiscali":
                    return LeggiQuoteAmmortamentoFiscali();

                case "ReadFinanziarie":
                    return LeggiQuoteAmmortamentoFinanziarie();

                case "ReadCivilistiche":
                    return LeggiQuoteAmmortamentoCivilistiche();

                case "RicalcolaFiscali":
                     // A blank asset code or Esercizio 0 skips the calculation and returns all
                     // three sets empty. Recalculations pass true as the second argument, while
                     // the Leggi reads pass false.
                     if (!string.IsNullOrWhiteSpace(codeCespite) && esercizio != 0)
                    {
                        // Both flags are written into Entity.Parametri and stay set for later
                        // calls.
                        Entity.Parametri.AbilitaSospensione = Entity.AmmortamentoSospeso;
                        Entity.Parametri.DaModaleQuote = true;
                        qaFiscali = dl.CalcolaQuoteAmmortamentoFiscaleEsercizio<QuoteAmmortamentoFiscali>(Entity.Parametri, true);
                    }
                    return new QuoteAmmortamentoResult(qaFiscali, qaFinanziarie, qaCivilistiche, Entity.AmmortamentoDefinitivo);

                case "RicalcolaFinanziarie":
                    if (!string.IsNullOrWhiteSpace(codeCespite) && esercizio != 0)
                    {
                        // The financial recalculation leaves AbilitaSospensione and DaModaleQuote
                        // unchanged.
                        qaFinanziarie = dl.CalcolaQuoteAmmortamentoFinanzarioEsercizio<QuoteAmmortamentoFinanziarie>(Entity.Parametri, true);
                    }
                    return new QuoteAmmortamentoResult(qaFiscali, qaFinanziarie, qaCivilistiche, Entity.AmmortamentoDefinitivo);

                case "RicalcolaCivilistiche":
                    if (!string.IsNullOrWhiteSpace(codeCespite) && esercizio != 0)
                    {
                        Entity.Parametri.AbilitaSospensione = Entity.AmmortamentoSospeso;
                        Entity.Parametri.DaModaleQuote = true;
                        qaCivilistiche = dl.CalcolaQuoteAmmortamentoCivilisticoEsercizio<QuoteAmmortamentoCivilistiche>(Entity.Parametri, true);
                    }
                    return new QuoteAmmortamentoResult(qaFiscali, qaFinanziarie, qaCivilistiche, Entity.AmmortamentoDefinitivo);

                case "CalcolaDataFineVitaUtile":

                    // Uses NrGGEsercizio from the civil set already on the entity, so civil quotas
                    // must have been applied by Read.
                    DateTime dataFine = dl.CalcolaDataFineVitaUtile(Entity.Parametri, Entity.QuoteCivilistiche.NrGGEsercizio);
                    ResultEntity ret = new ResultEntity();
                    ret.Data.Add("DataFineVitaUtile", dataFine);
                    return ret;

                default:
                    // An unknown action name returns null rather than a ResultEntity.
                    return null;

            }
        }

        private QuoteAmmortamentoResult LeggiQuoteAmmortamentoFiscali()
        {
            QuoteAmmortamentoFiscali qaFiscali = new QuoteAmmortamentoFiscali();
            CespitiDataLayer dl = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            // A blank code or Esercizio 0 returns an empty fiscal set.
            if (!string.IsNullOrWhiteSpace(Entity.Parametri.CodCespite) && Entity.Parametri.Esercizio != 0)
            {
                qaFiscali = dl.CalcolaQuoteAmmortamentoFiscaleEsercizio<QuoteAmmortamentoFiscali>(Entity.Parametri, false);
            }
            return new QuoteAmmortamentoResult(qaFiscali, new QuoteAmmortamentoFinanziarie(), new QuoteAmmortamentoCivilistiche(), Entity.AmmortamentoDefinitivo);
        }

        private QuoteAmmortamentoResult LeggiQuoteAmmortamentoFinanziarie()
        {
            QuoteAmmortamentoFinanziarie qaFinanziarie = new QuoteAmmortamentoFinanziarie();
            CespitiDataLayer dl = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            if (!string.IsNullOrWhiteSpace(Entity.Parametri.CodCespite) && Entity.Parametri.Esercizio != 0)
            {
                qaFinanziarie = dl.CalcolaQuoteAmmortamentoFinanzarioEsercizio<QuoteAmmortamentoFinanziarie>(Entity.Parametri, false);
            }
            return new QuoteAmmortamentoResult(new QuoteAmmortamentoFiscali(),  qaFinanziarie, new QuoteAmmortamentoCivilistiche(), Entity.AmmortamentoDefinitivo);
        }

        private QuoteAmmortamentoResult LeggiQuoteAmmortamentoCivilistiche()
        {
            QuoteAmmortamentoCivilistiche qaCivilistiche = new QuoteAmmortamentoCivilistiche();
            CespitiDataLayer dl = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            if (!string.IsNullOrWhiteSpace(Entity.Parametri.CodCespite) && Entity.Parametri.Esercizio != 0)
            {
                qaCivilistiche = dl.CalcolaQuoteAmmortamentoCivilisticoEsercizio<QuoteAmmortamentoCivilistiche>(Entity.Parametri, false);
            }

            // When the Esercizio returned for the current end-of-useful-life date is valid, its
            // code becomes EsercizioFineVitaUtile; otherwise the previous value stays.
            Esercizio vEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, qaCivilistiche.DataFineVitaUtileCorrente);
            if(vEsercizio.IsValid)
            {
                Entity.EsercizioFineVitaUtile = vEsercizio.CodiceEsercizio;
            }

            return new QuoteAmmortamentoResult(new QuoteAmmortamentoFiscali(), new QuoteAmmortamentoFinanziarie(), qaCivilistiche, Entity.AmmortamentoDefinitivo);
        }
    }
}
