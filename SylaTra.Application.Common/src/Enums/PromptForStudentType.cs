/*
 * Student prompt levels; the InactiveOk variants relax the Optional and Required levels.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum PromptForStudentType
    {
        None,
        OptionalInactiveOk,
        Optional,
        RequiredInactiveOk,
        Required
    }
}
