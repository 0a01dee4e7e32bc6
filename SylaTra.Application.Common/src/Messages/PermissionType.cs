/*
 * Kinds of device permission, with Unknown first so that it is the default zero value.
 */
namespace SylaTra.Application.Common.Messages
{
    public enum PermissionType
    {
        Unknown,
        ReadPhoneState,
        ReceiveSMS,
        WriteCalendar
    }
}
