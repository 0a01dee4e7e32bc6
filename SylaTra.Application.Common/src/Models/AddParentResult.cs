/*
 * Lists the outcomes of adding a parent; None, the first, is the default value.
 */
namespace SylaTra.Application.Common.Models
{
    public enum AddParentResult
    {
        None,
        Successful,
        AlreadyExists,
        FailedValidation
    }
}
