/*
 * Kinds of disclaimer content, such as privacy statement and terms.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum DisclaimerType
    {
        ContactUs,
        PrivacyStatement,
        TermsAndConditions,
        LicensingStatement,
        EnrollStudent
    }
}
