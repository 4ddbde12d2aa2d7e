/*
 * Manages the card for prime-note property codes, which two items share. The item name
 * ProprietaPrimeNoteDoc marks the card as belonging to document prime notes; any other name marks
 * it as belonging to accounting ones. Reading a new card sets the current fiscal year, turns
 * DuplicaParcelle on, and copies the analytic defaults when the analytics module is licensed.
 * Reading an existing card only refreshes the fiscal year. Before saving, CheckUpdate reports a
 * duplicate code as an error and an unused counter-account as a warning. PrepareUpdate then sets
 * the document flag again, so the saved record matches the item the card was opened from.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public class ProprietaPrimeNoteEngine : CardEngineBase
    {
        private bool mPnDocumento;

        protected ProprietaPrimeNoteEngine(string item) : base(item)
        {
            mPnDocumento = (item == "ProprietaPrimeNoteDoc");
        }

        protected ProprietaPrimeNoteEntity Entity
        {
            get { return (ProprietaPrimeNoteEntity)mBusinessEntity; }
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.PrimaNotaDocumento = mPnDocumento;

            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
            Entity.CodiceEsercizio = esercizio.CodiceEsercizio;
            Entity.DuplicaParcelle = true;

            ReadDefaultsAnalitici();

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
            Entity.CodiceEsercizio = esercizio.CodiceEsercizio;

            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The duplicate check runs only for new records. If a property with this code already
            // exists, the error says which kind of prime notes it belongs to, Documenti or
            // Contabili.
            if (Entity.EntityState == CardEntityState.Added)
            {
                ProprietaDocumentoContabile proprieta = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta);

                if (proprieta.IsValid)
                {
                    string targetPrimeNote;
                    if (proprieta.PrimeNoteDocumento)
                    {
                        targetPrimeNote = "Documenti";
                    }
                    else
                    {
                        targetPrimeNote = "Contabili";
                    }
                    messageList.Add(new MessageItem("Il Codice Proprietà inserito è gia stato definito per le Prime Note {0}", -1, MessageType.Error, targetPrimeNote));
                }
            }

            // The counter-account is used only when at least one of the three default types is
            // Proprieta. If none is, a warning is reported instead of an error.
            if (!string.IsNullOrWhiteSpace(Entity.Contropartita))
            {
                if (Entity.TipoContropartita != Enum.TipoDefaultContropartitaPercipiente.Proprieta &&
                    Entity.TipoContropartita2 != Enum.TipoDefaultContropartitaPercipiente.Proprieta &&
                    Entity.TipoContropartita3 != Enum.TipoDefaultContropartitaPercipiente.Proprieta)
                {
                    messageList.Add(new MessageItem("E' stato inserito il codice conto contropartita, ma non sono presenti default che utilizzano l'opzione della contropartita da proprietà. Il conto non verrà mai utilizzato", -1, MessageType.Warning));
                }
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            Entity.PrimaNotaDocumento = mPnDocumento;
        }


        /// <summary>
        /// Copies the CDC class, commessa class and default commessa causal from the company's
        /// analytic parameters, but only when the Analitica module is licensed. Otherwise these
        /// fields keep the values the base Read gave them.
        /// </summary>
        private void ReadDefaultsAnalitici()
        {
            bool gestioneAnalitica = (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica) || LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica));
            if (gestioneAnalitica)
            {
                ParametriAziendaAnalitica parametri = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
                Entity.ClasseDefaultMovimentiCDC = parametri.ClasseDefaultMovimentiCDC;
                Entity.ClasseDefaultMovimentiCom = parametri.ClasseDefaultMovimentiCom;
                Entity.CausaleAnaliticaCommessaDefault = parametri.CodCausaleComDefault;
            }
        }
    }
}
