/*
 * Specializes the deferred-operations screen for purchases and adds an AggiornaValoriMagazzino
 * control that is kept mutually exclusive with document closing. OnDataChanged clears that flag
 * when the type changes or the document is closed. Changes to the numbering, stock or registration
 * flags recompute OperazioniDocumenti and then re-evaluate closing and read-only states. When the
 * flag is on, closing is locked and forced off; when closing is on, the flag's control becomes
 * read-only.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class OperazioniDifferiteAcquistiManager : OperazioniDifferiteOperativiManager
    {

        #region Properties

        /// <summary>
        /// ImpostaReadOnlyValue dereferences this descriptor, so it must be assigned before that
        /// method runs.
        /// </summary>
        public ControlDescriptor AggiornaValoriMagazzino { get; protected set; }

        public new OperazioniDifferiteAcquistiEntity Entity
        {
            get => (OperazioniDifferiteAcquistiEntity)mEntity;
        }

        #endregion

        #region Constructors
        public OperazioniDifferiteAcquistiManager() : base() { }
        #endregion

        #region Overridden Methods
        public override void OnInit()
        {
            base.OnInit();
            ProprietaDocumento.ViewName = "ProprietaDocRic";
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "TipoDocumento":
                    Entity.AggiornaValoriMagazzino = false;
                    break;
                case "NumerazioneDocumento":
                    // Recomputes the operations for the kind of change, stores the result back,
                    // then refreshes closing before read-only states so the read-only pass sees
                    // the updated ChiusuraDocumento.
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.NumeraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    AbilitaChiusuraDocumento();
                    ImpostaReadOnlyValue();
                    break;
                case "RegistrazioneMagazzino":
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.RegistraMagazzino);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    AbilitaChiusuraDocumento();
                    ImpostaReadOnlyValue();
                    break;
                case "RegistrazioneDocumento":
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.RegistraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    AbilitaChiusuraDocumento();
                    ImpostaReadOnlyValue();
                    break;
                case "ChiusuraDocumento":
                    // Closing takes precedence: once the document is closed, the stock-value
                    // update is switched off.
                    if (Entity.ChiusuraDocumento)
                        Entity.AggiornaValoriMagazzino = false;

                    break;
            }
        }

        protected override void AbilitaChiusuraDocumento()
        {
            // With the stock update pending, closing is locked and reset to false; otherwise the
            // base logic decides.
            if (!Entity.AggiornaValoriMagazzino)
            {
                base.AbilitaChiusuraDocumento();
            }
            else
            {
                ChiusuraDocumento.IsReadOnly = true;
                Entity.ChiusuraDocumento = false;
            }
        }


        protected override void TipoDocumento_DataChanged()
        {
            // The flag is cleared before the base handler runs. Only the Documento family switches
            // the counterpart registry between customers and suppliers.
            Entity.AggiornaValoriMagazzino = false;
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Documento)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
                {
                    Controparte.ViewName = "AnagraficaClienti";
                    Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
                }
                else
                {
                    Controparte.ViewName = "AnagraficaFornitori";
                    Entity.TipoAnagrafica = TipoAnagrafica.Fornitore;
                }
            }
            base.TipoDocumento_DataChanged();
            // Excluding already-registered documents is locked for supplier quote requests and for
            // an unset (default) type.
            if (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore 
                || Entity.TipoDocumento == default(TipologiaDocumento))
                EscludiGiaRegistrati.IsReadOnly = true;
            else
                EscludiGiaRegistrati.IsReadOnly = false;
        }

        protected override void ImpostaReadOnlyValue()
        {
            // Starts editable on each pass, then the base call and the two checks below may lock
            // it, so locking from either check always sticks.
            AggiornaValoriMagazzino.IsReadOnly = false;
            // The counterpart is locked only for DdTRicevutoFornitoreDaCliente.
            if (Entity.TipoDocumento == TipologiaDocumento.DdTRicevutoFornitoreDaCliente)
            {
                Controparte.IsReadOnly = true;
            }
            else
            {
                Controparte.IsReadOnly = false;
            }
            base.ImpostaReadOnlyValue();
            if (Entity.OperazioniDocumenti.ReadOnlyValues.Contains("AggiornaValoriMagazzino"))
                AggiornaValoriMagazzino.IsReadOnly = true;

            if (Entity.ChiusuraDocumento)
                AggiornaValoriMagazzino.IsReadOnly = true;
        }
        #endregion
    }
}
