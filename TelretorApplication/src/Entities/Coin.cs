/*
 * A coin works in one of two modes, chosen by its rigidbody type. Static coins bob in place and
 * burst once they pass finishPositionY; when a ball hits one, it adds to the coin counter and
 * spawns a small dynamic copy. Dynamic coins are flung at a random speed, bounce off shapes and
 * other coins, and spend a hit budget held in value, bursting when it runs out. They are removed
 * once they fall below the controller's lower bound. FixedUpdate checks the mode every physics
 * step and the collision handlers check it first, so behaviour follows the current body type.
 */
using DG.Tweening;

namespace Telretor.Application.Entities
{
    using UnityEngine;
    using UnityEngine.UI;
    using Telretor;
    using Telretor.Application;
    using Telretor.Application.Entities;


    public class Coin : Shape
    {
        [Header("Coin settings")]
        
        public float maxVelocityX;
        public float minVelocityX;
        public float maxVelocityY;
        public float minVelocityY;
            
        public Coin()
        {
            
        }


        protected override void OnCreate()
        {
            base.OnCreate();
            
            
            // Random starting value for a static coin; copies spawned on a hit overwrite it with
            // 2.
            this.value = Math.Random(2, 5);
            
            
            // Clears old trail points before the trail is disabled; the trail colour is still set
            // below, so copies that call EnableTrail show the scheme colour.
            this.GetComponent<TrailRenderer>().Clear();
            
            // Order -1 draws the coin behind sprites at the default order 0; flying copies use -10
            // to sit further back.
            this.GetComponent<SpriteRenderer>().sortingOrder = -1;
            
            SetScale(1);
            SetRotation(0);
            
            SetBodyType(RigidbodyType2D.Static);
            
            DisableTrail();
            
            
            // Endless bob: 20 units down in one second and back up in the next, eased at both ends
            // with InOutSine, so each loop ends where it started.
            Sequence(
                
                MoveBy(1, 0, -20).SetEase(Ease.InOutSine),

                MoveBy(1, 0, 20).SetEase(Ease.InOutSine),
                

                Loops(-1)
            );


            switch (controller.environment.scheme)
            {
                case Environment.Scheme.DARK:
                    this.GetComponent<TrailRenderer>().material.color = controller.scheme.Dark.Colors.BallTrailColor;
                    break;

                case Environment.Scheme.BRIGHT:
                    this.GetComponent<TrailRenderer>().material.color = controller.scheme.Bright.Colors.BallTrailColor;
                    break;            
            }
        }
        

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }


        protected override void OnCreateText()
        {
            
        }


        protected override void OnCollisionEnterWithBall(Collision2D collision, Ball ball, bool audio = true)
        {
            // Only static coins react to a ball; a dynamic copy hitting a ball does nothing here
            // and does not call base.
            if (GetBodyType() == RigidbodyType2D.Static)
            {
                controller.counter.OnCoin(1);
            
                
                // The copy is detached from any parent and its tweens are stopped, so a bobbing
                // loop like the one OnCreate starts cannot move it; it then flies off at half
                // scale with a random rotation, a random velocity and its trail on.
                Coin newCoin = (Coin) controller.elements.coin.Create();
                newCoin.SetParent(null);
                newCoin.StopTweens();
                newCoin.SetPosition(this.transform.position.x, this.transform.position.y);
                newCoin.SetRotation(Math.Random(0, 360));
                newCoin.SetScale(0.5f);
                newCoin.SetBodyType(RigidbodyType2D.Dynamic);
                newCoin.SetVelocity(Math.Random(minVelocityX, maxVelocityX) * Math.Random(-1, 1), Math.Random(minVelocityY, maxVelocityY));
                newCoin.EnableTrail();
                // Hit budget for the copy; see the post-decrement check in
                // OnCollisionEnterWithShape.
                newCoin.value = 2;
                newCoin.GetComponent<SpriteRenderer>().sortingOrder = -10;
                
                
                // Base handling runs with audio off, and only for static coins.
                base.OnCollisionEnterWithBall(collision, ball, false);
            }
        }


