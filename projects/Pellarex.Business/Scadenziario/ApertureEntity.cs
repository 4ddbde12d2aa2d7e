/*
 * Holds the opening instalment rows of a payment schedule, with a scheduled total and an opened
 * total whose difference is exposed as Differenza. Setters raise changing and changed
 * notifications only when the value really changes, and setting either total also notifies
 * Differenza. ModificaContributi spreads the Irpef, Enasarco, Inps and Inail amounts of
 * ParametriGenerazioneScadenze over one row in proportion to an amount. AggiornaSaldiScadenza
 * recomputes a row's closing and net balances, subtracting contributions when IsParcella holds.
 * All three read ParametriGenerazioneScadenze and its CambioEDI, so those must be set before any
 * of them is called.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Scadenziario {
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ApertureEntity : AbstractModalEntity {
        private ObservableList<RigaScadenza> mRigheScadenze;

        private decimal mTotaleScadenza;
        private decimal mTotaleAperture;

        private ParametriScadenzeApertura mParametriGenerazioneScadenze;

        /// <summary>
        /// Runs the base checks first, then adds one error per row whose Divisa is null or empty,
        /// so three such rows give three identical messages. RigheScadenze must not be null here,
        /// or the foreach throws.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
            base.OnIsValid(messageList);

            foreach (var item in RigheScadenze) {
                if (string.IsNullOrEmpty(item.Divisa)) {
                    messageList.Add(new MessageItem("Sono presenti righe in cui la Divisa non è stata valorizzata.", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// The setter compares by reference, so assigning the same list instance raises no
        /// notification even if its contents changed.
        /// </summary>
        [DataMember, Column(Name = "RigheScadenze")]
        public ObservableList<RigaScadenza> RigheScadenze {
            get { return mRigheScadenze; }
            set {
                if (mRigheScadenze != value) {
                    RaiseNotifyPropertyChanging("RigheScadenze");
                    mRigheScadenze = value;
                    RaiseNotifyPropertyChanged("RigheScadenze");
                }
            }
        }

        [DataMember, Column(Name = "TotaleScadenza")]
        public decimal TotaleScadenza {
            get { return mTotaleScadenza; }
            set {
                if (mTotaleScadenza != value) {
                    // Differenza is derived from this total, so its notifications wrap the ones
                    // for TotaleScadenza and listeners see both values change together.
                    RaiseNotifyPropertyChanging("Differenza");
                    RaiseNotifyPropertyChanging("TotaleScadenza");

                    mTotaleScadenza = value;

                    RaiseNotifyPropertyChanged("TotaleScadenza");
                    RaiseNotifyPropertyChanged("Differenza");
                }
            }
        }

        [DataMember, Column(Name = "TotaleAperture")]
        public decimal TotaleAperture {
            get { return mTotaleAperture; }
            set {
                if (mTotaleAperture != value) {
                    // Same wrapping as TotaleScadenza, because Differenza also depends on this
                    // total.
                    RaiseNotifyPropertyChanging("Differenza");
                    RaiseNotifyPropertyChanging("TotaleAperture");

                    mTotaleAperture = value;

                    RaiseNotifyPropertyChanged("TotaleAperture");
                    RaiseNotifyPropertyChanged("Differenza");
                }
            }
        }

        [DataMember]
        public decimal Differenza {
            // Computed on every read: with TotaleScadenza 1000 and TotaleAperture 800 it returns
            // 200. The empty setter accepts and discards any assigned value, including one from
            // deserialization.
            get { return TotaleScadenza - TotaleAperture; }
            set { }
        }

        [DataMember]
        public ParametriScadenzeApertura ParametriGenerazioneScadenze {
            get { return mParametriGenerazioneScadenze; }
            set {
                if (mParametriGenerazioneScadenze != value) {
                    RaiseNotifyPropertyChanging("ParametriGenerazioneScadenze");
                    mParametriGenerazioneScadenze = value;
                    RaiseNotifyPropertyChanged("ParametriGenerazioneScadenze");
                }
            }
        }

        [DataMember]
        public CondizionePagamento CondizionePagamentoEDI { get; set; }

        /// <summary>
        /// Restituisce true se il tipo anagrafica è fornitore e i contributi sono valorizzati
        /// </summary>
        public Boolean IsParcella() {
            // True only for a Fornitore with at least one of the eight contribution amounts
            // non-zero, in either currency; a Cliente always gives false.
            return ParametriGenerazioneScadenze.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore &&
                (ParametriGenerazioneScadenze.ImportoEnasarco != 0 || ParametriGenerazioneScadenze.ImportoEnasarcoVB != 0
                || ParametriGenerazioneScadenze.ImportoInps != 0 || ParametriGenerazioneScadenze.ImportoInpsVB != 0
                || ParametriGenerazioneScadenze.ImportoIrpef != 0 || ParametriGenerazioneScadenze.ImportoIrpefVB != 0
                || ParametriGenerazioneScadenze.ImportoInail != 0 || ParametriGenerazioneScadenze.ImportoInailVB != 0);
        }

        /// <summary>
        /// Ridistribuisce i contributi su una riga scadenza in base all'importo.
        /// </summary>
        /// <param name="riga">Riga modificata</param>
        /// <param name="importo">Importo individuato</param>
        /// <param name="valutaBase">Se true considero l'importo come valuta base</param>
        public void ModificaContributi(RigaScadenza riga, decimal importo, bool valutaBase) {
            decimal rateo;

            // Determino il rateo
            rateo = 0;
            // The ratio is importo over the chosen total. For example, 250 of a Totale of 1000
            // gives 0.25, so an ImportoIrpef of 80 puts 20 on the row. A zero total gives a ratio
            // of 0, which zeroes every contribution on the row instead of dividing by zero.
            // valutaBase only picks the denominator; the same ratio scales both currencies.
            if (valutaBase)
                rateo = ParametriGenerazioneScadenze.TotaleVB == 0 ? 0 : importo / ParametriGenerazioneScadenze.TotaleVB;
            else
                rateo = ParametriGenerazioneScadenze.Totale == 0 ? 0 : importo / ParametriGenerazioneScadenze.Totale;

            // Importi principali
            riga.ImportoIrpef = ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(ParametriGenerazioneScadenze.ImportoIrpef * rateo);
            // Base-currency amounts are rounded with ValutaBase and document-currency amounts with
            // ValutaDocumento, each rounded separately.
            riga.ImportoIrpefVB = ParametriGenerazioneScadenze.CambioEDI.ValutaBase.Arrotonda(ParametriGenerazioneScadenze.ImportoIrpefVB * rateo);

            // Importi Enasarco
            riga.ImportoEnasarco = ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(ParametriGenerazioneScadenze.ImportoEnasarco * rateo);
            riga.ImportoEnasarcoVB = ParametriGenerazioneScadenze.CambioEDI.ValutaBase.Arrotonda(ParametriGenerazioneScadenze.ImportoEnasarcoVB * rateo);
            // The two Enasarco shares are scaled and rounded on their own, so they can differ by a
            // rounding unit from the scaled ImportoEnasarco.
            riga.EnasarcoPercipienti = ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(ParametriGenerazioneScadenze.EnasarcoPercipienti * rateo);
            riga.EnasarcoPercipientiVB = ParametriGenerazioneScadenze.CambioEDI.ValutaBase.Arrotonda(ParametriGenerazioneScadenze.EnasarcoPercipientiVB * rateo);
            riga.EnasarcoAzienda = ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(ParametriGenerazioneScadenze.EnasarcoAzienda * rateo);
            riga.EnasarcoAziendaVB = ParametriGenerazioneScadenze.CambioEDI.ValutaBase.Arrotonda(ParametriGenerazioneScadenze.EnasarcoAziendaVB * rateo);

            // Importi Ist.Prev
            riga.ImportoInps = ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(ParametriGenerazioneScadenze.ImportoInps * rateo);
            riga.ImportoInpsVB = ParametriGenerazioneScadenze.CambioEDI.ValutaBase.Arrotonda(ParametriGenerazioneScadenze.ImportoInpsVB * rateo);

            // Importi Inail
            riga.ImportoInail = ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(ParametriGenerazioneScadenze.ImportoInail * rateo);
            riga.ImportoInailVB = ParametriGenerazioneScadenze.CambioEDI.ValutaBase.Arrotonda(ParametriGenerazioneScadenze.ImportoInailVB * rateo);
        }

        /// <summary>
        /// For a Cliente the closing balance is Dare minus Avere; for any other type it is Avere
        /// minus Dare. Dare 500 and Avere 200 give 300 for a Cliente and -300 otherwise. The
        /// contribution fields on the row must already be set, for example by ModificaContributi,
        /// before the net balance is computed.
        /// </summary>
        public void AggiornaSaldiScadenza(RigaScadenza scadenza) {

            //Aggiorno il campo saldo iniziale
            if (scadenza.TipoAnagrafica == TipoAnagraficaOperativa.Cliente) {
                scadenza.SaldoChiusura = scadenza.ImportoDare - scadenza.ImportoAvere;
                scadenza.SaldoChiusuraVB = scadenza.ImportoDareVB - scadenza.ImportoAvereVB;
            }
            else {
                scadenza.SaldoChiusura = scadenza.ImportoAvere - scadenza.ImportoDare;
                scadenza.SaldoChiusuraVB = scadenza.ImportoAvereVB - scadenza.ImportoDareVB;
            }

            //Aggiora anche il campo Provvisorio In mano al cliente inizializzandolo uguale al Saldo di Chiusura.
            scadenza.SaldoChiusuraNoProvv = scadenza.SaldoChiusura;
            scadenza.SaldoChiusuraNoProvvVB = scadenza.SaldoChiusuraVB;

            // The net balance equals the closing balance unless IsParcella is true.
            scadenza.SaldoNetto = scadenza.SaldoChiusura;
            if (IsParcella()) {
                // With a positive balance, Irpef and EnasarcoPercipienti are subtracted, and so is
                // a third of Inps and of Inail, each third rounded. For example, 1000 with Irpef
                // 200, EnasarcoPercipienti 50, Inps 90 and Inail 0 gives 1000 - 200 - 50 - 30 - 0
                // = 720.
                if (scadenza.SaldoChiusura > 0) {
                    scadenza.SaldoNetto = scadenza.SaldoChiusura - scadenza.ImportoIrpef - scadenza.EnasarcoPercipienti -
                                        ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInps / 3) -
                                        ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInail / 3);
                }
                else {
                    // With a zero or negative balance, Irpef and EnasarcoPercipienti are added
                    // instead, while the Inps and Inail thirds are still subtracted.
                    scadenza.SaldoNetto = scadenza.SaldoChiusura + scadenza.ImportoIrpef + scadenza.EnasarcoPercipienti -
                                        ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInps / 3) -
                                        ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInail / 3);
                }
            }

            // Repeats the same steps on the base-currency fields, checking the sign of
            // SaldoChiusuraVB on its own.
            scadenza.SaldoNettoVB = scadenza.SaldoChiusuraVB;
            if (IsParcella()) {
                if (scadenza.SaldoChiusuraVB > 0) {
                    scadenza.SaldoNettoVB = scadenza.SaldoChiusuraVB - scadenza.ImportoIrpefVB - scadenza.EnasarcoPercipientiVB -
                                            ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInpsVB / 3) -
                                            ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInailVB / 3);
                }
                else {
                    scadenza.SaldoNettoVB = scadenza.SaldoChiusuraVB + scadenza.ImportoIrpefVB + scadenza.EnasarcoPercipientiVB -
                                            ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInpsVB / 3) -
                                            ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Arrotonda(scadenza.ImportoInailVB / 3);
                }
            }
        }
    }

}
