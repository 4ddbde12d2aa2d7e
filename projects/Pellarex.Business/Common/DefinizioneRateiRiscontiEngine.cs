/*
 * Prepares the accruals and deferrals modal from either of two parameter types, one from an
 * accounting entry (prima nota) and one from a document row. Read stores both casts of param on
 * the Entity. For a document row it completes the parameters with the counterpart account's
 * chart-of-accounts entry. InizializzaModale then builds the rows and the initial total and calls
 * SetTotali.
 */
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class DefinizioneRateiRiscontiEngine : ModalEngineBase
    {
        protected DefinizioneRateiRiscontiEngine(string itemName) : base(itemName) { }

        protected DefinizioneRateiRiscontiEntity Entity { get { return (mEntity as DefinizioneRateiRiscontiEntity); } }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // param is cast to both types with as, so only the one matching its runtime type is
            // non-null; Entity.ModaleDaPrimaNota then chooses the branch.
            Entity.ParametriDaPrimaNota = param as ParametriDefinizioneRateiRisconti;
            Entity.ParametriDaRigaDoc = param as ParametriDefinizioneRateiRiscontiDoc;

            if (!Entity.ModaleDaPrimaNota)
            {
                // This runs before InizializzaModale, so the document-row parameters already hold
                // the account data when a row is built from them.
                Entity.ParametriDaRigaDoc.CompletaDati(
                    AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.ParametriDaRigaDoc.ParametriRigaDocumentoDefault.CodContoContropartita)
                );
            }

            InizializzaModale();

            return Entity;
        }

        private void InizializzaModale()
        {
            List<RigaDefinizioneRateiRisconti> righeDefinizioneRateiRisconti = new List<RigaDefinizioneRateiRisconti>();
            if (Entity.ModaleDaPrimaNota)
            {
                // In caso di modale da prima nota esegue il calcolo delle
                // righe di definizione rateo/risconto sulla base dei parametri di contabilizzazione
                if (Entity.ParametriDaPrimaNota.RigheDefinizioneRateiRisconti != null)
                {
                    righeDefinizioneRateiRisconti = Entity.ParametriDaPrimaNota.RigheDefinizioneRateiRisconti;
                }
                else {
                    righeDefinizioneRateiRisconti = Entity.ParametriDaPrimaNota.CalcolaDefinizioneRateiRisconti();
                }
                    

                // Imposta il totale della colonna Iniziale sulla base dei parametri da prima nota
                Entity.TotaleIniziale = Entity.ParametriDaPrimaNota.ParametriRigheContabiliDefault.Sum(r => r.ImportoVB);
            }
            else
            {
                // Aggiunge un eventuale riga di definizione rateo/risconto sulla base dei parametri ricevuti da riga documento
                if (Entity.ParametriDaRigaDoc.RigaDefinizioneRateoRisconto != null)
                {
                    // A row already passed in wins over GeneraRiga; with neither, the list stays
                    // empty and only TotaleIniziale is set.
                    righeDefinizioneRateiRisconti.Add(Entity.ParametriDaRigaDoc.RigaDefinizioneRateoRisconto);
                }
                else if(Entity.ParametriDaRigaDoc.GeneraRiga)
                {
                    righeDefinizioneRateiRisconti.Add(Entity.ParametriDaRigaDoc.CalcolaDefinizioneRateoRisconto());
                }

                Entity.TotaleIniziale = Entity.ParametriDaRigaDoc.ParametriRigaDocumentoDefault.ImportoVB;
            }
            Entity.RigheDefinizioneRateiRisconti = new ObservableList<RigaDefinizioneRateiRisconti>(righeDefinizioneRateiRisconti);
            // SetTotali runs last, once the rows and TotaleIniziale are both in place.
            Entity.SetTotali();
        }
    }
}
