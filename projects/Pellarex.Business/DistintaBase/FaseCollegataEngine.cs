/*
 * Shows a modal list of processing phases from which the phase linked to a legame is chosen. Read
 * turns each RigaLavorazione of the parameters into a RigaFaseCollegata row and pre-selects the
 * current one.
 */
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    public class FaseCollegataEngine : Pellarex.EstroAF.Engines.ModalEngineBase
    {
        protected FaseCollegataEngine(string itemName) : base(itemName)
        {

        }

        protected FaseCollegataEntity Entity { get { return this.mEntity as FaseCollegataEntity; } }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The param must be a FaseCollegataParamEntity, otherwise parametri is null and the
            // loop throws.
            FaseCollegataParamEntity parametri = param as FaseCollegataParamEntity;
            foreach (RigaLavorazione row in parametri.RigheLavorazioni)
            {
                var riga= new RigaFaseCollegata();
                // A row is pre-selected when its Sequenza equals the legame's phase sequence. If
                // several rows share that Sequenza, all of them are marked.
                riga.IsLavorazioneSelected = parametri.SequenzaFaseLegame == row.Sequenza;
                riga.IdRiga = row.IdRiga;
                riga.TipoFase = row.TipoFase;
                riga.Sequenza = row.Sequenza;
                riga.CodiceFase = row.CodiceFase;
                riga.Descrizione = row.Descrizione;
                Entity.RigheSelezioneLavorazioni.Add(riga);
            }
            return Entity;
        }
    }
}
