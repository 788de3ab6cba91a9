/*
 * Triangle is a Shape with a higher hit count than a square at the same level; it spins endlessly
 * and refreshes its color and label when created.
 */
namespace Telretor.Application.Entities
{
    
    
    public class Triangle : Shape
    {
        
        public Triangle()
        {
        }
        
        protected override void OnCreate()
        {
            base.OnCreate();
            // Value() plus max(2, 20 % of Value()), truncated: level 4 gives 6, and level 20 gives
            // 24.
            this.value = ((int)((this.controller.environment.Value() + Telretor.Math.Max(2d, (this.controller.environment.Value() * 0.2)))));
            this.SetRotation(0f);
            // One full turn every 6 s in a random direction, looping forever.
            this.Sequence(this.RotateBy(6f, (360f * (Telretor.Math.Probably(50) ? 1 : -1))), this.Loops(-1));
            this.UpdateState();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
