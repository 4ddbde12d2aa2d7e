/*
 * Reads a cost-center card and records in SottoCdcMovimentati, for each of its sub-centers,
 * whether movements already use it. The check is made per sub-center code together with the
 * cost-center code.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine
    /// API_HIDE_MEMBER
    public class CentriDiCostoEngine : CardEngineBase
    {
        protected CentriDiCostoEngine(string item) : base(item)
        {
        }

        protected CentriDiCostoEntity Entity => (CentriDiCostoEntity)mBusinessEntity;

        protected override AbstractCardEntity Read(object? pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            //verifica se i sottocentri sono movimentati
            GetSottoCdcMovimentati();

            return Entity!;
        }

        private void GetSottoCdcMovimentati()
        {
            MovimentiAnaliticiDataLayer dl = CreateDataLayer<MovimentiAnaliticiDataLayer>("MovimentiAnaliticiDataLayer");

            foreach (RigaSottocentro riga in Entity!.RigheSottocentri!)
            {
                // Codes already in the dictionary are not looked up again, so a repeated
                // sub-center code is checked once and Add gets no duplicate key.
                if (!Entity.SottoCdcMovimentati!.ContainsKey(riga.CodSottoCdc))
                {
                    Entity.SottoCdcMovimentati!.Add(riga.CodSottoCdc, dl.CheckSottocentroMovimentato(riga.CodSottoCdc, Entity.CodiceCdc));
                }
            }
        }
    } // class
} //namespace
