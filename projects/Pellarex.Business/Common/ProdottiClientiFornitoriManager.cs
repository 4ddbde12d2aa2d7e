/*
 * Sets up a card listing the suppliers or customers linked to a product. OnInit creates the
 * command, makes Descrizione read-only and binds the lookups. OnDataLoaded hides the discount
 * columns beyond NumeroSconti, points the row lookup at suppliers or customers according to
 * TipoAnagrafica, and widens the Quantita format when warehouse precision is higher.
 */
namespace Pellarex.Common
{
    using Pellarex.Magazzino;

    using Pellarex.EstroAF;
    using Pellarex.Enum;

    public class ProdottiClientiFornitoriManager : UIManagerBase
    {
        #region Fields
        /// <summary>
        /// Mantiene il riferimento al gestore dei <see cref="Command"/>.
        /// </summary>
        protected ActiveCardCommand mServerCommand;
        #endregion

        #region Costructors
        public ProdottiClientiFornitoriManager () : base()
        {
        }
        #endregion

        #region Properties
        public ProdottiClientiFornitoriEntity Entity
        {
            get
            {
                return (ProdottiClientiFornitoriEntity)mEntity;
            }
        }
        public GridControlDescriptor Righe { get; protected set; }

        public CodeControlDescriptor Righe_RagioneSociale { get; protected set; }

        public ControlDescriptor Descrizione { get; protected set; }

        public CodeControlDescriptor ClasseQualificazione { get; protected set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Call on creation <see cref="Manager"/>.
        /// </summary>
        public override void OnInit()
        {
            // The base OnInit is not called here, unlike other managers.
            this.mServerCommand = this.CreateCommand<ActiveCardCommand>();


            Descrizione.IsReadOnly = true;

            this.Righe_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.Righe_RagioneSociale.BrowserStart = (v) => UIUtility.BrowserStartAnagrafiche(v);

            ClasseQualificazione.ViewName = "QualificazioneFornitori";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Hides the discount columns above NumeroSconti, up to the fourth. For example,
            // NumeroSconti = 2 hides PercUltimoSconto3 and PercUltimoSconto4, while 4 or more
            // hides none.
            for (int col = Entity.NumeroSconti + 1; col <= 4; col++)
            {
                Righe.HiddenColumns.Add(string.Concat("PercUltimoSconto", col.ToString()));
            }
            // Overrides the supplier view set in OnInit on every load, so a customer card browses
            // customers instead.
            if (this.Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
                this.Righe_RagioneSociale.ViewName = "AnagraficaFornitori";
            else
                this.Righe_RagioneSociale.ViewName = "AnagraficaClienti";

            // Mappatura del formattatore.
            if (Entity.PrecisioneQuantitaMagazzino > Entity.PrecisioneQuantita)
            {
                // The warehouse precision replaces the Quantita format only when it has more
                // decimals; otherwise the existing format is kept.
                this.FormatInfoList["Quantita"] = new FormatInfo
                    {
                        DecimalNumber = Entity.PrecisioneQuantitaMagazzino,
                        Symbol = string.Empty
                    };
            }
        }
        #endregion
    }
}
