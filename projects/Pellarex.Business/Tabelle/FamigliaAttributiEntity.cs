/*
 * Represents an attribute family whose detail rows in RigheFamigliaAttributi define the attributes
 * it carries. OnIsValid rejects duplicate CategoriaAttributo values among the rows and caps how
 * many rows may use each data type. It adds one message for each exceeded limit rather than
 * stopping at the first. FamigliaAttributo and Descrizione are mapped columns marked Required; the
 * rows and the FamigliaUtilizzata flag are serialized only.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class FamigliaAttributiEntity : AbstractCardEntity
    {
        #region Member

        string mFamigliaAttributo;
        string mDescrizione;

        #endregion

        #region IsValid

        protected override void OnIsValid(MessageList messageList)
        {

            // Duplicate categories are reported through the collection's own rule, keyed by the
            // row property name CategoriaAttributo.
            RigheFamigliaAttributi.CheckDuplicatedValueRule("CategoriaAttributo", new MessageItem("Attributo duplicato", -1), messageList);

            // Each type is counted in its own pass over the rows; types not listed here have no
            // limit.
            int iTesto = RigheFamigliaAttributi.Where(a => a.TipoDato == Enum.TipoDatoAttributo.String).Count();
            int iNumerico = RigheFamigliaAttributi.Where(a => a.TipoDato == Enum.TipoDatoAttributo.Decimal).Count();
            int iPercentuale = RigheFamigliaAttributi.Where(a => a.TipoDato == Enum.TipoDatoAttributo.Percent).Count();
            int iData = RigheFamigliaAttributi.Where(a => a.TipoDato == Enum.TipoDatoAttributo.Date).Count();
            int iBooleano = RigheFamigliaAttributi.Where(a => a.TipoDato == Enum.TipoDatoAttributo.Boolean).Count();

            // Limits are inclusive: exactly 10 text rows pass and 11 fail.
            if (iTesto > 10)
                messageList.Add(new MessageItem("Superato il numero massimo (10) di attributi di tipo Testo", -1));

            // Decimal and Percent share one cap: 3 numeric rows plus 3 percentage rows give 6 and
            // fail, though each count alone is within 5.
            if (iNumerico + iPercentuale > 5)
                messageList.Add(new MessageItem("Superato il numero massimo (5) di attributi di tipo Numerico/Percentuale", -1));

            if (iData > 5)
                messageList.Add(new MessageItem("Superato il numero massimo (5) di attributi di tipo Data", -1));

            if (iBooleano > 10)
                messageList.Add(new MessageItem("Superato il numero massimo (10) di attributi di tipo Booleano", -1));
        }

        #endregion

        #region Colonne del Database

        /// <summary>
        /// The property is named FamigliaAttributo but maps to column CodFamigliaAttributo, the
        /// same column RigaFamigliaAttributi uses; notifications carry the property name.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodFamigliaAttributo")]
        public String FamigliaAttributo
        {
            get
            {
                return this.mFamigliaAttributo;
            }
            set
            {
                if (this.mFamigliaAttributo != value)
                {
                    RaiseNotifyPropertyChanging("FamigliaAttributo");
                    this.mFamigliaAttributo = value;
                    RaiseNotifyPropertyChanged("FamigliaAttributo");
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #endregion

        [DataMember]
        public ObservableSlave1N<RigaFamigliaAttributi> RigheFamigliaAttributi { get; set; }
        /// <summary>
        /// Serialized flag with no Column mapping, and validation does not read it.
        /// </summary>
        [DataMember]
        public bool FamigliaUtilizzata { get; set; }
    }
}
