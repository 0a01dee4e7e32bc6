namespace TinyIoC
{
	/// <summary>
	/// RegisterSingle is declared first, so it is this enum's default value of zero. Reordering the
	/// members changes what an unset value means.
	/// </summary>
	public enum DuplicateImplementationActions
	{
		RegisterSingle,
		RegisterMultiple,
		Fail
	}

    /// <summary>
    /// Options for handling failure during named resolutions.
    /// <list type="table">
    /// <listheader><term>Option</term><description>Result</description></listheader>
    /// <item><term>AttemptUnnamedResolution</term><description>Attempt to 'fall back' to un-named resolutions.</description></item>
    /// <item><term>Fail</term><description>Fail if the named resolution does not succeed.</description></item>
    /// </list>
    /// </summary>
	public enum NamedResolutionFailureActions
	{
		/// <summary>
		/// AttemptUnnamedResolution is declared first, so an unset value falls back to unnamed
		/// resolution rather than failing.
		/// </summary>
		AttemptUnnamedResolution,
		Fail
	}

    /// <summary>
    /// Options for how to process unregistered types when attempting to resolve them
    /// </summary>
	public enum UnregisteredResolutionActions
	{
		/// <summary>
		/// Attempt to resolve the type, even if it has not been registered.
		/// </summary>
		AttemptResolve,
		/// <summary>
		/// Fail only if a registration for the exact requested type is not found.
		/// </summary>
		Fail,
		GenericsOnly
	}
}
