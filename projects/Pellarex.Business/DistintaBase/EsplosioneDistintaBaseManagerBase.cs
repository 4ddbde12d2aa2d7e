/*
 * Drives the form of an EsplosioneDistintaBase document. OnInit creates the modal server command,
 * hooks the RigheLegami grid callbacks and sets the lookup views. OnDataLoaded clears the modified
 * flag and locks controls by TipoDocumento. Every OnDataChanged sets that flag, and OnBeforeAction
 * uses it to refuse "Ok" until the data is loaded again. Moving between grid rows reconfigures the
 * shared CodiceFiglio and TipoMovimentazione descriptors for the row's TipoFiglio.
 */
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Services;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
    public class EsplosioneDistintaBaseManagerBase : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used by OnDataChanged to pass its AlbeTor to the revision lookup,
        /// so it is null before OnInit runs.
        /// </summary>
        protected ModalCommand mServerCommand;

        public EsplosioneDistintaBaseEntityBase Entity
        {
            get { return (EsplosioneDistintaBaseEntityBase)mEntity; }
        }

        public EsplosioneDistintaBaseManagerBase()
        {

        }

        public CodeControlDescriptor ProdottoFinito { get; protected set; }
        public DateControlDescriptor DataElaborazione { get; protected set; }
        public GridControlDescriptor RigheLegami { get; protected set; }
        public CodeControlDescriptor RigheLegami_CodiceFiglio { get; protected set; }
        public CodeControlDescriptor RigheLegami_UnitaMisura { get; protected set; }
        public ComboControlDescriptor RigheLegami_TipoMovimentazione { get; protected set; }
        public ControlDescriptor RigaLegame { get; protected set; }
        public ControlDescriptor EsplodiFasiInterne { get; protected set; }
        /// <summary>
        /// The CodiceFiglio view set here is only the starting value, because ImpostaViewName
        /// replaces it on each row change.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            RigheLegami.BeforeDataEdit = RigheLegami_BeforeDataEdit;
            RigheLegami.CurrentPositionChanged = RigheLegami_CurrentPositionChanged;

            RigheLegami_CodiceFiglio.ViewName = "AnagraficaSemilavorati3";
            RigheLegami_CodiceFiglio.IsReadOnly = true;

            RigheLegami_UnitaMisura.ViewName = "UnitaMisura";
            RigheLegami_UnitaMisura.IsReadOnly = true;
            
            RigaLegame.IsReadOnly = true;
        }

        /// <summary>
        /// Cleared on each OnDataLoaded and set by any OnDataChanged, so it stays true until the
        /// next load; OnBeforeAction checks it.
        /// </summary>
        private bool mDatiModificati;
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            mDatiModificati = false;

            // For any document type other than EsplosioneDistintaBase, the whole grid is read-only
            // and the TipoMovimentazione column is also hidden.
            if (Entity.TipoDocumento != TipologiaDocumento.EsplosioneDistintaBase)
            {
                RigheLegami.IsReadOnly = true;
                RigheLegami_TipoMovimentazione.IsReadOnly = true;                
                RigheLegami_TipoMovimentazione.IsVisible = false;
            }

            if (Entity.TipoDocumento == TipologiaDocumento.EsplosioneDistintaBaseSemilavorati)
                EsplodiFasiInterne.IsReadOnly = true;

            // Runs after the type-based locks, so an override sees the state that OnDataLoaded has
            // just set.
            AbilitaControlli();
        }

        /// <summary>
        /// A null return lets the action go ahead, and a MessageList with one Info item stops it.
        /// Only "Ok" is checked, and RigheLegami is tested only for null, so an empty non-null
        /// collection passes.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            if (action == "Ok")
            {
                if (Entity.RigheLegami == null)
                {
                    var messages = new MessageList();

                    messages.Add(new MessageItem("Non ci sono righe di legami da esplodere", -1, "RigheLegami", MessageType.Info));

                    return messages;
                }

                if (mDatiModificati)
                {
                    var messages = new MessageList();

                    messages.Add(new MessageItem("Sono stati modificati dei valori, occorre eseguire prima l'aggiorna", -1, "DatiModificati", MessageType.Info));

                    return messages;
                }
            }

            return null;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Set before the switch, so a change to any property, not only the two handled below,
            // blocks "Ok".
            mDatiModificati = true;

            switch (e.Property)
            {
                case "ConsideraDateValidita":
                    {
                        DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;

                        break;
                    }
                case "ProdottoFinito":
                    {
                        // Asks for the revision of the newly entered code through the server
                        // command and hands the result to the entity, which applies it.
                        var infoDistinta = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ProdottoFinito);
                        Entity.SetProdottoFinito(infoDistinta);

                        break;
                    }
            }
        }

        /// <summary>
        /// DataElaborazione is editable only while ConsideraDateValidita is true. ProdottoFinito is
        /// locked once it holds a non-blank code and is never unlocked here.
        /// </summary>
        protected virtual void AbilitaControlli()
        {
            DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;

            if (!string.IsNullOrWhiteSpace(Entity.ProdottoFinito))
                ProdottoFinito.IsReadOnly = true;
        }
        
        /// <summary>
        /// Items that are not EsplosioneDistintaBaseRigheLegami are ignored, which leaves the
        /// descriptors as the previous row set them.
        /// </summary>
        protected virtual void RigheLegami_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var rigaLegame = arg.CurrentItem as EsplosioneDistintaBaseRigheLegami;

            if (rigaLegame != null)
            {
                ImpostaViewName(rigaLegame);
                ImpostaRigaLegame(rigaLegame);
            }
        }

        /// <summary>
        /// The condition reduces to this: an edit goes through only when the type is
        /// EsplosioneDistintaBase and the property is TipoMovimentazione. For example, editing
        /// TipoMovimentazione on an EsplosioneDistintaBaseSemilavorati document is cancelled with
        /// "Campo non editabile".
        /// </summary>
        protected virtual void RigheLegami_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (Entity.TipoDocumento != TipologiaDocumento.EsplosioneDistintaBase ||
                (Entity.TipoDocumento == TipologiaDocumento.EsplosioneDistintaBase && arg.Property != "TipoMovimentazione"))
                arg.CancelMessage = new TextItem("Campo non editabile", -1);
        }

        /// <summary>
        /// Risorsa, FaseInterna and other types fall through, so the view from the previously
        /// selected row stays.
        /// </summary>
        private void ImpostaViewName(EsplosioneDistintaBaseRigheLegami rigaLegame)
        {
            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Semilavorato:
                    RigheLegami_CodiceFiglio.ViewName = "AnagraficaSemilavorati3";
                    break;
                case TipoRigaLegameDistintaBase.MerceViaggio:
                case TipoRigaLegameDistintaBase.ParteDiProdotto:
                    RigheLegami_CodiceFiglio.ViewName = "AnagraficaArticoli";
                    break;
                case TipoRigaLegameDistintaBase.CostiAccessori:
                    RigheLegami_CodiceFiglio.ViewName = "AnagraficaCosti";
                    break;
            }
        }

        /// <summary>
        /// HiddenValues lives on the shared column descriptor, so it is changed on each row move.
        /// Semilavorato shows values 1 and 2, and ParteDiProdotto or MerceViaggio hide them.
        /// Risorsa and FaseInterna only lock the column and leave the hidden set as the last row
        /// left it. CostiAccessori changes nothing.
        /// </summary>
        protected virtual void ImpostaRigaLegame(EsplosioneDistintaBaseRigheLegami rigaLegame)
        {
            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Semilavorato:
                    RigheLegami_TipoMovimentazione.IsReadOnly = false;
                    RigheLegami_TipoMovimentazione.HiddenValues.Remove(1);
                    RigheLegami_TipoMovimentazione.HiddenValues.Remove(2);
                    break;
                case TipoRigaLegameDistintaBase.ParteDiProdotto:
                case TipoRigaLegameDistintaBase.MerceViaggio:
                    RigheLegami_TipoMovimentazione.IsReadOnly = false;
                    RigheLegami_TipoMovimentazione.HiddenValues.Add(1);
                    RigheLegami_TipoMovimentazione.HiddenValues.Add(2);
                    break;
                case TipoRigaLegameDistintaBase.Risorsa:
                    RigheLegami_TipoMovimentazione.IsReadOnly = true;
                    break;
                case TipoRigaLegameDistintaBase.FaseInterna:
                    RigheLegami_TipoMovimentazione.IsReadOnly = true;
                    break;
            }
        }
    }
}
