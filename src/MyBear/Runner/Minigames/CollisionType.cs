/*
 * Where the runner character touched another collider: from which side, at which height and from which end.
 */
namespace MyBear.Runner.Minigames
{
	public class CollisionType
	{
		public XCollisionType XType { get; private set; }
		public YCollisionType YType { get; private set; }
		public ZCollisionType ZType { get; private set; }

		public CollisionType(XCollisionType xType, YCollisionType yType, ZCollisionType zType)
		{
			XType = xType;
			YType = yType;
			ZType = zType;
		}
	}
}
