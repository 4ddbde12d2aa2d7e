/*
 * Holds the state of a closing operation: the statement rows, a complete statement list, the
 * closing rows, the balances and a scheduled total whose difference from Saldo is exposed as
 * Differenza. Setters notify only on a real change, and Saldo and TotaleScadenza also notify
 * Differenza. ModificaContributi rescales a row's own contribution amounts by the ratio of a new
 * amount to an old one, rounding with Parametri.CambioEDI, so Parametri must be set first.
 * GeneraParametriCambio can be overridden to build the parameter object around a given Cambio.
 */
using Pellarex.Common;
using Pellarex.Scadenziario;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziario {
    public class ChiusureEntity : AbstractModalEntity {
        private ObservableList<RigaScadenza> mRigheEstratto;
        private ObservableList<RigaScadenza> mRigheChiusure;

        private decimal mSaldo;
        private decimal mSaldoVB;

        private decimal mSaldoReale;

        private decimal mTotaleScadenza;

        [DataMember]
        public ParametriScadenzeChiusura Parametri { get; set; }

        [DataMember, Column(Name = "RigheEstratto")]
        public ObservableList<RigaScadenza> RigheEstratto {
            get { return mRigheEstratto; }
            set {
                if (mRigheEstratto != value) {
                    RaiseNotifyPropertyChanging("RigheEstratto");

                    mRigheEstratto = value;

                    RaiseNotifyPropertyChanged("RigheEstratto");
                }
            }
        }

        [DataMember, Column(Name = "RigheChiusure")]
        public ObservableList<RigaScadenza> RigheChiusure {
            get { return mRigheChiusure; }
            set {
                if (mRigheChiusure != value) {
                    RaiseNotifyPropertyChanging("RigheChiusure");

                    mRigheChiusure = value;

                    RaiseNotifyPropertyChanged("RigheChiusure");
                }
            }
        }

        [DataMember, Column(Name = "Saldo")]
        public decimal Saldo {
            get { return mSaldo; }
            set {
                if (mSaldo != value) {
                    // Differenza depends on Saldo, so its notifications wrap the ones for Saldo.
                    RaiseNotifyPropertyChanging("Differenza");
                    RaiseNotifyPropertyChanging("Saldo");

                    mSaldo = value;

                    RaiseNotifyPropertyChanged("Saldo");
                    RaiseNotifyPropertyChanged("Differenza");
                }
            }
        }

        [DataMember, Column(Name = "SaldoVB")]
        public decimal SaldoVB {
            get { return mSaldoVB; }
            set {
                if (mSaldoVB != value) {
                    // Differenza uses only Saldo, so changing SaldoVB notifies just this property.
                    RaiseNotifyPropertyChanging("SaldoVB");

                    mSaldoVB = value;

                    RaiseNotifyPropertyChanged("SaldoVB");
                }
            }
        }

        [DataMember]
        public decimal SaldoReale {
            get { return mSaldoReale; }
            set {
                if (mSaldoReale != value) {
                    RaiseNotifyPropertyChanging("SaldoReale");

                    mSaldoReale = value;

                    RaiseNotifyPropertyChanged("SaldoReale");
                }
            }
        }

        [DataMember, Column(Name = "TotaleScadenza")]
        public decimal TotaleScadenza {
            get { return mTotaleScadenza; }
            set {
                if (mTotaleScadenza != value) {
                    RaiseNotifyPropertyChanging("Differenza");
                    RaiseNotifyPropertyChanging("TotaleScadenza");

                    mTotaleScadenza = value;

                    RaiseNotifyPropertyChanged("TotaleScadenza");
                    RaiseNotifyPropertyChanged("Differenza");
                }
            }
        }

        [DataMember]
        public decimal Differenza {
            // Computed on every read: TotaleScadenza 1000 and Saldo 600 give 400. The empty setter
            // discards any assigned value.
            get { return TotaleScadenza - Saldo; }
            set { }
        }

        private ObservableList<RigaScadenza> mRigheEstrattoCompleto;
        [DataMember]
        public ObservableList<RigaScadenza> RigheEstrattoCompleto {
            get { return mRigheEstrattoCompleto; }
            set {
                if (mRigheEstrattoCompleto != value) {
                    RaiseNotifyPropertyChanging("RigheEstrattoCompleto");

                    mRigheEstrattoCompleto = value;

                    RaiseNotifyPropertyChanged("RigheEstrattoCompleto");
                }
            }
        }


        /// <summary>
        /// Ridistribuisce i contributi su una riga scadenza percentualmente rispetto ad un importo
        /// </summary>
        /// <param name="riga">Riga modificata</param>
        /// <param name="importo">Importo individuato</param>
        /// <param name="oldImporto">Importo precedente della riga</param>
        public void ModificaContributi(RigaScadenza riga, decimal importo, decimal oldImporto) {
            // A zero previous amount leaves the row unchanged and avoids dividing by zero.
            if (oldImporto == 0)
                return;

            // The ratio scales the row's current values, not totals from the parameters. For
            // example, a change from 400 to 300 gives 0.75, turning an ImportoIrpef of 80 into 60.
            // Calling it again with the same pair scales again, so rounding and ratios compound.
            var rateo = importo / oldImporto;

            // Importi principali
            riga.ImportoIrpef = Parametri.CambioEDI.ValutaDocumento.Arrotonda(riga.ImportoIrpef * rateo);
            // The same ratio is applied to the base-currency amounts, which are rounded with
            // ValutaBase.
            riga.ImportoIrpefVB = Parametri.CambioEDI.ValutaBase.Arrotonda(riga.ImportoIrpefVB * rateo);

            // Importi Enasarco
            riga.ImportoEnasarco = Parametri.CambioEDI.ValutaDocumento.Arrotonda(riga.ImportoEnasarco * rateo);
            riga.ImportoEnasarcoVB = Parametri.CambioEDI.ValutaBase.Arrotonda(riga.ImportoEnasarcoVB * rateo);
            riga.EnasarcoPercipienti = Parametri.CambioEDI.ValutaDocumento.Arrotonda(riga.EnasarcoPercipienti * rateo);
            riga.EnasarcoPercipientiVB = Parametri.CambioEDI.ValutaBase.Arrotonda(riga.EnasarcoPercipientiVB * rateo);
            riga.EnasarcoAzienda = Parametri.CambioEDI.ValutaDocumento.Arrotonda(riga.EnasarcoAzienda * rateo);
            riga.EnasarcoAziendaVB = Parametri.CambioEDI.ValutaBase.Arrotonda(riga.EnasarcoAziendaVB * rateo);

            // Importi Ist.Prev
            riga.ImportoInps = Parametri.CambioEDI.ValutaDocumento.Arrotonda(riga.ImportoInps * rateo);
            riga.ImportoInpsVB = Parametri.CambioEDI.ValutaBase.Arrotonda(riga.ImportoInpsVB * rateo);

            // Importi Inail
            riga.ImportoInail = Parametri.CambioEDI.ValutaDocumento.Arrotonda(riga.ImportoInail * rateo);
            riga.ImportoInailVB = Parametri.CambioEDI.ValutaBase.Arrotonda(riga.ImportoInailVB * rateo);
        }

        /// <summary>
        /// The base version sets only CambioEDI on a new object; it is virtual so a subclass can
        /// return a richer parameter set.
        /// </summary>
        public virtual ChiusuraAutomaticaParamEntity GeneraParametriCambio(Cambio cambioEDI) {
            return new ChiusuraAutomaticaParamEntity() {
                CambioEDI = cambioEDI
            };
        }
    }

}
