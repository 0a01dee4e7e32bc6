namespace CALNOREN.JsonService.Client
{
    /// <summary>
    /// Marks a request type with the type its reply is read as, and the type read from an error reply.
    /// </summary>
    public interface IReturn<TResponse, TErrorResponse>
    {
    }

    public interface IReturn<TResponse> : IReturn<TResponse, ResponseMessage>
    {
    }
}
