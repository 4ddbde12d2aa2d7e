/*
 * Configures a filter for sales documents whose pickers depend on the chosen document type. Four
 * properties map TipoDocumento to the numbering table, numbering view, properties view and party
 * view, falling back to delivery-note values for unlisted types. On each TipoDocumento change the
 * pickers are re-pointed through these properties. After both load and change the field locks are
 * reapplied. Actions stay refused while the document type is zero.
 */
#region

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;

#endregion


namespace Pellarex.Vendite

{
    /// <summary>
    /// Manager del filtro dei documenti di trasporto.
    /// </summary>
    public class FincatoSchedaDiTrasportoManager : FincatoDocumentiVenditaManager
    {

        #region Control


        /// <summary>
        /// Tipologia del Documento
        /// </summary>
        public ComboControlDescriptor TipoDocumento { get; protected set; }

        /// <summary>
        /// Stato di Emissione.
        /// </summary>
        public ComboControlDescriptor StatoEmissione { get; protected set; }

        /// <summary>
        /// Stato di magazzino.
        /// </summary>
        public ComboControlDescriptor StatoMagazzino { get; protected set; }

        /// <summary>
        /// Stato del documento.
        /// </summary>
        public ComboControlDescriptor StatoDocumento { get; protected set; }

        #endregion

        /// <summary>
        /// Both delivery-note types and any unlisted type share one numbering table; only the two
        /// invoice types have their own. Example: FatturaProvvigioni gives "COGNumerazioniExtra",
        /// while OffertaDiVendita falls to the default "STDBollettari".
        /// </summary>
        protected override string mTabellaNumerazione
        {
            get
            {

                // Evaluated on each access, so the result always follows the current
                // TipoDocumento.
                switch (Entity.TipoDocumento)
                {

                    case TipologiaDocumento.DDTEmesso:
                        {
                            return "STDBollettari";
                        }
                    case TipologiaDocumento.DDTEmessoAFornitore:
                        {
                            return "STDBollettari";
                        }
                    case TipologiaDocumento.FatturaEmessa:
                        {
                            return "COGNumerazioniIva";
                        }
                    case TipologiaDocumento.FatturaProvvigioni:
                        {
                            return "COGNumerazioniExtra";
                        }
                    default:
                        {
                            return "STDBollettari";
                        }
                }

            }
        }

        /// <summary>
        /// Mirrors the cases of mTabellaNumerazione, so the numbering view and its table come from
        /// the same document type, with the same delivery-note fallback.
        /// </summary>
        protected override string mViewNumerazione
        {
            get
            {

                switch (Entity.TipoDocumento)
                {

                    case TipologiaDocumento.DDTEmesso:
                        {
                            return "CodBollettariVendita";
                        }
                    case TipologiaDocumento.DDTEmessoAFornitore:
                        {
                            return "CodBollettariVendita";
                        }
                    case TipologiaDocumento.FatturaEmessa:
                        {
                            return "SezionaliIvaAttivi";
                        }
                    case TipologiaDocumento.FatturaProvvigioni:
                        {
                            return "SezionaliContabiliProvv";
                        }
                    default:
                        {
                            return "CodBollettariVendita";
                        }
                }

            }
        }
        /// <summary>
        /// Unlike the numbering, the two delivery-note types get separate property views here.
        /// </summary>
        protected override string mViewProprieta
        {
            get
            {

                switch (Entity.TipoDocumento)
                {

                    case TipologiaDocumento.DDTEmesso:
                        {
                            return "ProprietaDdtEmessi";
                        }
                    case TipologiaDocumento.DDTEmessoAFornitore:
                        {
                            return "ProprietaDdtEmessiAFornitore";
                        }
                    case TipologiaDocumento.FatturaEmessa:
                        {
                            return "ProprietaFattureEmesse";
                        }
                    case TipologiaDocumento.FatturaProvvigioni:
                        {
                            return "ProprietaFattureEmesseProvv";
                        }
                    default:
                        {
                            return "ProprietaDdtEmessi";
                        }
                }

            }
        }

        /// <summary>
        /// Only the delivery note to a supplier lists suppliers; every other type, including the
        /// default, lists customers.
        /// </summary>
        protected override String mViewAnagrafica
        {
            get
            {
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.DDTEmesso:
                        {
                            return "AnagraficaClienti";
                        }
                    case TipologiaDocumento.DDTEmessoAFornitore:
                        {
                            return "AnagraficaFornitori";
                        }
                    case TipologiaDocumento.FatturaEmessa:
                        {
                            return "AnagraficaClienti";
                        }
                    case TipologiaDocumento.FatturaProvvigioni:
                        {
                            return "AnagraficaClienti";
                        }
                    default:
                        {
                            return "AnagraficaClienti";
                        }
                }


            }
        }


        /// <summary>
        /// Null when the attached entity is of another type; every getter and handler in this class
        /// dereferences it.
        /// </summary>
        public FincatoSchedaDiTrasportoEntity Entity
        {
            get { return (mEntity as FincatoSchedaDiTrasportoEntity); }
        }



