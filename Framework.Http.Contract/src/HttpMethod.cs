namespace Framework.Http.Contract
{
    /// <summary>
    /// The HTTP methods a request of <see cref="IHttpService"/> can be made with.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Put,
        Post,
        Delete
    }
}
