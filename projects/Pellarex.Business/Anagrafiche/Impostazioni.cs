/*
 * Holds an anagrafica's settings as a serializable data contract: the constructor takes the
 * account mask from the current user context, and SetImpostazioni copies the company flags.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// classe contenente i dati di impostazione di un anagrafica
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Impostazioni
    {
        public Impostazioni()
        {
            // DataContractSerializer does not run constructors, so a deserialized instance keeps
            // the serialized MaskConto instead of this value.
            MaskConto = CurrentUserContext.MaskConto(UserContext.Current);               
        }

        [DataMember]
        public bool IdAnagraficaManuale { get; protected set; }
        [DataMember]
        public bool UtilizzaFormattazioneCampiTelefonici { get; protected set; }
        [DataMember]
        public bool ControlloCodiceFiscaleBloccante { get; protected set; }
        [DataMember]
        public string ContoAppartenenza { get; protected set; }
        [DataMember]
        public string MaskConto { get; protected set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; protected set; }

        public virtual void SetImpostazioni(AnagraficaEntity anagrafica, ParametriAziendaConti parametriAzienda)
        {
            IdAnagraficaManuale = parametriAzienda.IdAnagraficaManuale;
            ControlloCodiceFiscaleBloccante = parametriAzienda.ControlloCodiceFiscaleBloccante;
            // The direct cast needs the argument to be a ParametriAzienda at runtime; otherwise
            // InvalidCastException is thrown and the phone-format flag below is not copied.
            AbilitaGestioneDateValidita = ((ParametriAzienda)parametriAzienda).AbilitaGestioneDateValidita;
            UtilizzaFormattazioneCampiTelefonici = parametriAzienda.UtilizzaFormattazioneCampiTelefonici;
        }
    }
}
