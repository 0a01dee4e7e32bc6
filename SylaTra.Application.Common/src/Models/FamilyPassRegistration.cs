/*
 * Bundles a family pass with two boolean feature flags, one for the pass and one for its benefits.
 */
namespace SylaTra.Application.Common.Models
{
    public class FamilyPassRegistration
    {
        public bool FamilyPassFeatureFlag { get; set; }
        public bool FamilyPassBenefitsFeatureFlag { get; set; }
        public FamilyPass FamilyPass { get; set; }
    }
}
