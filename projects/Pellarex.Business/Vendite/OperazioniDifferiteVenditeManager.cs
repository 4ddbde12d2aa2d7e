/*
 * Sales version of the deferred-operations utility page, which manages the counterpart type
 * alongside the document operations inherited from the operational manager. After load the
 * counterpart type is always forced to customer. It can only be edited for offers, where suppliers
 * are hidden. When one of the numbering, stock or document registration flags changes, the
 * document operations are recomputed with the matching change kind, written back to the entity,
 * and the closing and read-only states are updated. A change of document type first rebuilds the
 * counterpart combo, then sets the counterpart for the active cycle, then runs the base handling,
 * and finally decides whether EscludiGiaRegistrati can be edited.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Manager della pagina di utility OparazioniDifferiteVendite
    /// </summary>
    public class OperazioniDifferiteVenditeManager : OperazioniDifferiteOperativiManager
    {
        /// <summary>
        /// Entity del manager
        /// </summary>
        public new OperazioniDifferiteVenditeEntity Entity
        {
            get { return (OperazioniDifferiteVenditeEntity)mEntity; }
        }

        /// <summary>
        /// Descrittore del controllo TipoAnagrafica
        /// </summary>
        public ComboControlDescriptor TipoAnagrafica { get; protected set; }

        /// <summary>
        /// Costruttore
        /// </summary>
        public OperazioniDifferiteVenditeManager()
        {

        }

        public override void OnInit()
        {
            base.OnInit();
            // Read-only until ImpostaCombo unlocks it for offers; Nessuno is never offered as a
            // choice.
            TipoAnagrafica.IsReadOnly = true;
            TipoAnagrafica.HiddenValues.Add((int)Pellarex.Enum.TipoAnagrafica.Nessuno);
            ProprietaDocumento.ViewName = "ProprietaDocEme";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Overrides any counterpart type that was loaded, so the page always starts on
            // customers.
            Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Cliente;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            string prop = e.Property;

            switch (prop)
            {
                // The three flag cases follow the same sequence. OperazioniDocumenti is recomputed
                // for the specific change, assigned back through SetOperazioniDocumenti, and then
                // the closing option and read-only states are refreshed from the result.
                case "NumerazioneDocumento":
                    {
                        Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.NumeraDocumento);
                        Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                        AbilitaChiusuraDocumento();
                        ImpostaReadOnlyValue();
                        // For customer orders, turning numbering off also clears
                        // EscludiGiaRegistrati.
                        if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente && !Entity.NumerazioneDocumento)
                        {
                            Entity.EscludiGiaRegistrati = false;
                        }
                        break;
                    }
                case "RegistrazioneMagazzino":
                    {
                        Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraMagazzino);
                        Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                        AbilitaChiusuraDocumento();
                        ImpostaReadOnlyValue();
                        break;
                    }
                case "RegistrazioneDocumento":
                    {
                        Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);
                        Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                        AbilitaChiusuraDocumento();
                        ImpostaReadOnlyValue();
                        break;
                    }
                case "TipoAnagrafica":
                    {
                        // Nessuno is rejected by restoring the previous value; this assumes the
                        // old value is a TipoAnagrafica.
                        if (Entity.TipoAnagrafica != Pellarex.Enum.TipoAnagrafica.Nessuno)
                        {
                            switch (Entity.TipoAnagrafica)
                            {
                                case Pellarex.Enum.TipoAnagrafica.Cliente:
                                    {
                                        Controparte.ViewName = "AnagraficaClienti";

                                        break;
                                    }
                                case Pellarex.Enum.TipoAnagrafica.Fornitore:
                                    {
                                        Controparte.ViewName = "AnagraficaFornitori";

                                        break;
                                    }
                                case Pellarex.Enum.TipoAnagrafica.Lead:
                                    {
                                        Controparte.ViewName = "AnagraficaLeads";
                                        break;
                                    }
                                // Any other type falls back to the customer list.
                                default:
                                    {
                                        Controparte.ViewName = "AnagraficaClienti";

                                        break;
                                    }
                            }
                        }
                        else
                        {
                            Entity.TipoAnagrafica = (Pellarex.Enum.TipoAnagrafica)e.OldValue;
                        }
                        break;
                    }
            }
        }

        protected override void TipoDocumento_DataChanged()
        {
            // Rebuilds the combo first, so its options match the new type before the counterpart
            // is changed.
            ImpostaCombo();
            // In the active cycle, incoming documents use suppliers and every other type uses
            // customers. This is set before the base handler runs.
            if(Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.DocumentoEntrata)
                {
                    Controparte.ViewName = "AnagraficaFornitori";
                    Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Fornitore;
                }
                else
                {
                    Controparte.ViewName = "AnagraficaClienti";
                    Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Cliente;
                }
            }
            base.TipoDocumento_DataChanged();
            // The exclusion option is locked for offers and when no type is chosen.
            if (Entity.TipoDocumento == TipologiaDocumento.Preventivo
                || Entity.TipoDocumento == TipologiaDocumento.Nessuno)
            {
                EscludiGiaRegistrati.IsReadOnly = true;
            }
            else
            {
                EscludiGiaRegistrati.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Imposta le opzioni della combo box TipoAnagrafica in base alla scelta della tipologia documento
        /// </summary>
        private void ImpostaCombo()
        {
            // Clearing before re-adding Nessuno keeps hidden values from piling up across type
            // changes. For offers the combo becomes editable but hides Fornitore; for every other
            // type it is locked.
            TipoAnagrafica.HiddenValues.Clear();
            TipoAnagrafica.HiddenValues.Add((int)Pellarex.Enum.TipoAnagrafica.Nessuno);
            if (Entity.TipoDocumento == TipologiaDocumento.Preventivo)
            {
                TipoAnagrafica.IsReadOnly = false;
                TipoAnagrafica.HiddenValues.Add((int)Pellarex.Enum.TipoAnagrafica.Fornitore);
            }
            else
            {
                TipoAnagrafica.IsReadOnly = true;
            }
        }
    }
}
