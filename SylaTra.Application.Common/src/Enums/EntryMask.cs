/*
 * Input masks for entry fields; None is the zero default value.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum EntryMask
    {
        None,
        Phone,
        CreditCard,
        ZipCode,
        Currency,
        ExpirationDate,
        AccountNumber,
        CVV,
        AmexCVV
    }
}
