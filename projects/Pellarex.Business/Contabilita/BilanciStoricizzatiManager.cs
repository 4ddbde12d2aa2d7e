using Pellarex.EstroAF;
using System;
using System.Linq;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Gestore della videata "BilanciStoricizzati".
    /// </summary>
    public class BilanciStoricizzatiManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        #region costruttori
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        public BilanciStoricizzatiManager()
        {

        }

        #endregion

        /// <summary>
        /// Ottiene l'entity di tipo BilanciStoricizzatiEntity.
        /// </summary>
        public BilanciStoricizzatiEntity Entity
        =>  mEntity as BilanciStoricizzatiEntity;

        /// <summary>
        /// Riferimento al datagrid Griglia
        /// </summary>
        public GridControlDescriptor RigheBilanciStoricizzati { get; protected set; }


        /// <summary>
        /// Gestione eventi sulla griglia
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            RigaBilancioStoricizzato riga = e.CurrentItem as RigaBilancioStoricizzato;
            //Flag per indicare il saldo da aggiornare nelle macro-voci a monte
            switch (e.Property)
            {
                case (nameof(RigaBilancioStoricizzato.Saldo1)):
                    // Only the change is sent up the hierarchy. For example, if Saldo1 goes from
                    // 100 to 150, 50 is added to the parent totals.
                    decimal deltaSaldo1 = riga.Saldo1 - (decimal)e.OldValue;
                    // Parent totals are updated inside RunWithoutNotification. If their changes
                    // raised this handler again, the delta would be applied a second time up the
                    // chain.
                    RunWithoutNotification(() => { AggiornaSaldi(riga.IdRigaTotale, deltaSaldo1, true, riga.TipoOperazione); });
                    break;
                case (nameof(RigaBilancioStoricizzato.Saldo2)):
                    decimal deltaSaldo2 = riga.Saldo2 - (decimal)e.OldValue;
                    RunWithoutNotification(() => { AggiornaSaldi(riga.IdRigaTotale, deltaSaldo2, false, riga.TipoOperazione); });
                    break;
                default:
                    break;
            }
        }
        protected override bool OnAllowAction(string action)
        {
            // Archived balance sheets can only be edited here. New rows cannot be inserted or
            // duplicated.
            if (action == ActionCommand.Insert ||
                action == ActionCommand.Duplicate)
                return false;

            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Funzione ricorsiva per l'aggiornamento dei saldi
        /// </summary>
        private void AggiornaSaldi(int idRigaTotale, Decimal delta, bool aggiornaSaldo1, short tipoOperazioneEffettuata)
        {
            // The parent total is looked up by IdRiga. If there is no match, the propagation stops
            // at this level.
            RigaBilancioStoricizzato totale = Entity.RigheBilanciStoricizzati.Where(a => a.IdRiga == idRigaTotale).FirstOrDefault();
            if (totale != null)
            {
                if (aggiornaSaldo1)
                {
                    // The sign decides whether the change adds to or subtracts from the total. A
                    // delta of 50 with TipoOperazione -1 lowers the total by 50.
                    totale.Saldo1 += delta * tipoOperazioneEffettuata; // tipoOperazioneEffettuata positiva o negativa a seconda della relazione con l'eventuale totale parte superiore
                }
                else
                {
                    totale.Saldo2 += delta * tipoOperazioneEffettuata;// tipoOperazioneEffettuata positiva o negativa a seconda della relazione con l'eventuale totale parte superiore
                }
                //se la macro-voce non è di primo livello: aggiorno il suo valore e cerco il suo padre nella prossima chiamata ricorsiva
                if (totale.IdRigaTotale != 0)
                {
                    // se la voce aritmeticamente era negativa nel passaggio a monte vado a sommare
                    if (tipoOperazioneEffettuata == -1)
                    {
                        // With a -1 sign, the next level gets -1 combined with the parent's own
                        // TipoOperazione. The unsigned delta is always forwarded.
                        AggiornaSaldi(totale.IdRigaTotale, delta, aggiornaSaldo1, (short)(tipoOperazioneEffettuata * totale.TipoOperazione));
                    }
                    else //se la voce aritmeticamente era positiva nel passaggio a monte vado a mantenere il segno del precedente
                    {
                        // With a positive sign, the parent's own TipoOperazione decides how the
                        // grandparent changes. For example, delta 50 and parent sign -1 lower the
                        // grandparent by 50.
                        AggiornaSaldi(totale.IdRigaTotale, delta, aggiornaSaldo1, totale.TipoOperazione);
                    }
                }
            }
        }
    }
}
