/*
 * Keeps the sign of the CostoStorico and Qta rows of a causale's OperazioniCausali in step with
 * the causale's flags and with edits in its operations grid. OnInit creates the card command and
 * stops rows being added or deleted in the grid. OnDataChanged reacts to flag changes on the card.
 * OnDataSlaveChanged reacts to TipoAzione edits in grid rows. Both handlers find rows by their
 * ValoreDaAggiornare text and set TipoAzione through Entity.ConvertiAzione.
 */
using System.Linq;
using Pellarex.Cespiti;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Card manager; its only own state is mServerCommand, set in OnInit.
    /// </summary>
    public class CausaliCespitiManager : UIManagerBase
    {
        #region Constructors

        public CausaliCespitiManager()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the base class's mEntity, so it works only when a CausaliCespitiEntity is loaded.
        /// </summary>
        public CausaliCespitiEntity Entity
        {
            get { return (CausaliCespitiEntity)mEntity; }
        }

        /// <summary>
        /// Grid over the OperazioniCausali rows; derived managers may replace it through the
        /// protected setter.
        /// </summary>
        public GridControlDescriptor OperazioniSuCausali { get; protected set; }

        #endregion

        #region Overrides

        /// <summary>
        /// With add and delete turned off, the user can only edit the rows already present, such as
        /// CostoStorico and Qta.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
            OperazioniSuCausali.AllowAddNew = false;
            OperazioniSuCausali.AllowDelete = false;
        }

        /// <summary>
        /// The base handler runs first, then the changed flag picks a sign for CostoStorico. A true
        /// flag gives Positivo, except Svalutazioni, which gives Negativo. A false flag gives
        /// Nessuno.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Several flags write to the same CostoStorico row, so the last flag changed decides
            // its sign. For example, setting DataAcquisizione true and then clearing Svalutazioni
            // leaves Nessuno. Names not listed here change nothing.
            switch (e.Property)
            {
                case "DataAcquisizione":
                    if (Entity.DataAcquisizione)
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Positivo);
                    }
                    else
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                    }
                    break;
                case "QuantitaAcquisizione":
                    // This is the only flag that also sets Qta, to the same sign as CostoStorico.
                    if (Entity.QuantitaAcquisizione)
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Positivo);
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "Qta").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Positivo);
                    }
                    else
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "Qta").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                    }
                    break;
                case "Rivalutazioni":
                    if (Entity.Rivalutazioni)
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Positivo);
                    }
                    else
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                    }
                    break;
                case "Svalutazioni":
                    if (Entity.Svalutazioni)
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Negativo);
                    }
                    else
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                    }
                    break;
                case "AmmodernamentoTrasformazione":
                    if (Entity.AmmodernamentoTrasformazione)
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Positivo);
                    }
                    else
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles edits to grid rows. Only a change of TipoAzione has any effect.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // e.CurrentItem is the edited row.
            OperazioniCausaleCespiti op = e.CurrentItem as OperazioniCausaleCespiti;

            if (e.Property == "TipoAzione")
            {
                // On the ValoreDismesso row, Positivo sets both CostoStorico and Qta to Negativo.
                // Any other sign sets both to Nessuno.
                if (op.ValoreDaAggiornare == "ValoreDismesso")
                {
                    if (op.TipoAzione == Entity.ConvertiAzione(Pellarex.Enum.Segno.Positivo))
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Negativo);
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "Qta").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Negativo);
                    }
                    else
                    {
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                        Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "Qta").TipoAzione = Entity.ConvertiAzione(Pellarex.Enum.Segno.Nessuno);
                    }
                }
                // On the Qta row, CostoStorico takes the same TipoAzione value as Qta.
                if (op.ValoreDaAggiornare == "Qta")
                {
                    Entity.OperazioniCausali.FirstOrDefault(a => a.ValoreDaAggiornare == "CostoStorico").TipoAzione = op.TipoAzione;
                }
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Created in OnInit from CreateCommand&lt;CardCommand&gt;().
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion
    }
}
