/*
 * Something that carries a settable environment value from EnviromentEnum.
 */
using MyBear.Enums;

namespace Config.MyBearConfig.Enviroment
{
	public interface IDrawable
	{
		EnviromentEnum EnviromentConfig { get; set; }
	}
}
