/*
 * Default error body: a message and an ErrorResultCode.
 */
namespace CALNOREN.JsonService.Client
{
    public class ResponseMessage
    {
        public string Message { get; set; }
        public ErrorResultCode ResultCode { get; set; }
    }
}
