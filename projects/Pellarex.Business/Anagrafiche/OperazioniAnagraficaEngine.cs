/*
 * Opens the record-operations dialog and decides whether the account in the parameters may be
 * deleted. CancellaConto is true only when AnagraficheDataLayer.ContoCancellabile returns no rows
 * for that account and record.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.Anagrafiche
{
    public class OperazioniAnagraficaEngine : ModalEngineBase
    {
        protected OperazioniAnagraficaEngine(string itemName) : base(itemName)
        {
        }

        OperazioniAnagraficaEntity Entity
        {
            get { return mEntity as OperazioniAnagraficaEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

            var em=((OperazioniAnagraficaParamEntity)param);

            DataTable dt=dl.ContoCancellabile(em.Conto, em.IdAnagrafica);

            Entity.CancellaConto = dt.Rows.Count == 0;

            return Entity;
        }
    }
}
