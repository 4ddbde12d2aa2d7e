/*
 * Controls which parts of the attribute card can be edited, based on the data type, the custom
 * view name and whether the attribute is already in use. When data loads, the IdRiga of each row
 * present at that moment is recorded. For an attribute in use, the delete and edit handlers refuse
 * changes to exactly those rows. Data-type, view-name and row changes recalculate the read-only
 * state of the rows grid, the data type and the custom view. AbilitaVistaPersonalizzata clears the
 * view name whenever a view is not allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaAttributiManager : UIManagerBase
    {
        /// <summary>
        /// Holds the IdRiga values of rows that existed when data was loaded. Only OnDataLoaded
        /// adds to it.
        /// </summary>
        private List<int> mIdRigaList;

        public AnagraficaAttributiEntity Entity { get { return (AnagraficaAttributiEntity)mEntity; } }

        /// <summary>
        /// Rappresenta le righe dell'attributo
        /// </summary>
        public GridControlDescriptor RigheAttributi { get; protected set; }

        /// <summary>
        ///  Il TIpo dato
        /// </summary>
        public ComboControlDescriptor TipoDato { get; protected set; }

        /// <summary>
        /// Nome amichevole della vista personalizzata
        /// </summary>
        public TextControlDescriptor VistaPers { get; protected set; }




        private CardCommand mServerCommand;

        public AnagraficaAttributiManager()
        {
            mIdRigaList = new List<int>();
        }


        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();
            // The handlers are attached here, so RigheAttributi must already be assigned when
            // OnInit runs.
            RigheAttributi.AfterDelete = RigheAttributi_AfterDelete;
            RigheAttributi.BeforeDelete = RigheAttributi_BeforeDelete;
            RigheAttributi.BeforeDataEdit = RigheAttributi_BeforeDataEdit;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The rows grid is editable only for a value-list type with no view name. For example,
            // ListaValori with a blank ViewName gives an editable grid, and any other type gives a
            // read-only grid.
            if (Entity.TipoDato == Pellarex.Enum.TipoDatoAttributo.ListaValori)
            {
                if (string.IsNullOrWhiteSpace(Entity.ViewName))
                {
                    RigheAttributi.IsReadOnly = false;
                }
                else
                {
                    RigheAttributi.IsReadOnly = true;
                }
            }
            else
            {
                RigheAttributi.IsReadOnly = true;

            }

            // This snapshot lets the delete and edit handlers tell stored rows apart from rows
            // added after loading.
            foreach (var item in Entity.RigheAttributi)
            {
                mIdRigaList.Add(item.IdRiga);
            }

            // An attribute that is in use cannot have its data type changed.
            TipoDato.IsReadOnly = Entity.AttributoUtilizzato;
            AbilitaVistaPersonalizzata();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "TipoDato")
            {
                if (Entity.TipoDato == Pellarex.Enum.TipoDatoAttributo.ListaValori)
                {
                    if (string.IsNullOrWhiteSpace(Entity.ViewName))
                    {
                        RigheAttributi.IsReadOnly = false;
                    }
                    else
                    {
                        RigheAttributi.IsReadOnly = true;
                    }
                }
                else
                {
                    RigheAttributi.IsReadOnly = true;
                    // Unlike the load path, moving away from a value-list type also removes every
                    // row.
                    Entity.RigheAttributi.Clear();

                }
                AbilitaVistaPersonalizzata();
            }

            if (e.Property == "ViewName")
            {

                // A non-blank view name locks the grid. A blank one unlocks it without checking
                // TipoDato.
                if (!(string.IsNullOrWhiteSpace(Entity.ViewName)))
                {
                    RigheAttributi.IsReadOnly = true;
                    return;
                }

                RigheAttributi.IsReadOnly = false;
            }


        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Re-evaluated on row changes. For example, adding the first row locks the custom view
            // and blanks ViewName.
            AbilitaVistaPersonalizzata();
        }

        void RigheAttributi_AfterDelete(AfterDeleteArg arg)
        {
            if (Entity.RigheAttributi.Count >0)
            {
                // This sets the lock from the row count alone, so once all rows are deleted the
                // data type becomes editable even for an attribute in use.
                TipoDato.IsReadOnly = true;
            }
            else
            {
                TipoDato.IsReadOnly = false;
            }
            AbilitaVistaPersonalizzata();
        }

        void RigheAttributi_BeforeDelete(BeforeDeleteArg arg)
        {
            if (Entity.AttributoUtilizzato)
            {
                RigaAttributi rigaAttributo = arg.CurrentItem as RigaAttributi;
                // Only rows recorded at load are protected. Rows added since loading can still be
                // deleted.
                if (mIdRigaList.Contains(rigaAttributo.IdRiga))
                {
                    arg.CancelMessage = new TextItem("Impossibile eliminare l'elemento", -1);
                }
            }

        }

        void RigheAttributi_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (Entity.AttributoUtilizzato)
            {
                RigaAttributi rigaAttributo = arg.CurrentItem as RigaAttributi;
                // Same rule as deletion: editing is refused only for rows that existed at load
                // while the attribute is in use.
                if (mIdRigaList.Contains(rigaAttributo.IdRiga))
                {
                    arg.CancelMessage = new TextItem("Impossibile modificare l'elemento", -1);
                }
            }

        }

        /// <summary>
        /// The custom view is editable only for a value-list type with no rows. In every other case
        /// the field is locked and ViewName is set to empty.
        /// </summary>
        private void AbilitaVistaPersonalizzata()
        {

            if (Entity.TipoDato != Pellarex.Enum.TipoDatoAttributo.ListaValori)
            {
                VistaPers.IsReadOnly = true;
                Entity.ViewName = "";
                return;
            }


            if (Entity.RigheAttributi.Count > 0)
            {
                VistaPers.IsReadOnly = true;
                Entity.ViewName = "";
                return;
            }

            VistaPers.IsReadOnly = false;
        }

    }
}
