/*
 * Holds one region/province record together with its rows of carrier weight bands. OnIsValid
 * checks the header fields, then per-row rules, then overlaps between bands, adding one error
 * message per problem found. Each scalar property raises changing and changed notifications around
 * its field write, and only when the value actually changes.
 */
using Pellarex.EstroAF;
using System;
using System.Data.Common;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VettoriProvinciaEntity : AbstractCardEntity
    {
        /// <summary>
        /// Metodo per la validazione dell'entity
        /// </summary>
        /// <param name="messageList">messageList</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // The two header checks are independent, so both errors can be added at once. A value
            // made only of spaces counts as missing.
            if (string.IsNullOrWhiteSpace(Regione))
            {
                messageList.Add(new MessageItem("Impostare la Regione", -1, MessageType.Error));
            }
            if (string.IsNullOrWhiteSpace(Provincia))
            {
                messageList.Add(new MessageItem("Impostare la Provincia", -1, MessageType.Error));
            }


            RowValidations thisValidRules = new RowValidations();
            // Only a reversed range is rejected. A band with DalPeso equal to AlPeso, such as 5 to
            // 5, passes this rule.
            thisValidRules.Add(new RowValidation<RegioniProvinceRighe>
            {
                Predicate = a => a.DalPeso > a.AlPeso,
                Message = (row, pos) => new MessageItem("Riga: {0} - Dal peso è maggiore di Al Peso", -1, "DalPeso", MessageType.Error, pos)
            });
            // This rule fires only when a carrier is set. A row with IdVettore 0 and both weights
            // 0 is reported by the next rule instead, so it gets one error, not two.
            thisValidRules.Add(new RowValidation<RegioniProvinceRighe>
            {
                Predicate = a => a.DalPeso == 0 && a.AlPeso == 0 && a.IdVettore != 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - impostare il peso dal e il peso al", -1, "DalPeso", MessageType.Error, pos)
            });
            thisValidRules.Add(new RowValidation<RegioniProvinceRighe>
            {
                Predicate = a => a.IdVettore == 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il vettore", -1, "IdVettore", MessageType.Error, pos)
            });
            // The three rules are handed to the row collection as a group, together with the same
            // message list the header checks use.
            VettoriProvinciaRighe.CheckValidationRules
            (
                thisValidRules,
                messageList
            );

            //Controllo sovrapposizioni scaglioni
            foreach (var riga in this.VettoriProvinciaRighe)
            {
                // Another row overlaps if its inclusive range contains either endpoint of this
                // row. Bands 0–10 and 10–20 therefore clash at 10. When one band encloses another,
                // only the inner one is flagged: for 0–100 and 10–20, the row 0–100 contains 10,
                // but 10–20 contains neither 0 nor 100. Rows are told apart by IdRiga, so a row is
                // never compared with itself.
                if (this.VettoriProvinciaRighe.Where(a => ((a.DalPeso <= (riga.DalPeso) && a.AlPeso >= (riga.DalPeso)) || (a.DalPeso <= (riga.AlPeso) && a.AlPeso >= (riga.AlPeso))) && a.IdRiga != riga.IdRiga).Count() > 0)
                {
                    // The message uses NrRiga, the row number, rather than IdRiga. Each
                    // overlapping row adds its own message, so a clashing pair produces two
                    // errors.
                    messageList.Add(new MessageItem(String.Format("Riga: {0} - ci sono scaglioni sovrapposti", riga.NrRiga), -1, MessageType.Error));
                }
            }
        }


        #region PROPERTY
        /// <summary>
        /// The band rows carry no Column attribute, unlike the scalar fields below. They are still
        /// serialized as a data member.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RegioniProvinceRighe> VettoriProvinciaRighe { get; set; }

        int mIdRegioneProvincia;
        /// <summary>
        /// Campo IdRegioneProvincia di tipo int
        /// </summary>
        [DataMember]
        [Column(Name = "IdRegioneProvincia")]
        public int IdRegioneProvincia
        {
            get { return mIdRegioneProvincia; }
            set
            {
                // Comparing first means assigning an equal value raises no events. Changing is
                // raised before the field is written and changed after it, so handlers see the old
                // value and then the new one.
                if (mIdRegioneProvincia != value)
                {
                    RaiseNotifyPropertyChanging("IdRegioneProvincia");
                    mIdRegioneProvincia = value;
                    this.RaiseNotifyPropertyChanged("IdRegioneProvincia");
                }
            }
        }

        int midVettoreDefault;
        /// <summary>
        /// Campo idVettoreDefault di tipo int
        /// </summary>
        [DataMember]
        [Column(Name = "idVettoreDefault")]
        public int idVettoreDefault
        {
            get { return midVettoreDefault; }
            set
            {
                if (midVettoreDefault != value)
                {
                    RaiseNotifyPropertyChanging("idVettoreDefault");
                    midVettoreDefault = value;
                    this.RaiseNotifyPropertyChanged("idVettoreDefault");
                }
            }
        }

        string mRegione;
        /// <summary>
        /// Campo Regione (colonna CodRegione)
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegione")]
        public string Regione
        {
            get { return mRegione; }
            set
            {
                // For strings != compares content, so setting a different instance with the same
                // text raises no notifications.
                if (mRegione != value)
                {
                    RaiseNotifyPropertyChanging("Regione");
                    mRegione = value;
                    this.RaiseNotifyPropertyChanged("Regione");
                }
            }
        }

        string mProvincia;
        /// <summary>
        /// Campo Provincia
        /// </summary>
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    this.RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        string mDescrizione;
        /// <summary>
        /// Campo Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }


        #endregion
    }



}
