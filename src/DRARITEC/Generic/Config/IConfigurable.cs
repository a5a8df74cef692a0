/*
 * Configures itself from any number of config tables passed as params.
 */
namespace DRARITEC.Generic.Config
{
	public interface IConfigurable
	{
		void Configure(params IConfigTable[] configTables);
	}
}
