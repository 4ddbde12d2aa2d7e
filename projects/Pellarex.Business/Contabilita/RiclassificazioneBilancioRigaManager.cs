/*
 * Drives the editor for one row of a reclassified balance sheet. On load it locks the section and
 * description as the row's position and mode require, then sets which controls are editable from
 * the row's format. When the format changes it recomputes that, and clears the values of fields
 * that became read-only so no stale data stays on the row. Ok is validated by the entity's own
 * check, and on success the edited row becomes the dialog result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Linq;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioRigaManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public ComboControlDescriptor Sezione
        {
            get;
            protected set;
        }
        public ComboControlDescriptor TipoOperazione
        {
            get;
            protected set;
        }
        public TextControlDescriptor TassonomiaXBRL
        {
            get;
            protected set;
        }
        public ControlDescriptor RigaSenzaValori
        {
            get;
            protected set;
        }
        public TextControlDescriptor EsercizioPrecedente
        {
            get;
            protected set;
        }
        public TextControlDescriptor EsercizioCorrente
        {
            get;
            protected set;
        }
        public ControlDescriptor Descrizione
        {
            get;
            protected set;
        }
        public RadiolistControlDescriptor Formato
        {
            get;
            protected set;
        }
        public RiclassificazioneBilancioRigaEntity Entity => mEntity as RiclassificazioneBilancioRigaEntity;

        public RiclassificazioneBilancioRigaManager() : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            
            // Inizializzazione del comando di chiamata
            mServerCommand = CreateCommand<ModalCommand>();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The section is locked for a main node and for any row with a parent (IdRigaPadre not
            // 0), so only top-level rows of other types can change it.
            Sezione.IsReadOnly = Entity.Tipo == Enum.TipoBilancioRiclassificato.NodoPrincipale || ( Entity.Tipo != Enum.TipoBilancioRiclassificato.NodoPrincipale &&   Entity.Riga.IdRigaPadre != 0);
            // The description is editable only when a node is being added.
            Descrizione.IsReadOnly = !Entity.AddNode;
            GestisciAbilitazioneControlli();
        }

        #region Overrides
        protected override MessageList OnBeforeAction(string action)
        {
            if(action == "Ok")
            {
                // The entity fills the list with its validation messages; when there are none,
                // null is returned instead of an empty list.
                MessageList list = new MessageList();
                Entity.EseguiOnIsValid(list);
                if (list.Count() == 0)
                    return null;
                return list;
            }
            else
            {
                return base.OnBeforeAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // The row object itself, with all edits applied, is handed back as the result.
                    Entity.Result = Entity.Riga;
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.Property)
            {
                case "Formato":
                    // Control states must be recomputed first, because the checks below read the
                    // new IsReadOnly flags.
                    GestisciAbilitazioneControlli();
                    //in entity non avendo modificato i dati non avverrebbe il refresh, quindi devo agire anche diretto 
                    //sul segno di lettura dopo aver assegnato gli highlighted e read only 
                    if(TipoOperazione.IsReadOnly)
                    {
                        Entity.Riga.TipoOperazione = Enum.Segno.Nessuno;
                    }
                    if (TassonomiaXBRL.IsReadOnly)
                    {
                        Entity.Riga.TassonomiaXBRL = string.Empty;
                    }
                    // A format that cannot be a no-value row gets both year cells cleared, with
                    // summing and display reset to SommaConti and VisualizzaFormulaMatematica.
                    if (RigaSenzaValori.IsReadOnly)
                    {
                        Entity.Riga.CellaEsercizioCorrente = string.Empty;
                        Entity.Riga.CellaEsercizioPrecedente = string.Empty;
                        Entity.Riga.SommaConti = Enum.TipoBilancioRiclassificatoSommaConto.SommaConti;
                        Entity.Riga.Visualizza = Enum.TipoBilancioRiclassificatoVisualizza.VisualizzaFormulaMatematica;
                    }
                    break;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Sets each control's read-only state from Riga.Formato. The sign is editable for Conti,
        /// Calcolo and ContiStatici. The XBRL taxonomy is locked only for CalcoloRicorsivo and
        /// Titolo. The current-year cell is editable for those three formats plus Formula. The
        /// previous-year cell also needs a comparative balance sheet. The no-value option is
        /// editable for Conti and ContiStatici. For example, Formula with Comparato true leaves
        /// sign and no-value locked but keeps both year cells and XBRL editable.
        /// </summary>
        private void GestisciAbilitazioneControlli()
        {
            //nel caso sia selezionata una riga con conti, di cui l'aggregato è il padre, il tipo riga può solo essere della stesa tipologia 
            if(Entity.Riga.Formato == Enum.TipoBilancioRiclassificatoFormatoRiga.Conti && Entity.HasContiAbbinati)
            {
                 // RigaSenzaValori is put among the format list's read-only values, so that option
                 // cannot be picked.
                 Formato.ReadonlyValues.Add((int)Enum.TipoBilancioRiclassificatoFormatoRiga.RigaSenzaValori);
            }
            TipoOperazione.IsReadOnly = Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.Conti && 
                                        Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.Calcolo && 
                                        Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.ContiStatici;
            TassonomiaXBRL.IsReadOnly = Entity.Riga.Formato == Enum.TipoBilancioRiclassificatoFormatoRiga.CalcoloRicorsivo || Entity.Riga.Formato == Enum.TipoBilancioRiclassificatoFormatoRiga.Titolo;
            EsercizioCorrente.IsReadOnly = (Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.Conti && Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.Calcolo && Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.ContiStatici && Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.Formula);
            EsercizioPrecedente.IsReadOnly = !Entity.Comparato || EsercizioCorrente.IsReadOnly;
            RigaSenzaValori.IsReadOnly = (Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.Conti && Entity.Riga.Formato != Enum.TipoBilancioRiclassificatoFormatoRiga.ContiStatici );
        }
        #endregion
    }
}
