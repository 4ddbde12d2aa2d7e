/*
 * Carries the data for disposing of serial-numbered units of an asset: the asset code, the
 * quantity disposed, two lists of serial-number rows, and the identifiers of the asset movement
 * and of the row. Each setter raises the changing notification, stores the value and raises the
 * changed notification, but only when the new value differs from the stored one. OnIsValid is
 * empty, so this entity adds no validation messages of its own.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DismissioneMatricoleCespitiEntity : AbstractModalEntity
    {
        private string mCespite;
        private int mQuantitaDismessa;
        private ObservableList<RigaMatricoleCespiti> mRigheMatricole;
        private ObservableList<RigaMatricoleCespiti> mRigheMatricoleMovimento;
        private int mIdMovCespite;
        private int mIdRiga;

        protected override void OnIsValid(MessageList messageList) { }

        /// <summary>
        /// The DataParameter attribute binds Cespite, under the name codCespite, to the "Refresh"
        /// parameter group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "codCespite")]
        public string Cespite
        {
            get => mCespite;
            set
            {
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }

        /// <summary>
        /// No check ties this quantity to the number of rows in either list. Zero and negative
        /// values are stored as given.
        /// </summary>
        [DataMember]
        public int QuantitaDismessa
        {
            get => mQuantitaDismessa;
            set
            {
                if (mQuantitaDismessa != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDismessa");
                    mQuantitaDismessa = value;
                    RaiseNotifyPropertyChanged("QuantitaDismessa");
                }
            }
        }

        /// <summary>
        /// Only replacing the whole list passes through this setter. Adding or removing rows inside
        /// the current list raises no notification from this entity. Assigning the same instance
        /// again raises nothing.
        /// </summary>
        [DataMember]
        public ObservableList<RigaMatricoleCespiti> RigheMatricole
        {
            get => mRigheMatricole;
            set
            {
                if (mRigheMatricole != value)
                {
                    RaiseNotifyPropertyChanging("RigheMatricole");
                    mRigheMatricole = value;
                    RaiseNotifyPropertyChanged("RigheMatricole");
                }
            }
        }

        /// <summary>
        /// Kept as a separate list from RigheMatricole. Replacing one list does not touch the
        /// other.
        /// </summary>
        [DataMember]
        public ObservableList<RigaMatricoleCespiti> RigheMatricoleMovimento
        {
            get => mRigheMatricoleMovimento;
            set
            {
                if (mRigheMatricoleMovimento != value)
                {
                    RaiseNotifyPropertyChanging("RigheMatricoleMovimento");
                    mRigheMatricoleMovimento = value;
                    RaiseNotifyPropertyChanged("RigheMatricoleMovimento");
                }
            }
        }

        [DataMember]
        public int IdMovCespite
        {
            get => mIdMovCespite;
            set
            {
                if (mIdMovCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdMovCespite");
                    mIdMovCespite = value;
                    RaiseNotifyPropertyChanged("IdMovCespite");
                }
            }
        }

        [DataMember]
        public int IdRiga
        {
            get => mIdRiga;
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
    }
}
