/*
 * Return key labels a keyboard can show, from Default to Continue; Default is zero.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ReturnKeyTypes
    {
        Default,
        Go,
        Google,
        Join,
        Next,
        Route,
        Search,
        Send,
        Yahoo,
        Done,
        EmergencyCall,
        Continue
    }
}
