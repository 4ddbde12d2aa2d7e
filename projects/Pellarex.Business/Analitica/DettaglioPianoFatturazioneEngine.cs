/*
 * Prepares the billing plan of a single quote line for editing. Read copies the line data from the
 * parameters and keeps only the plan rows of that quote and line. When the plan is editable and
 * has no rows, Read adds one default row covering the whole line revenue. Action adds no behaviour
 * and returns an empty result.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    public class DettaglioPianoFatturazioneEngine : ModalEngineBase
    {
        protected DettaglioPianoFatturazioneEngine(string itemName)
            : base(itemName) { }

        public DettaglioPianoFatturazioneEntity Entity => mEntity as DettaglioPianoFatturazioneEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            var p = param as DettaglioPianoFatturazioneParamEntity;

            mEntity = base.Read(param);

            Entity.RicavoRiga = p.Ricavo;
            Entity.IdPreventivo = p.IdPreventivo;
            Entity.IdRiga = p.IdRiga;
            Entity.Descrizione = p.Descrizione;
            Entity.DataPrevistaConsegna = p.DataPrevistaConsegna;
            Entity.DataRegistrazione = p.DataRegistrazione;
            Entity.AbilitaGestioneDateValidita = p.AbilitaGestioneDateValidita;
            // The passed plan may hold rows of other lines. Filtering on IdPreventivo and IdRiga,
            // which were just copied into Entity, keeps only this line's rows.
            Entity.DettaglioPianoFatturazione = new ObservableList<RigaPreventivoPianoFatturazione>(p.DettaglioPianoFatturazione
                .Where(a =>
                    a.IdPreventivo == Entity.IdPreventivo
                    && a.IdRiga == Entity.IdRiga));

            // A read-only plan stays empty. An editable one gets a starting row, so the user
            // begins from a fully planned line.
            if (Entity.DettaglioPianoFatturazione.Count == 0 && !p.IsReadOnly)
            {
                AggiungiRigaDettaglio();
            }

            return Entity;
        }

        /// <summary>
        /// Any action name yields a new, empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            return new();
        }

        /// <summary>
        /// Builds row number 1, which bills the whole line revenue (100 percent) on the expected
        /// delivery date. The row is marked Added as a new row.
        /// </summary>
        private void AggiungiRigaDettaglio()
        {
            var r = Entity.DettaglioPianoFatturazione.CreateRow();
            r.IdPreventivo = Entity.IdPreventivo;
            r.IdRiga = Entity.IdRiga;
            r.IdRigaPianoFatturazione = 1;
            r.NrRigaPianoFatturazione = 1;
            r.Descrizione = Entity.Descrizione;
            r.Importo = Entity.RicavoRiga;
            r.Percentuale = 100;
            r.DataPrevistaFatturazione = Entity.DataPrevistaConsegna;
            r.State = EntityState.Added;
            Entity.DettaglioPianoFatturazione.Add(r);
        }
    }
}
