/*
 * Balloon part sorted by the hole bird's order. Entering the start idle state calls OnFlightBegan,
 * and entering the final state calls OnLastHitStarted.
 */
namespace MyBear.Minigames
{
    public class Balloons : BalloonPart
    {
        private const string FullStartIdleState = "Base Layer.Idle1";

        public void Init(BalloonParams parameters, Balloon balloon)
        {
            Init(parameters.Config, parameters.Hole.Bird.Order);

            Handler.AddEnterHandler(FullStartIdleState, () =>
            {
                parameters.OnFlightBegan(balloon);              
            });
            
            Handler.AddEnterHandler(FullFinalState, () =>
            {
                parameters.OnLastHitStarted(balloon);
            });
        }
    }
}
