namespace UpdateManager
{
    /// <summary>
    /// HTTP method of a REST call to the updates server.
    /// </summary>
    public enum RestFullAction
    {
        GET
    }
}
