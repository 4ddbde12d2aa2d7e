namespace Pellarex.Operativi
{
    public partial class RigaDocumentoOperativo
    {
        #region [ Distinta base ]
        private VariantiAttributi mVariantiAttributi = new VariantiAttributi();

        // No part, column or SQL gives a source for these: plain settable properties.
        public VariantiAttributi VariantiAttributi
        {
            get { return mVariantiAttributi; }
            set { mVariantiAttributi = value; }
        }

        public bool ImplodeDistintaBase { get; set; }

        public string TipoEsportazione { get; set; }

        public decimal ScontoMaggiorazioneTestata { get; set; }

        public string Report { get; set; }
        #endregion
    }
}
