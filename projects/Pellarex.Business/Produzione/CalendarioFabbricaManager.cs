/*
 * Manages the factory calendar card: a Settimanale calendar locks working hours and new inclusion
 * rows, and switching to it clears the hours already entered.
 */
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    public class CalendarioFabbricaManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        /// <summary>
        /// Oggetto Entity del manager
        /// </summary>
        public CalendarioFabbricaEntity Entity
        {
            get { return (CalendarioFabbricaEntity)mEntity; }
        }

        /// <summary>
        /// Descrittore del campo HourLav
        /// </summary>
        public ControlDescriptor OreLavorazione { get; set; }

        /// <summary>
        /// Grid of inclusion rows; adding rows is allowed only for calendars that are not
        /// Settimanale.
        /// </summary>
        public GridControlDescriptor  RigheInclusioni  { get; protected set; }



        /// <summary>
        /// Inizialiazzazione manager
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Applies the same rule as the TipoCalendario change handler, so a loaded record opens
            // in a consistent state.
            this.RigheInclusioni.AllowAddNew = !(Entity.TipoCalendario == Enum.TipoCalendarioProduzione.Settimanale);
            this.OreLavorazione.IsReadOnly = (Entity.TipoCalendario == Enum.TipoCalendarioProduzione.Settimanale);
        }

        #region Events

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == nameof(CalendarioFabbricaEntity.TipoCalendario))
            {
                if (Entity.TipoCalendario == Enum.TipoCalendarioProduzione.Settimanale)
                {
                    // Switching to Settimanale zeroes the working hours before locking the field,
                    // so no hidden values remain.
                    Entity.AzzeraOreLavorate();
                    this.OreLavorazione.IsReadOnly = true;

                    this.RigheInclusioni.AllowAddNew = false;
                }
                else
                {
                    this.OreLavorazione.IsReadOnly = false;
                    this.RigheInclusioni.AllowAddNew = true;
                }
            }
        }

        #endregion




    }
}
