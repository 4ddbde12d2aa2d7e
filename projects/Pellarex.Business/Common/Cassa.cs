using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Settings of one cash register, identified by Workstation. Unlike the parameter records, it
    /// does not derive from EntityDataInfoBase, and it has no explicit constructor. Serial settings
    /// (PortaCOMCassa, VelocitaCOMCassa) and network settings (IndirizzoIP, Porta) sit side by
    /// side, and nothing here says which applies. Porta is a string, so no numeric range is checked
    /// here. The Registratore Ids are ints, so an unassigned slot reads as 0. CodDeposito,
    /// CodDepositoCliente, CodDepositoReso and IdCassaFattureRegistratore reuse column names from
    /// ParametriScontrini but hold separate values per register. Enum properties are written by
    /// member name by default. Renaming a member of ModelloCassa, PortaCOMCassa, VelocitaCOMCassa
    /// or TipoPagamentoCassa therefore changes the wire form.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Cassa
    {
        /// <summary>
        /// Identificativo Workstation
        /// </summary>
        [DataMember()]
        [Column(Name = "Workstation")]
        public string Workstation { get; set; }
        /// <summary>
        /// Tipo di stampante fiscale, registratore telematico 
        /// o passa-file per stampa di bollettari elettronici.
        /// </summary>
        [DataMember()]
        [Column(Name = "ModelloCassa")]
        public ModelloCassa ModelloCassa { get; set; }
        /// <summary>
        /// Porta seriale cassa
        /// </summary>
        [DataMember()]
        [Column(Name = "PortaCOMCassa")]
        public PortaCOMCassa PortaCOMCassa { get; set; }
        /// <summary>
        /// Velocità porta seriale cassa
        /// </summary>
        [DataMember()]
        [Column(Name = "VelocitaCOMCassa")]
        public VelocitaCOMCassa VelocitaCOMCassa { get; set; }
        /// <summary>
        /// Tipo Pagamento cassa contanti:
        /// 0:disabilitato, 
        /// 1:Emissione scontrino/totalizzat, 
        /// 2:Emissioni ricevute doc.Collegato, 
        /// 3:Emissione ricevute fasiscali, 
        /// 4:Emissione CrediNote doc.collegato, 
        /// 5:Emissione CrediNote fasiscali
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoPagamentoContanti")]
        public TipoPagamentoCassa TipoPagamentoContanti { get; set; }
        /// <summary>
        /// Tipo Pagamento cassa carta di credito:
        /// 0:disabilitato, 
        /// 1:Emissione scontrino/totalizzat, 
        /// 2:Emissioni ricevute doc.Collegato, 
        /// 3:Emissione ricevute fasiscali, 
        /// 4:Emissione CrediNote doc.collegato, 
        /// 5:Emissione CrediNote fasiscali
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoPagamentoCartaCredito")]
        public TipoPagamentoCassa TipoPagamentoCartaCredito { get; set; }
        /// <summary>
        /// Tipo Pagamento cassa assegno:
        /// 0:disabilitato, 
        /// 1:Emissione scontrino/totalizzat, 
        /// 2:Emissioni ricevute doc.Collegato, 
        /// 3:Emissione ricevute fasiscali, 
        /// 4:Emissione CrediNote doc.collegato, 
        /// 5:Emissione CrediNote fasiscali
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoPagamentoAssegno")]
        public TipoPagamentoCassa TipoPagamentoAssegno { get; set; }
        /// <summary>
        /// Tipo Pagamento cassa POS:
        /// 0:disabilitato, 
        /// 1:Emissione scontrino/totalizzat, 
        /// 2:Emissioni ricevute doc.Collegato, 
        /// 3:Emissione ricevute fasiscali, 
        /// 4:Emissione CrediNote doc.collegato, 
        /// 5:Emissione CrediNote fasiscali
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoPagamentoPOS")]
        public TipoPagamentoCassa TipoPagamentoPOS { get; set; }

        /// <summary>
        /// Tipo Pagamento cassa Non Riscossso:
        /// 0:disabilitato, 
        /// 1:Emissione scontrino/totalizzat, 
        /// 2:Emissioni ricevute doc.Collegato, 
        /// 3:Emissione ricevute fasiscali, 
        /// 4:Emissione CrediNote doc.collegato, 
        /// 5:Emissione CrediNote fasiscali
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoPagamentoNonRiscosso")]
        public TipoPagamentoCassa TipoPagamentoNonRiscosso { get; set; }

        /// <summary>
        /// Tipo Pagamento cassa BuoniPasto:
        /// 0:disabilitato, 
        /// 1:Emissione scontrino/totalizzat, 
        /// 2:Emissioni ricevute doc.Collegato, 
        /// 3:Emissione ricevute fasiscali, 
        /// 4:Emissione CrediNote doc.collegato, 
        /// 5:Emissione CrediNote fasiscali
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoPagamentoBuonoPasto")]
        public TipoPagamentoCassa TipoPagamentoBuonoPasto { get; set; }

        /// <summary>
        /// Lastre per registratori di cassa telematici
        /// </summary>
        /// IdCassaContanti
        [DataMember()]
        [Column(Name = "IdCassaContantiRegistratore")]
        public int IdCassaContantiRegistratore { get; set; }
        /// IdCassaAssegno
        [DataMember()]
        [Column(Name = "IdCassaAssegnoRegistratore")]
        public int IdCassaAssegnoRegistratore { get; set; }
        /// IdCassaCartaCredito
        [DataMember()]
        [Column(Name = "IdCassaCartaCreditoRegistratore")]
        public int IdCassaCartaCreditoRegistratore { get; set; }
        /// IdCassaPOS
        [DataMember()]
        [Column(Name = "IdCassaPOSRegistratore")]
        public int IdCassaPOSRegistratore { get; set; }
        /// IdCassaBuonoPasto
        [DataMember()]
        [Column(Name = "IdCassaBuonoPastoRegistratore")]
        public int IdCassaBuonoPastoRegistratore { get; set; }
        /// IdCassaFatture
        [DataMember()]
        [Column(Name = "IdCassaFattureRegistratore")]
        public int IdCassaFattureRegistratore { get; set; }



        /// <summary>
        /// Codice del deposito
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDeposito")]
        public string Deposito { get; set; }
        /// <summary>
        /// Codice del deposito Cliente
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepositoCliente")]
        public string DepositoCliente { get; set; }
        /// <summary>
        /// Codice del deposito per i resi
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepositoReso")]
        public string CodDepositoReso { get; set; }
       
        /// <summary>
        /// Codice del sezionale iva
        /// </summary>
        [DataMember()]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva { get; set; }
        /// <summary>
        /// Indirizzo IP per connessioni di rete al registratore di cassa
        /// </summary>
        [DataMember()]
        [Column(Name = "IndirizzoIP")]
        public string IndirizzoIP { get; set; }
        /// <summary>
        /// Porta per connessioni di rete al registratore di cassa
        /// </summary>
        [DataMember()]
        [Column(Name = "Porta")]
        public string Porta { get; set; }
    }
}
