/*
 * Holds one localization key whose string value equals its constant name.
 */
namespace SylaTra.Application.Common.Localization
{
    public static class AddStudentLocalizationKeys
    {
        public const string DuplicateStudent = nameof(DuplicateStudent);
    }
}
