/*
 * Pairs a settable key string with an ApiEnvironment value for implementers.
 */
using SylaTra.Service.Enums;

namespace SylaTra.Service.Interfaces
{
	public interface IApiKey
	{
		string Key { get; set; }
		ApiEnvironment Environment { get; set; }
	}
}
