/*
 * Intervention settings layered on ImpostazioniVendite. SetParametriCRM copies six values from a
 * ParametriCRM object, and SetParametriMagazzino takes the quantity precision from the warehouse
 * company parameters, so both must be called to fill every property.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
    public class ImpostazioniIntervento : ImpostazioniVendite
    {
        /// <summary>
        /// Serialized under short II names. Five setters are protected, so outside code changes
        /// those values only through the two Set methods; the analytics and warehouse flags have
        /// public setters.
        /// </summary>
        [DataMember(Name=PropertyDataMember.II01)]
        public string ServizioDirittoChiamata { get; protected set; }

        [DataMember(Name = PropertyDataMember.II02)]
        public string ServizioViaggio { get; protected set; }        

        [DataMember(Name = PropertyDataMember.II03)]
        public bool GestioneAnaliticaInterventi { get; set; }

        [DataMember(Name = PropertyDataMember.II04)]
        public bool RegistraMagazzinoInterventi { get; set; }

        [DataMember(Name = PropertyDataMember.II05)]
        public string ServizioIntervento { get; protected set; }

        [DataMember(Name = PropertyDataMember.II06)]
        public bool AddebitaCostoOrarioServizioIntervento { get; protected set; }

        [DataMember(Name = PropertyDataMember.II07)]
        public short PrecisioneQuantita { get; protected set; }

        /// <summary>
        /// Overwrites all six CRM-derived values at once and leaves PrecisioneQuantita untouched.
        /// parametri must be non-null.
        /// </summary>
        public void SetParametriCRM(ParametriCRM parametri)
        {
            this.ServizioDirittoChiamata = parametri.ServizioDirittoChiamata;
            this.ServizioViaggio = parametri.ServizioViaggio;            
            this.GestioneAnaliticaInterventi = parametri.GestioneAnaliticaInterventi;
            this.RegistraMagazzinoInterventi = parametri.RegistraMagazzinoInterventi;
            this.ServizioIntervento = parametri.ServizioIntervento;
            this.AddebitaCostoOrarioServizioIntervento = parametri.AddebitaCostoOrarioServizioIntervento;
        }

        /// <summary>
        /// Reads PrecisioneQuantita through the ParametriAzienda view of the object; no other
        /// setting is changed.
        /// </summary>
        public void SetParametriMagazzino(ParametriAziendaMagazzino parametri)
        {
            this.PrecisioneQuantita = ((ParametriAzienda)parametri).PrecisioneQuantita;
        }
    }

}