        protected override void OnCollisionEnterWithShape(Collision2D collision, Shape shape)
        {
            base.OnCollisionEnterWithShape(collision, shape);
            
            
            // Static coins ignore shape hits; only flying copies bounce and spend value.
            if (GetBodyType() == RigidbodyType2D.Dynamic)
            {
                // Unit vector from the other shape to this coin. If both positions match, Unity's
                // Normalize leaves a zero vector and the new velocity becomes (max(0, vx), 0).
                Vector2 dirColl = new Vector2
                    (this.transform.position.x - shape.transform.position.x, this.transform.position.y - shape.transform.position.y);
            
                dirColl.Normalize();
                
                // X can only grow. With coinsShapeCollisionVelocityX 100, direction x -0.6 and
                // current vx 20, max(-60, 20) keeps 20, while direction x 0.6 gives 60. Y is
                // replaced outright by coinsShapeCollisionVelocityY times direction y.
                SetVelocity(Math.Max(controller.coinsShapeCollisionVelocityX * dirColl.x, GetVelocityX()), controller.coinsShapeCollisionVelocityY * dirColl.y);
            
                
                // Post-decrement compares the old value: starting at 2, the checks see 2, then 1,
                // then 0, so the burst happens on the third hit and value ends at -1.
                if (value-- <= 0)
                {
                    // The coin is destroyed first; the bursts below still read this coin's
                    // transform, scale and width.
                    this.Destroy();
                    
                    //create destroy decoration 1
                    {
                        // Ring burst at twice the coin's scale. It fades out in 0.2 seconds and is
                        // destroyed then, while a second sequence given to Spawn scales it over
                        // 0.4 seconds toward 1.5 times that size, read after SetScale. For
                        // example, a coin at scale 0.5 gives a ring that starts at 1 and aims at
                        // 1.5.
                        Node element = controller.elements.shapeDestroyDecoration1.Create();
                        element.SetPosition(this.transform.position.x, this.transform.position.y);
                        element.SetScale(GetScale() * 2);
                        element.SetFade(1);

                        element.Spawn
                        (    
                            (element.Sequence(
                                    element.Fade(0.2f, 0),
                                    element.Finish(() => element.Destroy())
                                )
                            ),


                            (element.Sequence(
                                    element.Scale(0.4f, element.GetScale() * 1.5f)
                                )
                            )
                        );


                        // Schemes other than DARK and BRIGHT leave the ring's colour unchanged.
                        switch (controller.environment.scheme)
                        {
                            case Environment.Scheme.DARK:
                                element.SetColor(controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                                break;

                            case Environment.Scheme.BRIGHT:
                                element.SetColor(controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                                break;
                        }
                    }
            
                    //create destroy decoration 2
                    {
                        // Integer division sets the angle step. If Math.Random returns 7, the step
                        // is 51 degrees and p runs 0, 51, ... 357, making 8 shards, not 7; a 6 or
                        // a 12 divides evenly into 6 or 12 shards.
                        int points = 360 / Math.Random(6, 12);
                        
                        for (int p = 0; p < 360; p += points)
                        {
                            Node element = controller.elements.shapeDestroyDecoration2.Create();
                            element.SetScale(1);
                            // Stretched on Y by a random factor. Rotated by p, its local up axis
                            // points along p + 90 degrees, the same angle used for its position,
                            // so each shard points outward.
                            element.SetScaleY(Math.Random(1, 2));
                            element.SetRotation(p);
                            element.SetFade(1);
                               
                            double angle = Math.Deg2Rad(p + 90);

                            float positionX = this.transform.position.x;
                            float positionY = this.transform.position.y;

                            // Shards sit on a ring around the coin's position, with a radius of
                            // 35% to 40% of the coin's scaled width.
                            float radius = GetWidthScaled();
                            float radiusOffset = Math.Random(0.35d, 0.4d);

                            double pointX = positionX + radius * Math.Cos(angle) * radiusOffset;
                            double pointY = positionY + radius * Math.Sin(angle) * radiusOffset;

                            // Each shard moves 120 to 240 units outward along its ring direction
                            // over 0.2 seconds, while its Scale tween runs and then destroys it.
                            int velocity = Math.Random(60, 120) * 2;

                            Vector2 dirVelo = new Vector2((float) pointX - positionX, (float) pointY - positionY);
                            dirVelo.Normalize();

                            element.Spawn
                            (
                                //setPosititon
                                (element.Sequence(
                                    //point range
                                    element.MoveBy(0.2f, dirVelo.x * velocity, dirVelo.y * velocity, 0)
                                    )
                                ),
                            
                            
                                //setScale
                                (element.Sequence(
                                        element.Scale(0.2f, element.GetScaleX(), 0, 0),

                                        element.Finish(() => element.Destroy())
                                    )
                                )
                            );

                            element.SetPosition(pointX, pointY);

                            switch (controller.environment.scheme)
                            {
                                case Environment.Scheme.DARK:
                                    element.SetColor(controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                                    break;

                                case Environment.Scheme.BRIGHT:
                                    element.SetColor(controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                                    break;
                            }
                        }
                    }
                }
            }
        }


        protected override void OnCollisionEnterWithCoin(Collision2D collision, Coin coin)
        {
            base.OnCollisionEnterWithCoin(collision, coin);
            
            
            // Same push as a shape hit. OnCollisionEnterWithShape is then called with the coin as
            // the shape, so coin-to-coin hits also run the base shape handler, repeat the push and
            // spend value.
            if (GetBodyType() == RigidbodyType2D.Dynamic)
            {
                Vector2 dirColl = new Vector2
                    (this.transform.position.x - coin.transform.position.x, this.transform.position.y - coin.transform.position.y);
            
                dirColl.Normalize();
                
                SetVelocity(Math.Max(controller.coinsShapeCollisionVelocityX * dirColl.x, GetVelocityX()), controller.coinsShapeCollisionVelocityY * dirColl.y);
            
                OnCollisionEnterWithShape(collision, coin);
            }
        }
        
        
        public override void UpdateColor()
        {
            //no color bomb
        }
        
        
        protected override void FixedUpdate()
        {
            // Runs each physics step in place of the base FixedUpdate, which is not called here.
            switch (GetBodyType())
            {
                case RigidbodyType2D.Static:
                    // A static coin that has moved above finishPositionY is destroyed with the
                    // same ring and shard bursts as a spent flying coin.
                    if (this.transform.position.y > controller.finishPositionY)
                    {
                        this.Destroy();
            
                        //create destroy decoration 1
                        {
                            Node element = controller.elements.shapeDestroyDecoration1.Create();
                            element.SetPosition(this.transform.position.x, this.transform.position.y);
                            element.SetScale(GetScale() * 2);
                            element.SetFade(1);

                            element.Spawn
                            (    
                                (element.Sequence(
                                        element.Fade(0.2f, 0),
                                        element.Finish(() => element.Destroy())
                                    )
                                ),


                                (element.Sequence(
                                        element.Scale(0.4f, element.GetScale() * 1.5f)
                                    )
                                )
                            );


                            switch (controller.environment.scheme)
                            {
                                case Environment.Scheme.DARK:
                                    element.SetColor(controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                                    break;

                                case Environment.Scheme.BRIGHT:
                                    element.SetColor(controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                                    break;
                            }
                        }
            
                        //create destroy decoration 2
                        {
                            int points = 360 / Math.Random(6, 12);
                        
                            for (int p = 0; p < 360; p += points)
                            {
                                Node element = controller.elements.shapeDestroyDecoration2.Create();
                                element.SetScale(1);
                                element.SetScaleY(Math.Random(1, 2));
                                element.SetRotation(p);
                                element.SetFade(1);
                               
                                double angle = Math.Deg2Rad(p + 90);

                                float positionX = this.transform.position.x;
                                float positionY = this.transform.position.y;

                                float radius = GetWidthScaled();
                                float radiusOffset = Math.Random(0.35d, 0.4d);

                                double pointX = positionX + radius * Math.Cos(angle) * radiusOffset;
                                double pointY = positionY + radius * Math.Sin(angle) * radiusOffset;

                                int velocity = Math.Random(60, 120) * 2;

                                Vector2 dirVelo = new Vector2((float) pointX - positionX, (float) pointY - positionY);
                                dirVelo.Normalize();

                                element.Spawn
                                (
                                    //setPosititon
                                    (element.Sequence(
                                        //point range
                                        element.MoveBy(0.2f, dirVelo.x * velocity, dirVelo.y * velocity, 0)
                                        )
                                    ),
                            
                            
                                    //setScale
                                    (element.Sequence(
                                            element.Scale(0.2f, element.GetScaleX(), 0, 0),

                                            element.Finish(() => element.Destroy())
                                        )
                                    )
                                );

                                element.SetPosition(pointX, pointY);

                                switch (controller.environment.scheme)
                                {
                                    case Environment.Scheme.DARK:
                                        element.SetColor(controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                                        break;

                                    case Environment.Scheme.BRIGHT:
                                        element.SetColor(controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                                        break;
                                }
                            }
                        }
                    }
                    break;
                    
                
                case RigidbodyType2D.Dynamic:
                    
                    // Horizontal speed passes through Math.Range with -coinsVelocityMinX and
                    // coinsVelocityMaxX, so coinsVelocityMinX is given as a magnitude and negated
                    // here; vertical speed is kept.
                    SetVelocity(Math.Range(GetVelocityX(), -controller.coinsVelocityMinX, controller.coinsVelocityMaxX), GetVelocityY());
                    
                    
                    // Flying coins that fall below the controller's lower bound are destroyed
                    // without any burst.
                    if (this.transform.position.y < controller.GetBoundsMin().y)
                    {
                        this.Destroy();
                    }
                    break;
            }
        }
    }
}
