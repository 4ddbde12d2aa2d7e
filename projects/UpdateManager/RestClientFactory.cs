/*
 * Lazily creates one RestClientUpdates on the first call and returns that same instance to every
 * later caller.
 */
namespace UpdateManager
{
    public static class RestClientFactory
    {
        private static RestClientUpdates mRestClient;

        public static RestClientUpdates CreateClient()
        {
            if (mRestClient == null)
                mRestClient = new RestClientUpdates();
            return mRestClient;
        }
    }
}
