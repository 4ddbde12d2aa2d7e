/*
 * Holds the parameters and result tables of a four-state wizard built on AbstractWizardEntity,
 * whose flags select generating or deleting matricole for assets. The six string filters and the
 * two generate/delete flags are tagged with DataParameter Group "Filtri", which is also the first
 * state name returned by GetEntityStates, while the warning flag and the four tables carry no
 * group. The tables, three TempTable and one TempTable1N, start null and are only assigned from
 * outside; this class never fills or reads them. Every property setter skips unchanged values and
 * wraps the store between a changing and a changed notification.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entità GenerazioneMatricoleEntity: Generazione Matricole Cespiti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GenerazioneMatricoleEntity : AbstractWizardEntity
    {
        #region Base

        //****************************************************
        // Base
        //****************************************************

        protected override void OnIsValid(MessageList messageList)
        {
        }
        /// <summary>
        /// Returns a fresh list on each call, in the order listed. "Filtri" here and the Group
        /// value on the filter properties are written as the same literal, and C# string equality
        /// is case-sensitive, so any comparison between them needs both spelled identically.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string> { "Filtri", "Simulazione", "ListaControllo", "Esito" };
        }

        #endregion Base


        #region Proprietà

        //*******************************************
        // Proprietà Textbox
        //*******************************************

        #region DalCespite

        private string mDalCespite;

        /// <summary>
        /// No check here ties DalCespite to AlCespite: either may be null or empty, and nothing
        /// requires the first to sort before the second, since this entity's validation adds no
        /// messages.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string DalCespite
        {
            get { return mDalCespite; }
            set
            {
                if (mDalCespite != value)
                {
                    RaiseNotifyPropertyChanging("DalCespite");
                    mDalCespite = value;
                    RaiseNotifyPropertyChanged("DalCespite");
                }
            }
        }
        #endregion

        #region AlCespite

        private string mAlCespite;

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string AlCespite
        {
            get { return mAlCespite; }
            set
            {
                if (mAlCespite != value)
                {
                    RaiseNotifyPropertyChanging("AlCespite");
                    mAlCespite = value;
                    RaiseNotifyPropertyChanged("AlCespite");
                }
            }
        }
        #endregion

        #region Categoria

        private string mCategoria;

        /// <summary>
        /// Categoria, like the other string filters, accepts null, empty or any text without
        /// trimming; the setter stores the value exactly as given.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }
        #endregion


        #region AnagraficaCespite

        private string mAnagraficaCespite;

        /// <summary>
        /// AnagraficaCespite, Classe and SottoClasse share their property names with
        /// RigaMatricoleDaCreareCancellare, where the same names are tagged with the columns
        /// CodArt, CodClasseCespite and CodSottoClasseCespite.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string AnagraficaCespite
        {
            get { return mAnagraficaCespite; }
            set
            {
                if (mAnagraficaCespite != value)
                {
                    RaiseNotifyPropertyChanging("AnagraficaCespite");
                    mAnagraficaCespite = value;
                    RaiseNotifyPropertyChanged("AnagraficaCespite");
                }
            }
        }
        #endregion

        #region Classe

        private string mClasse;

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }
        #endregion

        #region SottoClasse

        private string mSottoClasse;

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string SottoClasse
        {
            get { return mSottoClasse; }
            set
            {
                if (mSottoClasse != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasse");
                    mSottoClasse = value;
                    RaiseNotifyPropertyChanged("SottoClasse");
                }
            }
        }
        #endregion

        #region GeneraMatricole

        private bool mGeneraMatricole;

        /// <summary>
        /// GeneraMatricole and EliminaMatricole are independent bools: nothing in this class stops
        /// both being true or both false, so any code reading them has to handle all four
        /// combinations.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool GeneraMatricole
        {
            get { return mGeneraMatricole; }
            set
            {
                if (mGeneraMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMatricole");
                    mGeneraMatricole = value;
                    RaiseNotifyPropertyChanged("GeneraMatricole");
                }
            }
        }
        #endregion

        #region EliminaMatricole

        private bool mEliminaMatricole;

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool EliminaMatricole
        {
            get { return mEliminaMatricole; }
            set
            {
                if (mEliminaMatricole != value)
                {
                    RaiseNotifyPropertyChanging("EliminaMatricole");
                    mEliminaMatricole = value;
                    RaiseNotifyPropertyChanged("EliminaMatricole");
                }
            }
        }
        #endregion

        #region WarningBloccanti

        private bool mWarningBloccanti;

        /// <summary>
        /// Unlike the filters above, and unlike the same-named property in SpeseManStraordEntity,
        /// this flag has no DataParameter Group, so it is not tagged as one of the Filtri
        /// parameters.
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        #endregion

        #region RigheMatricoleDaEliminare

        /// <summary>
        /// Each table property holds a reference. Adding or removing rows inside the table never
        /// passes through this setter, so only swapping in a different instance raises the
        /// notifications.
        /// </summary>
        private TempTable mRigheMatricoleDaEliminare;

        [DataMember]
        public TempTable RigheMatricoleDaEliminare
        {
            get { return mRigheMatricoleDaEliminare; }
            set
            {
                if (mRigheMatricoleDaEliminare != value)
                {
                    RaiseNotifyPropertyChanging("RigheMatricoleDaEliminare");
                    mRigheMatricoleDaEliminare = value;
                    RaiseNotifyPropertyChanged("RigheMatricoleDaEliminare");
                }
            }
        }
        #endregion


        #region RigheMatricoleDaGenerare

        private TempTable mRigheMatricoleDaGenerare;

        /// <summary>
        /// RigheMatricoleDaGenerare and RigheMatricoleDaEliminare have the same TempTable type, so
        /// the compiler cannot catch one being assigned where the other was meant.
        /// </summary>
        [DataMember]
        public TempTable RigheMatricoleDaGenerare
        {
            get { return mRigheMatricoleDaGenerare; }
            set
            {
                if (mRigheMatricoleDaGenerare != value)
                {
                    RaiseNotifyPropertyChanging("RigheMatricoleDaGenerare");
                    mRigheMatricoleDaGenerare = value;
                    RaiseNotifyPropertyChanged("RigheMatricoleDaGenerare");
                }
            }
        }
        #endregion

        #region MatricoleGenerateEliminate

        private TempTable mMatricoleGenerateEliminate;

        /// <summary>
        /// Like the other result tables it is a DataMember, so it is included when the entity is
        /// serialized.
        /// </summary>
        [DataMember]
        public TempTable MatricoleGenerateEliminate
        {
            get { return mMatricoleGenerateEliminate; }
            set
            {
                if (mMatricoleGenerateEliminate != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleGenerateEliminate");
                    mMatricoleGenerateEliminate = value;
                    RaiseNotifyPropertyChanged("MatricoleGenerateEliminate");
                }
            }
        }
        #endregion

        #region Esito

        private TempTable1N mEsito;

        /// <summary>
        /// Esito is the only TempTable1N here, a different type from the three TempTable
        /// properties, so it cannot be assigned in their place.
        /// </summary>
        [DataMember]
        public TempTable1N Esito
        {
            get { return mEsito; }
            set
            {
                if (mEsito != value)
                {
                    RaiseNotifyPropertyChanging("Esito");
                    mEsito = value;
                    RaiseNotifyPropertyChanged("Esito");
                }
            }
        }
        #endregion

        #endregion Proprietà
    }
}
