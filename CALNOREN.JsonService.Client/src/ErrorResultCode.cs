/*
 * Result codes carried by ResponseMessage and JsonServiceException; the client's own failures use
 * Unknown.
 */
namespace CALNOREN.JsonService.Client
{
    public enum ErrorResultCode
    {
        Unknown,
        NotAuthenticated,
        CommunicationFailure,
        NoStockOption,
        BarcodeExists,
        InvalidArgument,
        InvalidOperation
    }
}
