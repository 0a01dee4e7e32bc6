namespace SylaTra.Application.Common
{
	/// <summary>
	/// Startup contract for the application object.
	/// </summary>
	public interface IApp
	{
		/// <summary>
		/// Declared before Initialize, which suggests components are registered before
		/// initialisation runs.
		/// </summary>
		void RegisterComponents();

		void Initialize();
    }
}
