/*
 * Outcome of a verification step: a Finish or Redo result plus a title and message pair.
 */
namespace SylaTra.Application.Common.Models
{
    public interface IOut
    {
        VerificationResult ResultType { get; }
        (string title, string message) Result { get; }

    }

}
