/*
 * Holds one row of a search configuration's filter list: the owning configuration code, row
 * identifiers, the IdFiltro that the parent checks for duplicates, and the table, field,
 * description and view names that the row refers to. Each property uses the same compare, notify
 * and store setter, and every field starts at its type default.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaFiltroConfigurazioneRicerca : AbstractUpdatableEntity
    {
        /// <summary>
        /// Its Column name CodConfigurazione is the same one the parent uses for its own
        /// Configurazione, and that shared column is what ties a row to its configuration; this
        /// class does not check that the two values match.
        /// </summary>
        [DataMember, Column(Name = "CodConfigurazione")]
        public string Configurazione
        {
            get { return mConfigurazione; }
            set
            {
                if (mConfigurazione != value)
                {
                    RaiseNotifyPropertyChanging("Configurazione");
                    mConfigurazione = value;
                    RaiseNotifyPropertyChanged("Configurazione");
                }
            }
        }
        /// <summary>
        /// The explicit initializers on these fields equal the language defaults; the data contract
        /// serializer does not run field initializers when it deserializes, so keeping them at
        /// default values avoids a difference between new and deserialized rows.
        /// </summary>
        private string mConfigurazione = null;

        /// <summary>
        /// IdRiga and NrRiga are separate values; nothing here keeps NrRiga sequential or unique
        /// among rows.
        /// </summary>
        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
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
        private int mIdRiga = 0;

        [DataMember, Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        private int mNrRiga = 0;

        /// <summary>
        /// IdFiltro is the key that FiltriConfigurazioneRicercaEntity.OnIsValid groups on; two rows
        /// with the same value, including the default 0, make the parent configuration invalid.
        /// </summary>
        [DataMember, Column(Name = "IdFiltro")]
        public int IdFiltro
        {
            get { return mIdFiltro; }
            set
            {
                if (mIdFiltro != value)
                {
                    RaiseNotifyPropertyChanging("IdFiltro");
                    mIdFiltro = value;
                    RaiseNotifyPropertyChanged("IdFiltro");
                }
            }
        }
        private int mIdFiltro = 0;

        /// <summary>
        /// NomeTabella, NomeCampo and NomeVista are plain stored strings; this class does not check
        /// that they name anything that actually exists.
        /// </summary>
        [DataMember, Column(Name = "NomeTabella")]
        public string NomeTabella
        {
            get { return mNomeTabella; }
            set
            {
                if (mNomeTabella != value)
                {
                    RaiseNotifyPropertyChanging("NomeTabella");
                    mNomeTabella = value;
                    RaiseNotifyPropertyChanged("NomeTabella");
                }
            }
        }
        private string mNomeTabella = null;

        [DataMember, Column(Name = "NomeCampo")]
        public string NomeCampo
        {
            get { return mNomeCampo; }
            set
            {
                if (mNomeCampo != value)
                {
                    RaiseNotifyPropertyChanging("NomeCampo");
                    mNomeCampo = value;
                    RaiseNotifyPropertyChanged("NomeCampo");
                }
            }
        }
        private string mNomeCampo = null;

        /// <summary>
        /// DescrizioneCampo is stored independently of NomeCampo, so the two can differ or be null
        /// on their own.
        /// </summary>
        [DataMember, Column(Name = "DescrizioneCampo")]
        public string DescrizioneCampo
        {
            get { return mDescrizioneCampo; }
            set
            {
                if (mDescrizioneCampo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCampo");
                    mDescrizioneCampo = value;
                    RaiseNotifyPropertyChanged("DescrizioneCampo");
                }
            }
        }
        private string mDescrizioneCampo = null;

        [DataMember, Column(Name = "NomeVista")]
        public string NomeVista
        {
            get { return mNomeVista; }
            set
            {
                if (mNomeVista != value)
                {
                    RaiseNotifyPropertyChanging("NomeVista");
                    mNomeVista = value;
                    RaiseNotifyPropertyChanged("NomeVista");
                }
            }
        }
        private string mNomeVista = null;
    }
}
