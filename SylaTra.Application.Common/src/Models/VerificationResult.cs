/*
 * The two outcomes of a verification, Finish or Redo.
 */
namespace SylaTra.Application.Common.Models
{
    public enum VerificationResult
    {
        Finish,
        Redo
    }
}
