/*
 * Extends the base settings with values taken from the company parameters. The number of discounts
 * and the account an anagrafica belongs to depend on whether it is a customer.
 * CreaContoAnagrafiche and NumeroSconti have protected setters, so outside code gets them only
 * through SetImpostazioni or deserialization.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Descrizione di ImpostazioniOperative.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostazioniOperative : Impostazioni
    {
        [DataMember()]
        public bool AziendaIVAPerCassa{get; set;}

        [DataMember()]
        public bool GestisciPrimeNoteInfragruppo { get; set; }

        [DataMember()]
        public bool CreaContoAnagrafiche {get;protected set;}
        
        [DataMember()]
        public int NumeroSconti{get;protected set;}

        public override void SetImpostazioni(AnagraficaEntity anagrafica, ParametriAziendaConti parametriAzienda)
        {
            // The base settings run first, so the assignments below win over anything the base
            // puts in the same members.
            base.SetImpostazioni(anagrafica, parametriAzienda);
            // Any type other than Cliente takes the else branch. The caller must therefore pass
            // ParametriAziendaVendite for customers and ParametriAziendaAcquisti for everything
            // else, or the cast throws InvalidCastException.
            if (anagrafica.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                this.NumeroSconti = ((ParametriAziendaVendite)parametriAzienda).NumeroScontiVendita;
                this.ContoAppartenenza = parametriAzienda.ContoClienti;
            }
            else
            {
                this.NumeroSconti = ((ParametriAziendaAcquisti)parametriAzienda).NumeroScontiAcquisto;
                this.ContoAppartenenza = parametriAzienda.ContoFornitori;
            }
            this.CreaContoAnagrafiche = parametriAzienda.CreaContoAnagrafiche;
        }
    }
}
