/*
 * Shows a grid of matching registry records and closes when the user picks one. UserSelect, wired
 * in the constructor, passes the picked row to EseguiChiusura. That method derives the registry
 * type from the row's flags, asks the server for the full record and returns the deserialized
 * AnagraficaEntity as the modal result. Ok and Cancel add nothing beyond the base handling.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// VerificaEsistenzaAnagrafica Manager
    /// </summary>
    public class VerificaEsistenzaAnagraficaManager : UIManagerBase
    {
        #region Command

        protected ModalCommand mServerCommand;

        #endregion

        #region Descriptors

        /// <summary>
        /// GrigliaAnagrafiche
        /// </summary>
        public ListViewControlDescriptor GrigliaAnagrafiche { get; protected set; }

        #endregion

        /// <summary>
        /// VerificaEsistenzaAnagraficaEntity
        /// </summary>
        public VerificaEsistenzaAnagraficaEntity Entity
        {
            get { return mEntity as VerificaEsistenzaAnagraficaEntity; }
        }

        public VerificaEsistenzaAnagraficaManager()
        {
            // Hooked in the constructor, before OnInit runs.
            this.GrigliaAnagrafiche.UserSelect = this.UserSelect;
        }

        #region OnInit

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ModalCommand>();
        }

        #endregion

        private void UserSelect(UserSelectArg arg)
        {
            // The current grid row is cast directly, so a row of another type throws.
            this.EseguiChiusura((CheckAnagrafica)arg.CurrentItem);
            arg.CloseWindow = true;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {                
                case "Ok":
                    break;
                case "Cancel":
                    break;
            }
        }

        private void EseguiChiusura(CheckAnagrafica item)
        {            
            // With no selected row the result is null and no server call is made.
            if (item == null)
            {
                this.Entity.Result = null;                
                return;
            }

            // Flags are checked in a fixed priority of Cliente, Fornitore, Lead, Agente, Vettore,
            // and the first one equal to 1 wins. For example, Fornitore 1 with Lead 1 gives
            // Fornitore, and no flag at 1 leaves Nessuno.
            this.Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Nessuno;

            if (item.Cliente == 1)
                this.Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Cliente;
            if (item.Fornitore == 1 && this.Entity.TipoAnagrafica == Pellarex.Enum.TipoAnagrafica.Nessuno)
                this.Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Fornitore;
            if (item.Lead == 1 && this.Entity.TipoAnagrafica == Pellarex.Enum.TipoAnagrafica.Nessuno)
                this.Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Lead;
            if (item.Agente == 1 && this.Entity.TipoAnagrafica == Pellarex.Enum.TipoAnagrafica.Nessuno)
                this.Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Agente;
            if (item.Vettore == 1 && this.Entity.TipoAnagrafica == Pellarex.Enum.TipoAnagrafica.Nessuno)
                this.Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Vettore;

            this.Entity.IdAnagrafica = item.IdAnagrafica;

            // Needs mServerCommand, so this works only after OnInit.
            ResultEntity result = this.mServerCommand.ExecuteAction("Ok", this.Entity);

            // A null result leaves Entity.Result unchanged. Otherwise the AnagraficaEntity entry
            // must hold a data-contract string, and the as cast yields null if it deserializes to
            // another type.
            if (result != null)
            {
                AnagraficaEntity strAnagrafica = SerializeHelper.DataContractDeserialize((string)result.Data["AnagraficaEntity"]) as AnagraficaEntity;

                AnagraficaEntity an = strAnagrafica as AnagraficaEntity;
                this.Entity.Result = an;

            }
        }
    }
}
