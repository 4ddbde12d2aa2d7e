/*
 * Runs the base Impostazioni setup first, then overwrites ContoAppartenenza with the company's
 * ContoClienti, so the reversed order would lose that value.
 */
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostazioniContatti : Impostazioni
    {
        public override void SetImpostazioni(AnagraficaEntity anagrafica, ParametriAziendaConti parametriAzienda)
        {
            base.SetImpostazioni(anagrafica, parametriAzienda);
            this.ContoAppartenenza = parametriAzienda.ContoClienti;
        }
    }
}
