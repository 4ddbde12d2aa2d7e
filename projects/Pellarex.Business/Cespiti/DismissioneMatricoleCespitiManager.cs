using Pellarex.Enum;
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    #region public class 'DismissioneMatricoleCespitiManager'
    /// <summary>
    /// Classe di tipo Manager per l'entity DismissioneMatricoleCespitiManager.
    /// </summary>
    public class DismissioneMatricoleCespitiManager : UIManagerBase
    {
        #region Campi ed elementi di servizio

        /// <summary>
        /// Istanza del Command del server per l'interazione
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion

        #region Alias

        /// <summary>
        /// Alias per Entity
        /// </summary>
        public new DismissioneMatricoleCespitiEntity Entity
        {
            get { return (DismissioneMatricoleCespitiEntity)this.mEntity; }
        }

        #endregion

        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        public DismissioneMatricoleCespitiManager()
            : base()
        {

        }

        #endregion

        #region Eventi

        /// <summary>
        /// Inizializzazione
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ModalCommand>();
        }

        /// <summary>
        /// Marks the serials passed by the caller as disposed in the full list. Each passed
        /// idMatricola must exist in RigheMatricole, or First throws.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // rendo selezionate solo le righe dell'entity che hanno le matricole dismesse in oggetto

            if (this.Entity.RigheMatricoleMovimento != null)
            {
                foreach (var rigaNuova in this.Entity.RigheMatricoleMovimento)
                {
                    this.Entity.RigheMatricole.First(a => a.idMatricola == rigaNuova.idMatricola).Dismesso = true;
                    this.Entity.RigheMatricole.First(a => a.idMatricola == rigaNuova.idMatricola).IdRigaDismissioneCespite = rigaNuova.IdRigaDismissioneCespite;
                    this.Entity.RigheMatricole.First(a => a.idMatricola == rigaNuova.idMatricola).IdDocumentoDismissioneCespite = rigaNuova.IdDocumentoDismissioneCespite;
                }
            }
        }
        #endregion

        #region Action
        /// <summary>
        /// Evento OnAction
        /// </summary>
        /// <param name="action">Action</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "Ok")
            {
                // sostituisco nell'arg le righe con quelle che hanno assegnata la dismissione
                // (è il risultato del mio manager)

                RigheMatricoleResult result = new RigheMatricoleResult();

                // Only ticked serials are returned, and the quantity is their count; for example,
                // 2 of 5 ticked gives QuantitaDismessa 2.
                result.RigheMatricoleNuove = new ObservableList<RigaMatricoleCespiti>(this.Entity.RigheMatricole.Where(a => a.Dismesso).ToList());
                result.QuantitaDismessa = this.Entity.RigheMatricole.Where(a => a.Dismesso).Count();

                this.Entity.Result = result;
            }
        }
        #endregion


        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            var currRiga = e.CurrentItem as RigaMatricoleCespiti;

            switch (e.Property)
            {
                // alla dismissione della matricola assegno i riferimenti della riga e del documento
                case "Dismesso":

                    // Ticking links the serial to this row and document; unticking sets both
                    // references to 0, which means unlinked.
                    if (currRiga.Dismesso)
                    {
                        currRiga.IdRigaDismissioneCespite = this.Entity.IdRiga;
                        currRiga.IdDocumentoDismissioneCespite = this.Entity.IdMovCespite;
                    }
                    else
                    {
                        currRiga.IdRigaDismissioneCespite = 0;
                        currRiga.IdDocumentoDismissioneCespite = 0;
                    }
                    break;
            }
        }


    }

    #endregion Gestione DismissioneMatricoleCespitiManager
}
