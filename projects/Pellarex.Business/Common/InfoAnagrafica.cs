using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Info di un'anagrafica che intersecano le prime note 
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class InfoAnagrafica : EntityDataInfoBase
    {
        /// <summary>
        /// This constructor is the only way to set values from outside, because every setter is
        /// protected. Several bool and int parameters sit next to each other, so passing two in the
        /// wrong order still compiles. The trovato argument ends up in IsValid, perc in
        /// Percipiente, and saldo in SaldoContabile. There is no parameterless constructor. The
        /// DataContractSerializer does not need one, because it creates the object without running
        /// a constructor.
        /// </summary>
        public InfoAnagrafica(string conto, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, decimal saldo, string ragioneSociale, int idBancaCliente, int idBancaDitta, bool perc, bool trovato, bool fiscalitaAgevolata, bool soggettoInfragruppo, string divisa, string codAzienda)
        {
            this.Conto = conto;
            this.TipoAnagrafica = tipoAnagrafica;
            this.IdAnagrafica = idAnagrafica;
            this.SaldoContabile = saldo;
            this.RagioneSociale = ragioneSociale;
            this.IdBancaCliente = idBancaCliente;
            this.IdBancaDitta = idBancaDitta;
            this.Percipiente = perc;
            this.IsValid = trovato;
            this.FiscalitaAgevolata = fiscalitaAgevolata;
            this.SoggettoInfragruppo = soggettoInfragruppo;

            this.Divisa = divisa;
            this.CodAzienda = codAzienda;
        }

        [DataMember()]
        public string Conto { get; protected set; }

        [DataMember()]
        public string RagioneSociale { get; protected set; }

        [DataMember()]
        public TipoAnagraficaOperativa TipoAnagrafica { get; protected set; }

        [DataMember()]
        public int IdAnagrafica { get; protected set; }

        /// <summary>
        /// Banca del cliente
        /// </summary>
        [DataMember()]
        public int IdBancaCliente { get; protected set; }

        /// <summary>
        /// Banca della ditta
        /// </summary>
        [DataMember()]
        public int IdBancaDitta { get; protected set; }

        /// <summary>
        /// Saldo contabile
        /// </summary>
        [DataMember()]
        public decimal SaldoContabile { get; protected set; }

        [DataMember()]
        public bool Percipiente { get; protected set; }

        //Indica se il fornitore e fiscalita agevolata
        [DataMember()]
        public bool FiscalitaAgevolata { get; protected set; }

        /// <summary>
        /// Indica se il fornitore e un'azienda del gruppo
        /// </summary>
        [DataMember()]
        public bool SoggettoInfragruppo { get; protected set; }

        [DataMember()]
        public string Divisa { get; protected set; }

        /// <summary>
        /// Rappresenta il codice dell'azienda a cui appartiene l'anagrafica, interna o esterna.
        /// Identifica la societa a cui appartiene l'anagrafica, per il caso in cui intersechino tra piu aziende.
        /// </summary>
        [DataMember()]
        public string CodAzienda { get; protected set; }
    }
}
