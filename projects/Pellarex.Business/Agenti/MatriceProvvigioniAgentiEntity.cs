/*
 * Editable entity that holds a combination of CategoriaAgente, CategoriaCliente and
 * CategoriaProvvigioneArticolo together with a CategoriaProvvigione, a Percentuale and a Priorita.
 * Every setter raises the changing notification before storing and the changed one after, and only
 * when the value differs. OnIsValid requires at least two of the three combination codes plus
 * CategoriaProvvigione. SettaPriorita derives Priorita from which codes are filled, so a row that
 * passes validation always matches one priority branch.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    [DataContract(Name = "MatriceProvvigioniAgentiEntity", Namespace = "http://www.pellarex.it/entity")]
    public class MatriceProvvigioniAgentiEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties. Strings compare by value, so assigning an
        /// equal string raises no notification.
        /// </summary>
        private string mCategoriaAgente;
        private string mCategoriaCliente;
        private string mCategoriaProvvigione;
        private string mCategoriaProvvigioneArticolo;
        private int mIdProvvigioneCategoria;
        private short mPriorita;
        private decimal mPercentuale;

        [DataMember, Column(Name = "CodCatAgente")]
        public string CategoriaAgente
        {
            get { return mCategoriaAgente; }
            set
            {
                if (mCategoriaAgente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaAgente");
                    mCategoriaAgente = value;
                    RaiseNotifyPropertyChanged("CategoriaAgente");
                }
            }
        }

        [DataMember, Column(Name = "CodCatCliente")]
        public string CategoriaCliente
        {
            get { return mCategoriaCliente; }
            set
            {
                if (mCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente");
                    mCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente");
                }
            }
        }

        /// <summary>
        /// Carries Required and is also checked in OnIsValid, which rejects a blank or
        /// whitespace-only value as well.
        /// </summary>
        [DataMember, Column(Name = "CodCatProvv"), Required]
        public string CategoriaProvvigione
        {
            get { return mCategoriaProvvigione; }
            set
            {
                if (mCategoriaProvvigione != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaProvvigione");
                    mCategoriaProvvigione = value;
                    RaiseNotifyPropertyChanged("CategoriaProvvigione");
                }
            }
        }

        [DataMember, Column(Name = "CodCatProvvArt")]
        public string CategoriaProvvigioneArticolo
        {
            get { return mCategoriaProvvigioneArticolo; }
            set
            {
                if (mCategoriaProvvigioneArticolo != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaProvvigioneArticolo");
                    mCategoriaProvvigioneArticolo = value;
                    RaiseNotifyPropertyChanged("CategoriaProvvigioneArticolo");
                }
            }
        }

        [DataMember, Column(Name = "IdProvvCat")]
        public int IdProvvigioneCategoria
        {
            get { return mIdProvvigioneCategoria; }
            set
            {
                if (mIdProvvigioneCategoria != value)
                {
                    RaiseNotifyPropertyChanging("IdProvvigioneCategoria");
                    mIdProvvigioneCategoria = value;
                    RaiseNotifyPropertyChanged("IdProvvigioneCategoria");
                }
            }
        }

        [DataMember, Column(Name = "Priorita")]
        public short Priorita
        {
            get { return mPriorita; }
            set
            {
                if (mPriorita != value)
                {
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        [DataMember, Column(Name = "PercProvv")]
        public decimal Percentuale
        {
            get { return mPercentuale; }
            set
            {
                if (mPercentuale != value)
                {
                    RaiseNotifyPropertyChanging("Percentuale");
                    mPercentuale = value;
                    RaiseNotifyPropertyChanged("Percentuale");
                }
            }
        }

        /// <summary>
        /// A code counts as missing when it is null, empty or whitespace, and two or more missing
        /// codes add an error. With only CategoriaAgente filled the count is 2 and the error is
        /// added; with CategoriaAgente and CategoriaCliente filled it is 1 and the check passes.
        /// Both errors can be added in the same call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            var nCategorie = 0;
            if (string.IsNullOrWhiteSpace(CategoriaAgente)) nCategorie++;
            if (string.IsNullOrWhiteSpace(CategoriaCliente)) nCategorie++;
            if (string.IsNullOrWhiteSpace(CategoriaProvvigioneArticolo)) nCategorie++;
            if (nCategorie >= 2) messageList.Add(new MessageItem("Inserire almeno due categorie", -1, MessageType.Error));
            if (string.IsNullOrWhiteSpace(CategoriaProvvigione))
                messageList.Add(new MessageItem("L'informazione sulla categoria di provvigione è obbligatoria", -1, MessageType.Error));
        }

        /// <summary>
        /// Tests the combinations from all three codes down to single pairs: all three give 1,
        /// CategoriaAgente with CategoriaCliente gives 2, CategoriaAgente with
        /// CategoriaProvvigioneArticolo gives 3, and CategoriaCliente with
        /// CategoriaProvvigioneArticolo gives 4. With CategoriaCliente blank and the other two
        /// filled, the first two tests fail and Priorita becomes 3. With fewer than two codes
        /// filled, no branch matches and Priorita keeps its previous value.
        /// </summary>
        public virtual void SettaPriorita()
        {
            if (!string.IsNullOrWhiteSpace(CategoriaAgente) && !string.IsNullOrWhiteSpace(CategoriaCliente) && !string.IsNullOrWhiteSpace(CategoriaProvvigioneArticolo)) Priorita = 1;
            else if (!string.IsNullOrWhiteSpace(CategoriaAgente) && !string.IsNullOrWhiteSpace(CategoriaCliente)) Priorita = 2;
            else if (!string.IsNullOrWhiteSpace(CategoriaAgente) && !string.IsNullOrWhiteSpace(CategoriaProvvigioneArticolo)) Priorita = 3;
            else if (!string.IsNullOrWhiteSpace(CategoriaCliente) && !string.IsNullOrWhiteSpace(CategoriaProvvigioneArticolo)) Priorita = 4;
        }
    }
}
