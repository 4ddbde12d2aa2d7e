/*
 * Builds the accounting-entry list report. Read fills the report entity with its defaults: the
 * registration range covers the month of the application date, provisional entries follow the
 * company setting, the fiscal year is the one holding the month's first day, and the causals come
 * from COGCausaliContabili where Operazione is not 0. GetHeaderSelection turns the chosen filters
 * into lines of text for the report header. GetRecordSelections turns the same filters into
 * conditions on COGPrimeNoteTeste columns. The causals checked in the list loaded by Read become a
 * CodCausale filter; if that list is null, the filter is left out.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    ///	Engine relativo alla stampa 
    ///		- Lista Intera
    ///		- Lista per Camcontatrice Elementarizzata
    ///		- Lista per Camcontatrice Semplificata
    /// </summary>
    public class ListaContabileEngine : InvioMailBaseReportEngine
    {
        #region Costructor

        protected ListaContabileEngine(string itemName) : base(itemName) { }

        #endregion
        #region Properties

        /// <summary>
        /// Typed view of the base mEntity. The cast gives null if it holds another type, and every
        /// member below reads through it.
        /// </summary>
        protected ListaContabileEntity Entity
        {
            get
            {
                return mEntity as ListaContabileEntity;
            }
        }

        #endregion

        #region Module Override

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // The range covers the application date's month from its first to its last day, for
            // example days 1 to 30 in a 30-day month.
            Entity.DataRegistrazioneDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            Entity.DataRegistrazioneA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);

            ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.ConsideraProvvisorie = parametri.ConsideraProvvisorie;
            // Runs after the dates and ConsideraProvvisorie are assigned and before Esercizio and
            // the causals list are filled.
            Entity.ImpostaDefault();

            // The fiscal year is looked up from the first day of the range. If no valid year is
            // found, Esercizio keeps its previous value.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazioneDa);
            if (esercizio.IsValid)
            {
                Entity.Esercizio = esercizio.CodiceEsercizio;
            }

            // Only causals whose Operazione is not 0 are offered. RiempiListaCausaliSelezionate
            // later reads each row's IsChecked.
            List<RigaCausaleContabile> listaCausali = DataDBFactory.DBCreate().ExecuteRead<List<RigaCausaleContabile>>(
                string.Format("SELECT CodCausale, Descrizione FROM COGCausaliContabili WHERE Operazione <> 0"));
            Entity.CausaliContabiliElenco = new ObservableList<RigaCausaleContabile>(listaCausali);

            return Entity;
        }

        /// <summary>
        /// Dates are formatted with the current user's FormatInfo. A date range is printed only
        /// when both of its ends are non-null dates, so a range with one open end does not appear
        /// in the header.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selections = new List<TextItem>();
            FormatInfo info = CurrentUserContext.Data(UserContext.Current);

            if (Entity.Rettifica)
            {
                selections.Add(new TextItem("Registrazioni di rettifica", -1));
            }
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                selections.Add(new TextItem("Registrazione Dal {0} Al {1}", -1, Entity.DataRegistrazioneDa.ToString(info), Entity.DataRegistrazioneA.ToString(info)));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaDa) && !DBHelper.IsNullDate(Entity.DataCompetenzaA))
            {
                selections.Add(new TextItem("Competenza Dal {0} Al {1}", -1, Entity.DataCompetenzaDa.ToString(info), Entity.DataCompetenzaA.ToString(info)));
            }
            if (!DBHelper.IsNullDate(Entity.UltimaModificaDa) && !DBHelper.IsNullDate(Entity.UltimaModificaA))
            {
                selections.Add(new TextItem("Ultima Modifica Dal {0} Al {1}", -1, Entity.UltimaModificaDa.ToString(info), Entity.UltimaModificaA.ToString(info)));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NumeroPrimaNotaDa))
            {
                selections.Add(new TextItem("Dal Numero {0}", -1, Entity.NumeroPrimaNotaDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NumeroPrimaNotaA))
            {
                selections.Add(new TextItem("Fino al Numero {0}", -1, Entity.NumeroPrimaNotaA));
            }
            // Protocol bounds are printed only when both document-number bounds are blank.
            // GetRecordSelections adds the protocol condition whether or not these bounds are
            // blank.
            if (string.IsNullOrWhiteSpace(Entity.NumeroPrimaNotaDa) && string.IsNullOrWhiteSpace(Entity.NumeroPrimaNotaA))
            {
                // A protocol bound of 0 counts as unset.
                if (Entity.NumeroProtocolloDa != 0)
                {
                    selections.Add(new TextItem("Dal Numero Protocollo {0}", -1, Entity.NumeroProtocolloDa.ToString()));
                }
                if (Entity.NumeroProtocolloA != 0)
                {
                    selections.Add(new TextItem("Fino al Numero Protocollo {0}", -1, Entity.NumeroProtocolloA.ToString()));
                }
            }

            return selections;
        }

        /// <summary>
        /// Starts from the base parameters and adds one condition for each active filter, all on
        /// COGPrimeNoteTeste.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters paramList = base.GetRecordSelections();

            // Any TipoPrimeNote value not listed here adds no condition on Provvisoria or
            // Rettifica. Incompleta requires Provvisoria true, with Rettifica matching the
            // entity's Rettifica flag.
            switch (Entity.TipoPrimeNote)
            {
                case Enum.TipoPrimaNota.Rettifica:
                    paramList.Add(new DataParameter("Rettifica", "Rettifica", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, false));
                    break;
                case Enum.TipoPrimaNota.Provvisoria:
                    paramList.Add(new DataParameter("Provvisoria", "Provvisoria", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, false));
                    break;
                case Enum.TipoPrimaNota.Incompleta:
                    paramList.Add(new DataParameter("Provvisoria", "Provvisoria", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, true));
                    if (Entity.Rettifica)
                    {
                        paramList.Add(new DataParameter("Rettifica", "Rettifica", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, true));
                    }
                    else
                    {
                        paramList.Add(new DataParameter("Rettifica", "Rettifica", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, false));
                    }
                    break;
            }

            // Each checked box adds a register code: Acquisti 1, Vendite 2, Corrispettivi 3,
            // Contabile 0. For example, Acquisti and Vendite checked gives TipoRegIva In (1, 2).
            // With no box checked, no condition is added and all register types pass.
            List<int> regIva = new List<int>();
            if (Entity.IvaAcquisti)
            {
                regIva.Add(1);
            }
            if (Entity.IvaVendite)
            {
                regIva.Add(2);
            }
            if (Entity.IvaCorrispettivi)
            {
                regIva.Add(3);
            }
            if (Entity.Contabile)
            {
                regIva.Add(0);
            }

            if (regIva.Count != 0)
            {
                paramList.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGPrimeNoteTeste", DataType.Int, Operator.In, regIva.ToArray()));
            }

            // CodBetween turns the two text bounds into the NumeroDocumento Between values, using
            // the string length declared on NumeroPrimaNotaA. An empty result adds no condition.
            IList<string> numeroDocumentoRange = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                Entity.NumeroPrimaNotaDa, Entity.NumeroPrimaNotaA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroPrimaNotaA"), false, "COGPrimeNoteTeste", "NumeroDocumento");
            if (numeroDocumentoRange.Count > 0)
            {
                paramList.Add(new DataParameter("NumeroDocumento", "NumeroDocumento", "COGPrimeNoteTeste", DataType.String, Operator.Between, numeroDocumentoRange));
            }

            // CodiciDaA does the same for protocol numbers; an empty list adds no condition.
            IList<int> protocolloRange = UtilityGestionale.CodiciDaA(Entity.NumeroProtocolloDa, Entity.NumeroProtocolloA, false);
            if (protocolloRange.Count > 0)
            {
                paramList.Add(new DataParameter("Protocollo", "Protocollo", "COGPrimeNoteTeste", DataType.Int, Operator.Between, protocolloRange));
            }

            // With no causal checked, no CodCausale condition is added and every causal passes.
            IList<string> causaliSelezionate = RiempiListaCausaliSelezionate();
            if (causaliSelezionate.Count > 0)
            {
                paramList.Add(new DataParameter("ListaCausaliContabili", "CodCausale", "COGPrimeNoteTeste", DataType.String, Operator.In, causaliSelezionate));
            }

            return paramList;
        }

        /// <summary>
        /// Returns the CodCausale of each checked row in list order. The result is empty when the
        /// causals list was never loaded.
        /// </summary>
        private List<string> RiempiListaCausaliSelezionate()
        {
            List<string> returnValue = new List<string>();
            if (Entity.CausaliContabiliElenco == null)
            {
                return returnValue;
            }
            foreach (RigaCausaleContabile riga in Entity.CausaliContabiliElenco)
            {
                if (riga.IsChecked)
                {
                    returnValue.Add(riga.CodCausale);
                }
            }

            return returnValue;
        }

        #endregion

    } // Fine Engine Classe ListaContabileEngine




} // Fine namespace Pellarex.Contabilita
