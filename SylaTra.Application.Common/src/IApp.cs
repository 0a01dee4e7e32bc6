namespace SylaTra.Application.Common
{
	/// <summary>
	/// Startup contract for the application object.
	/// </summary>
	public interface IApp
	{
		/// <summary>
		/// Registers the app's components; the app calls it before Initialize.
		/// </summary>
		void RegisterComponents();

		void Initialize();
    }
}
