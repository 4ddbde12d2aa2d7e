/*
 * Runs the carrier export flow of EsportazioneVettoriEngine for pickups by overriding four hooks.
 * These choose the plug-in name, the procedure that reads the data to send, the procedure that
 * lists the candidate documents, and the table stamped with the export id. Checks, mail, logging
 * and deselection all come from the base class.
 */
namespace Pellarex.Trasporti
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// Engine di <B>EsportazioneRitiriEngine</B>
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generato.")]
    public class EsportazioneRitiriEngine :EsportazioneVettoriEngine
    {
        #region Protected Constructors.

        /// <summary>
        /// Costruisce l&#39;Engine di <SEE CREF="EsportazioneRitiriEngine"/>
        /// </summary>
        /// <param name="itemName">Nome descrittore <SEE CREF="BusinessEntityAttribute"/>.</param>
        protected EsportazioneRitiriEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion
        protected override string GetNomeDLL(CategoriaVettori categoriaVettori)
        {
            // This name must be in the same "Class, Assembly" form that CategorieVettoriEngine
            // checks, because the base class splits it on the comma.
            return categoriaVettori.NomeDllRitiri;
        }

        protected override string GetStoredInvioDati(CategoriaVettori categoriaVettori)
        {
            return categoriaVettori.StoreProcedureLetturaDatiRitiri;
        }

        protected override string GetStoredRefresh()
        {
            // Replaces TRAGetDocumentiDaInviare. It is called with the same @IdCategoriaVettori,
            // @DallaDataDoc and @AllaDataDoc parameters.
            return "TRAGetRitiriDaInviare";
        }

        protected override string GetTableNameAggiornaDDT()
        {
            // AggiornaDDT joins this table to the selection table on IdDoc, so the refresh
            // procedure must return IdDoc values from PASDocTeste.
            return "PASDocTeste";
        }

    }
}
