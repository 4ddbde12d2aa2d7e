/*
 * Defines the five named states of this entity and checks its input only while it is in "Filtri":
 * the first separator must be set and differ from the other four, and all five composition
 * parameters must be set and distinct. OnIsValid runs the base checks first and adds to the same
 * list; the duplicate check is a separate virtual method returning its own list.
 */
using System;
using System.Collections.Generic;
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public partial class GenerazioneCodiciArticoloEntity
    {
        /// <summary>
        /// These strings must match exactly the values compared with CurrentState, as "Filtri" is
        /// below.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>()
            {
                "Filtri",
                "Selezione",
                "Simulazione",
                "ListaControllo",
                "Esito"
            };
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (CurrentState == "Filtri")
            {
                if (string.IsNullOrWhiteSpace(Separatore1))
                {
                    // Only the wording changes with the license: with the Magazzino module
                    // enabled, the message points to the warehouse company parameters.
                    if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.Magazzino))
                        messageList.Add(new MessageItem("E' necessario indicare il primo separatore dai parametri azienda magazzino"));
                    else
                        messageList.Add(new MessageItem("E' necessario indicare il primo separatore"));
                }
                else if (Separatore1 == Separatore2 || Separatore1 == Separatore3 || Separatore1 == Separatore4 || Separatore1 == Separatore5)
                    messageList.Add(new MessageItem("Non è possibile indicare un ulteriore separatore uguale al primo"));

                if (Parametro1 == Enum.CategorieVarianteArticolo.None || Parametro2 == Enum.CategorieVarianteArticolo.None || Parametro3 == Enum.CategorieVarianteArticolo.None || Parametro4 == Enum.CategorieVarianteArticolo.None || Parametro5 == Enum.CategorieVarianteArticolo.None)
                {
                    messageList.Add(new MessageItem("E' necessario indicare tutti i parametri di composizione del nuovo codice articolo"));
                    // Returning here skips the duplicate check, so unset parameters are not also
                    // reported as duplicates of each other.
                    return;
                }
                else
                {
                    messageList.AddRange(ControllaDuplicazioneParametriComposizioneNuovoCodiceArticolo());
                }
            }     
        }

        protected virtual MessageList ControllaDuplicazioneParametriComposizioneNuovoCodiceArticolo()
        {
            MessageList returnval = new MessageList();
            // Each parameter is compared only with those before it, so the first is never flagged;
            // values A,B,A,C,A flag the third and fifth, and five equal values give four messages.
            if (Parametro2 == Parametro1)
            {
                returnval.Add(new MessageItem("Il Secondo Parametro è duplicato", -1,"Parametro2"));
            }
            if (Parametro3 == Parametro1 || Parametro3 == Parametro2)
            {
                returnval.Add(new MessageItem("Il Terzo Parametro è duplicato", -1,"Parametro3"));
            }
            if (Parametro4 == Parametro1 || Parametro4 == Parametro2 || Parametro4 == Parametro3)
            {
                returnval.Add(new MessageItem("Il Quarto Parametro è duplicato", -1, "Parametro4"));
            }
            if (Parametro5 == Parametro1 || Parametro5 == Parametro2 || Parametro5 == Parametro3 || Parametro5 == Parametro4)
            {
                returnval.Add(new MessageItem("Il Quinto Parametro è duplicato", -1, "Parametro5"));
            }   
            return returnval;
        }
    }
}
