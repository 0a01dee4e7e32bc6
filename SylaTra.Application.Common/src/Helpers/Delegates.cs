using System;
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Helpers
{
	/// <summary>
	/// Represents the method that handles an asynchronous event that provides event data.
	/// </summary>
	public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs e)
		where TEventArgs : EventArgs;
}
