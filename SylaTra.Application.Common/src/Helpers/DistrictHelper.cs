namespace SylaTra.Application.Common.Helpers
{
    public static class DistrictHelper
    {
        /// <summary>
        /// Loads the signed-in parent's districts into the session.
        /// </summary>
        public static void PopulateAssociatedDistricts(bool invalidateCache)
        {
            SystemConfiguration.SessionState.AssociatedDistricts = Ioc.Resolve<IEndpointClient>()
                .GetAssociatedDistricts(SystemConfiguration.SessionState.SecurityContext.SessionToken, invalidateCache);
        }
    }
}
