/*
 * Asks the UI command invoker for a scaled product image, sending the code, an optional file name
 * and the height under the key GetProductScaledImage, and casts the reply to a byte array.
 */
namespace Pellarex.EstroAF
{
    public class ImageCommand
    {
        protected CommandPattern.UICommandInvoker mCommandInvoker;

        internal ImageCommand(CommandPattern.UICommandInvoker invoker)
        {
            this.mCommandInvoker = invoker;
        }

        /// <summary>
        /// Same request with fileName set to null.
        /// </summary>
        public byte[] GetProductScaledImage(string codArt, int height)
        {
            return GetProductScaledImage(codArt, null, height);
        }

        public byte[] GetProductScaledImage(string codArt, string fileName, int height)
        {
            // A reply that is not a byte array throws InvalidCastException; null passes through.
            return (byte[])mCommandInvoker.Execute(
                new CommandPattern.UICommand()
                {
                    Key = "GetProductScaledImage",
                    Params = new object[] { codArt, fileName, height }
                }
            );
        }
    }

}
