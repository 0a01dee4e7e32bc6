/*
 * Three balance levels, ordered Low 0, Medium 1, High 2.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum BalanceState
    {
        Low,
        Medium,
        High
    }
}
