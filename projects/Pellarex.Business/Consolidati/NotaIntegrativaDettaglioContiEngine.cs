/*
 * Builds the modal entity from the parameters passed in, with no database access: Read keeps the
 * parameter object on the entity and copies its account rows into a sorted list.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Linq;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    public class NotaIntegrativaDettaglioContiEngine : ModalEngineBase
    {
        protected NotaIntegrativaDettaglioContiEntity Entity
        {
            get { return mEntity as NotaIntegrativaDettaglioContiEntity; }
        }

        /// <summary>
        /// Costruttore di default
        /// </summary>
        /// <param name="itemName">Nome del servizio</param>
        protected NotaIntegrativaDettaglioContiEngine(string itemName) : base(itemName)
        {
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var par = param as ParametriNotaIntegrativaDettaglioConti;

            Entity.ParametriGenerazioneConti = par;

            // Rows are sorted by NrConto, so accounts 30, 10, 20 come out as 10, 20, 30. They go
            // into a new ObservableList, so adding or removing rows there leaves par.DettagliConti
            // unchanged.
            Entity.RigheNotaIntegrativaDettaglioConti = new ObservableList<RigaNotaIntegrativaTabelleConti>(par.DettagliConti.OrderBy(a => a.NrConto).ToList());

            return Entity;
        }
    }

}
