/*
 * Purchase receipt engine. After the base reads the parameters, it turns off the free-goods
 * article flag. The header gains a supplier line when a supplier is selected.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class RicevutoEngine : ConsegnatoRicevutoEngine
    {
        List<TextItem> mSelezione = new List<TextItem>();

        protected RicevutoEngine(string itemName) : base(itemName)
        {
        }

        protected RicevutoEntity Entity
        {
            get { return mEntity as RicevutoEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is stored in mEntity first so that Entity can cast it.
            // TipoArticoloOmaggio is then forced to false, whatever was read.
            mEntity = base.Read(param);
            Entity.TipoArticoloOmaggio = false;
            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Lines go into the instance field list rather than a new list, and that same list
            // object is returned.
            mSelezione.AddRange(base.GetHeaderSelection());
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                mSelezione.Add(new TextItem("Fornitore: {0} ", -1, anagrafica.RagioneSociale));
            }

            return mSelezione;
        }
    }
}
