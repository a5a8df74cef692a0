/*
 * Returns a string for a given key string through Localize.
 */
namespace MyBear.LocalizationHelpers
{
	public interface ILocalized
	{
		string Localize(string key);
	}
}
