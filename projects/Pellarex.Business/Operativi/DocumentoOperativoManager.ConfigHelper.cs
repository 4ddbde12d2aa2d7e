namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager
    {
        #region [ ConfigHelper ]
        private ConfigHelper mConfigHelper;

        /// <summary>
        /// Server access and document handed to CausaleManager/CommandHelper; made once per manager.
        /// </summary>
        protected ConfigHelper ConfigHelper
        {
            get { return mConfigHelper ?? (mConfigHelper = new ConfigHelper(mServerCommand.AlbeTor, Entity)); }
        }
        #endregion
    }
}
