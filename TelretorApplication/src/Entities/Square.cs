/*
 * Square is a Shape that gets a hit count above the environment's level when it is created, spins
 * endlessly and refreshes its color and label.
 */
namespace Telretor.Application.Entities
{
    
    
    public class Square : Shape
    {
        
        public Square()
        {
        }
        
        protected override void OnCreate()
        {
            base.OnCreate();
            // Value() plus max(1, 10 % of Value()), truncated: level 4 gives 5, and level 25 gives
            // 27.
            this.value = ((int)((this.controller.environment.Value() + Telretor.Math.Max(1d, (this.controller.environment.Value() * 0.1)))));
            this.SetRotation(0f);
            // One full turn every 6 s, with a random direction, looping forever.
            this.Sequence(this.RotateBy(6f, (360f * (Telretor.Math.Probably(50) ? 1 : -1))), this.Loops(-1));
            this.UpdateState();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
