/*
 * Draws from an untyped data object passed to its single Draw method.
 */
namespace Config.MyBearConfig.Enviroment
{
	public interface IDrawer
	{
		void Draw(object data);
	}
}