        protected override void OnDataLoaded()
        {

            base.OnDataLoaded();

            // Passing false unlocks the fields for the loaded type. The supplier delivery-note and
            // invoice types still keep StatoDocumento locked.
            ImpostaCampiReadOnly(false);
            // These codes are hidden from the document-type combo, leaving only the remaining
            // types selectable.
            TipoDocumento.HiddenValues.Add("1");
            TipoDocumento.HiddenValues.Add("2");
            TipoDocumento.HiddenValues.Add("5");
            TipoDocumento.HiddenValues.Add("6");
            TipoDocumento.HiddenValues.Add("18");
            TipoDocumento.HiddenValues.Add("11");
            TipoDocumento.HiddenValues.Add("12");
            TipoDocumento.HiddenValues.Add("13");
            TipoDocumento.HiddenValues.Add("14");
            TipoDocumento.HiddenValues.Add("15");
            TipoDocumento.HiddenValues.Add("17");
            TipoDocumento.HiddenValues.Add("31");
            TipoDocumento.HiddenValues.Add("21");
            TipoDocumento.HiddenValues.Add("22");
        }
        protected override bool OnAllowAction(string action)
        {
            // Any action is refused while TipoDocumento is zero. Once a type is set, all actions
            // are allowed, and the base rule is not consulted.
            return Entity.TipoDocumento != 0;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            base.OnDataChanged(e);

            // Re-points the numbering, party and property pickers through the type-dependent
            // properties, then reapplies the locks for the new type.
            if (e.Property == "TipoDocumento")
            {
                Numerazione.ViewName = mViewNumerazione;
                IdAnagrafica.ViewName = mViewAnagrafica;
                Proprieta.ViewName = mViewProprieta;
                ImpostaCampiReadOnly(false);

            }

        }



        /// <summary>
        /// flag is the read-only state written to the type's filter fields; every call in this
        /// class passes false, so it unlocks them. Example: for DDTEmessoAFornitore all ten fields
        /// become editable except StatoDocumento, which is forced to true.
        /// </summary>
        private void ImpostaCampiReadOnly(bool flag)
        {
            switch (Entity.TipoDocumento)
            {

                // Nessuno and DDTEmesso set all ten fields to flag.
                case TipologiaDocumento.Nessuno:
                    {
                        DaDataDocumento.IsReadOnly = flag;
                        ADataDocumento.IsReadOnly = flag;
                        DaNumeroDocumento.IsReadOnly = flag;
                        ANumeroDocumento.IsReadOnly = flag;
                        Numerazione.IsReadOnly = flag;
                        IdAnagrafica.IsReadOnly = flag;
                        Proprieta.IsReadOnly = flag;
                        StatoDocumento.IsReadOnly = flag;
                        StatoInvio.IsReadOnly = flag;
                        StatoStampa.IsReadOnly = flag;
                        break;
                    }
                case TipologiaDocumento.DDTEmesso:
                    {
                        DaDataDocumento.IsReadOnly = flag;
                        ADataDocumento.IsReadOnly = flag;
                        DaNumeroDocumento.IsReadOnly = flag;
                        ANumeroDocumento.IsReadOnly = flag;
                        Numerazione.IsReadOnly = flag;
                        IdAnagrafica.IsReadOnly = flag;
                        Proprieta.IsReadOnly = flag;
                        StatoDocumento.IsReadOnly = flag;
                        StatoInvio.IsReadOnly = flag;
                        StatoStampa.IsReadOnly = flag;
                        break;
                    }
                case TipologiaDocumento.DDTEmessoAFornitore:
                    {
                        DaDataDocumento.IsReadOnly = flag;
                        ADataDocumento.IsReadOnly = flag;
                        DaNumeroDocumento.IsReadOnly = flag;
                        ANumeroDocumento.IsReadOnly = flag;
                        Numerazione.IsReadOnly = flag;
                        IdAnagrafica.IsReadOnly = flag;
                        Proprieta.IsReadOnly = flag;
                        // Forced locked whatever flag is, unlike the two cases above.
                        StatoDocumento.IsReadOnly = true;
                        StatoInvio.IsReadOnly = flag;
                        StatoStampa.IsReadOnly = flag;
                        break;
                    }
                // Both invoice types share one branch with the same locks as the supplier delivery
                // note.
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.FatturaProvvigioni:
                    {
                        DaDataDocumento.IsReadOnly = flag;
                        ADataDocumento.IsReadOnly = flag;
                        DaNumeroDocumento.IsReadOnly = flag;
                        ANumeroDocumento.IsReadOnly = flag;
                        Numerazione.IsReadOnly = flag;
                        IdAnagrafica.IsReadOnly = flag;
                        Proprieta.IsReadOnly = flag;
                        StatoDocumento.IsReadOnly = true;
                        StatoInvio.IsReadOnly = flag;
                        StatoStampa.IsReadOnly = flag;
                        break;
                    }
                // Offer types, like any unlisted type, leave every lock as it was before the call.
                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.OffertaFornitore:
                    {
                        break;
                    }
            }
        }
    }
}
