/*
 * Drives a card that holds the figures of one notes table for a company and period, in a grid of
 * up to ten amount columns. Choosing the table makes the entity load its layout from the server
 * and hides the unused amount columns. Once both company and period are set, changing either one
 * loads the stored values. The grid cannot add or delete rows. It locks the descriptive and total
 * columns, and any amount column whose layout type is a balance or a residual. Each row edit
 * recomputes that row's totals.
 */
using System;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    public class NotaIntegrativaDatiManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        #region Control Descriptors

        public CodeControlDescriptor IdTabella { get; protected set; }

        public GridControlDescriptor RigheDescriptor { get; protected set; }


        #endregion

        #region Public Properties

        public NotaIntegrativaDatiEntity Entity
        {
            get { return mEntity as NotaIntegrativaDatiEntity; }
        }

        #endregion

        #region Constructor

        public NotaIntegrativaDatiManager()
        {
        }

        #endregion

        #region Control Save & Load Methods


        #endregion

        #region Public Methods

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            IdTabella.ViewName = "NotaIntegrativaTabelle";
            RigheDescriptor.BeforeDataEdit = RigheDescriptor_BeforeDataEdit;
            RigheDescriptor.AllowAddNew = false;
            RigheDescriptor.AllowDelete = false;
        }

        private void RigheDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaNotaIntegrativaDatiEntity riga = arg.CurrentItem as RigaNotaIntegrativaDatiEntity;
            switch (arg.Property)
            {
                case "Importo1":
                case "Importo2":
                case "Importo3":
                case "Importo4":
                case "Importo5":
                case "Importo6":
                case "Importo7":
                case "Importo8":
                case "Importo9":
                case "Importo10":
                    // The column number comes from the property name, so Importo7 gives 7. That
                    // number is matched to the layout row with the same NrRiga.
                    int numeroColonna = Convert.ToInt32(arg.Property.Replace("Importo", ""));
                    var tipoTabella = Entity.NotaIntegrativaTabelleEDI.TipoTabellaEDI.Righe.FirstOrDefault(a => a.NrRiga == numeroColonna);
                    // Residuo and Saldo columns are locked; amount columns of any other type stay
                    // editable.
                    if (tipoTabella.TipoColonna == Enum.TipoColonnaNotaIntegrativa.Residuo || tipoTabella.TipoColonna == Enum.TipoColonnaNotaIntegrativa.Saldo)
                    {
                        arg.CancelMessage = new TextItem("La Colonna dei saldi degli esercizi non è Editabile");
                    }
                    break;
                case "Descrizione":
                case "Totale":
                case "Differenza":
                    arg.CancelMessage = new TextItem(" Colonna non Editabile");
                    break;
                default:
                    break;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaColonne();
        }

        #endregion
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            string property = e.Property;

            switch (property)
            {
                case "IdTabellaNotaIntegrativa":
                    // The second argument is true only for a card still in the Added state.
                    Entity.SetTabella(AlbeTorConsolidati.GetNotaIntegrativaTabella(mServerCommand.AlbeTor, Entity.IdTabellaNotaIntegrativa), Entity.EntityState == CardEntityState.Added);
                    ImpostaVisibilitaColonne();
                    break;
                    case "Periodo":
                case "Azienda":
                    // Values are fetched only when both codes are non-empty, and use the table
                    // chosen so far.
                    if (!String.IsNullOrEmpty(Entity.Azienda) && !String.IsNullOrEmpty(Entity.Periodo))
                    {
                        Entity.SetValoriTabella(AlbeTorConsolidati.GetNotaIntegrativaValoriTabella(mServerCommand.AlbeTor, Entity.IdTabellaNotaIntegrativa,Entity.Azienda,Entity.Periodo));
                    }                    
                    break;
                default:
                    break;
            }
        }

        private void ImpostaVisibilitaColonne()
        {
            // Clearing first lets a table change show columns that were hidden for an earlier
            // layout with fewer rows.
            RigheDescriptor.HiddenColumns.Clear();
            int count = Entity.NotaIntegrativaTabelleEDI.TipoTabellaEDI.Righe.Count();
            // Each layout row gets one visible amount column. With 4 rows the loop hides Importo5
            // to Importo10; with 10 or more rows it hides none.
            for (int i = count+1; i <= 10; i++)
            {
                RigheDescriptor.HiddenColumns.Add("Importo" + i.ToString());
            }

        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            if(e.DataSlave=="RigheNotaIntegrativaDati")
            {
                var riga = e.CurrentItem as RigaNotaIntegrativaDatiEntity;
                // Any change in a grid row recomputes that row's totals, whichever column was
                // edited.
                Entity.CalcolaTotaliRiga(riga);                
            }
        }

    }
}
