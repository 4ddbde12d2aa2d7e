/*
 * Builds the filters, formula values and header text for a report of delivered goods, on top of
 * the shared delivered/received engine. Each override calls its base first and then adds entries
 * driven by the entity's fields. The three overrides share mSelezione. GetRecordSelections and
 * GetFormulas append description lines to it, and GetHeaderSelection appends the base header after
 * them and returns that same list, so the header only shows those lines if the other two ran
 * first.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public class ConsegnatoEngine : ConsegnatoRicevutoEngine
    {
        /// <summary>
        /// Header description lines collected across the overrides; GetHeaderSelection returns this
        /// same instance.
        /// </summary>
        private List<TextItem> mSelezione = new List<TextItem>();
        protected ConsegnatoEngine(String itemName) : base(itemName)
        {
        }

        protected ConsegnatoEntity Entity
        {
            get { return mEntity as ConsegnatoEntity; }
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters selection = base.GetRecordSelections();
            // NonEmesso and Emesso filter on the Emesso flag of ATTDocTeste. Tutti adds no filter,
            // only a header line, so both states are included.
            switch (Entity.StatoEmissione)
            {
                case StatoEmissioneRicevutoDocumento.NonEmesso:
                    selection.Add(new DataParameter("Emesso", "Emesso", "ATTDocTeste", DataType.Boolean, Operator.Equal, false));
                    mSelezione.Add(new TextItem("Non Emessi."));
                    break;
                case StatoEmissioneRicevutoDocumento.Emesso:
                    selection.Add(new DataParameter("Emesso", "Emesso", "ATTDocTeste", DataType.Boolean, Operator.Equal, true));
                    mSelezione.Add(new TextItem("Emessi."));
                    break;
                case StatoEmissioneRicevutoDocumento.Tutti:
                    mSelezione.Add(new TextItem("Emessi/Non Emessi."));
                    break;
            }
            return ImpostaNomiTabelle(selection);
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();
            // Address parameters are added only when the shipping address comes from the entity's
            // own fields, and whitespace-only values are skipped. Parameter values are
            // upper-cased, while the header shows address and city as entered and country and
            // province upper-cased.
            if (Entity.IndirizzoSpedizioneMerce == IndirizzoBloccaMax250.Maschera_Anagrafica)
            {
                if (!String.IsNullOrWhiteSpace(Entity.Indirizzo))
                {
                    parameters.Add(new DataParameter("IndirizzoInserito", DataType.String, Entity.Indirizzo.ToUpper()));
                    mSelezione.Add(new TextItem("Indirizzo: {0} ", -1, Entity.Indirizzo));
                }
                if (!String.IsNullOrWhiteSpace(Entity.Citta))
                {
                    parameters.Add(new DataParameter("CittaInserita", DataType.String, Entity.Citta.ToUpper()));
                    mSelezione.Add(new TextItem("Città: {0} ", -1, Entity.Citta));
                }
                if (!String.IsNullOrWhiteSpace(Entity.Nazione))
                {
                    parameters.Add(new DataParameter("NazioneInserita", DataType.String, Entity.Nazione.ToUpper()));
                    mSelezione.Add(new TextItem("Nazione: {0} ", -1, Entity.Nazione.ToUpper()));
                }
                if (!String.IsNullOrWhiteSpace(Entity.Provincia))
                {
                    parameters.Add(new DataParameter("ProvinciaInserita", DataType.String, Entity.Provincia.ToUpper()));
                    mSelezione.Add(new TextItem("Provincia: {0} ", -1, Entity.Provincia.ToUpper()));
                }
            }
            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            mSelezione.AddRange(base.GetHeaderSelection());
            Anagrafica anagrafica = null;
            // An id of 0 means no customer is selected, so no lookup is done. Agente is resolved
            // through the same registry lookup by id.
            if (Entity.IdAnagrafica != 0)
            {
                anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                mSelezione.Add(new TextItem("Cliente: {0} ", -1, anagrafica.RagioneSociale));
            }
            if (Entity.Agente != 0)
            {
                anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.Agente);
                mSelezione.Add(new TextItem("Agente: {0} ", -1, anagrafica.RagioneSociale));
            }

            return mSelezione;
        }
    }
}
