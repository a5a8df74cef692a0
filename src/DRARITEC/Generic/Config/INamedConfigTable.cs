/*
 * Config table that also has a Name, as required by the named IConfig.GetTable overload.
 */
namespace DRARITEC.Generic.Config
{
	public interface INamedConfigTable : IConfigTable
	{
		string Name { get; }
	}
}
