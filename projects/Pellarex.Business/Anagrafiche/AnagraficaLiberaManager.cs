/*
 * Applies the same fixed input mask to the Telefono, Telefono2, Portatile and Fax text controls
 * after each data load, but only when the loaded entity's UtilizzaFormattazioneCampiTelefonici
 * flag is set. The CardCommand is created once in OnInit.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche;

public class AnagraficaLiberaManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    /// <summary>
    ///     Telefono
    /// </summary>
    /// <remarks>Telefono</remarks>
    public TextControlDescriptor Telefono
    {
        get;
        protected set;
    }

    /// <summary>
    ///     Telefono 2
    /// </summary>
    /// <remarks>Telefono</remarks>
    public TextControlDescriptor Telefono2
    {
        get;
        protected set;
    }


    /// <summary>
    ///     Portatile
    /// </summary>
    /// <remarks>Telefono</remarks>
    public TextControlDescriptor Portatile
    {
        get;
        protected set;
    }

    /// <summary>
    ///     Fax
    /// </summary>
    /// <remarks>Fax</remarks>
    public TextControlDescriptor Fax
    {
        get;
        protected set;
    }

    public AnagraficaLiberaEntity Entity => (AnagraficaLiberaEntity)mEntity;

    /// <summary>
    ///     Evento al termine della inizializzazione della form
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        
        mServerCommand = this.CreateCommand<CardCommand>();
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        // Masks are only ever assigned here, never cleared. With the flag off, each control keeps
        // whatever mask it already had.
        if (Entity.UtilizzaFormattazioneCampiTelefonici)
        {
            Telefono.Mask = "#00000000000000";
            Telefono2.Mask = "#00000000000000";
            Portatile.Mask = "#00000000000000";
            Fax.Mask = "#00000000000000";
        }
    }
}
