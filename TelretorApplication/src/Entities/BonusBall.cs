/*
 * A pickup shape that pops in, pulses its decoration while it waits, and on a ball's trigger
 * contact shrinks away. It then either launches a new ball or opens the pinball view, and counts
 * one ball. OnCreate and OnTriggerEnterWithBall chain tweens whose Finish callbacks run the next
 * step, so colour, pulse, spawning and counting happen only after the tween before them completes.
 * The named tween on the decoration is the shared state that stops a second contact from
 * restarting the pickup.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Telretor;
    using Telretor.Application;
    using Telretor.Application.Entities;


    public class BonusBall : Shape
    {
        [Header("BonusBall references")]

        public Node decoration;


        [Header("BonusBall settings")]

        public float newBallMaxVelocityX;
        public float newBallMinVelocityX;
        public float newBallMaxVelocityY;
        public float newBallMinVelocityY;


        [Header("BonusBall audio references")]

        public AudioSource audioAction;


        public BonusBall()
        {
            
        }


        protected override void OnCreate()
        {
            base.OnCreate();
            
            
            // Starts from zero so the 0.2-second Scale tween grows the shape in; it reaches full
            // size only in GAME and stops at 0.8 in every other state.
            SetScale(0);
            
            Sequence(
            
                Scale(0.2, controller.state == Controller.State.GAME ? 1 : 0.8),
            
                Finish(() =>
                {
                    // Clears any tweens still on the decoration so the pop-in and the looping
                    // pulse below do not stack on ones already running.
                    decoration.StopTweens();
                    decoration.SetScale(0);
                    
                    decoration.Sequence(
                        
                        decoration.Scale(0.2, 1),
                        
                        decoration.Finish(() =>
                        {
                            // The pulse is twice as fast in GAME (0.1 s per half) as in PINBALL
                            // (0.2 s per half); in any other state the decoration stays at full
                            // size with no pulse.
                            switch (controller.state)
                            {
                                case Controller.State.GAME:
                                    decoration.Sequence(
                                        
                                        decoration.Scale(0.1, 0.8),
                                        decoration.Scale(0.1, 1),
                                        
                                        decoration.Loops(-1)
                                    );
                                    break;
                                
                                case Controller.State.PINBALL:
                                    decoration.Sequence(
                                        
                                        decoration.Scale(0.2, 0.8),
                                        decoration.Scale(0.2, 1),
                                        
                                        decoration.Loops(-1)
                                    );
                                    break;
                            }
            
                            // Colour is applied only after the decoration's pop-in finishes; a
                            // scheme other than DARK or BRIGHT leaves the colour unchanged.
                            switch (controller.environment.scheme)
                            {
                                case Environment.Scheme.DARK:
                                    this.SetColor(controller.scheme.Dark.Colors.BonusBallColor);
                                    break;
            
                                case Environment.Scheme.BRIGHT:
                                    this.SetColor(controller.scheme.Bright.Colors.BonusBallColor);
                                    break;            
                            }
                        })
                    );
                })
            );
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }


        /// <summary>
        /// Empty and not calling base, so this shape gets no text from the base class.
        /// </summary>
        protected override void OnCreateText()
        {
            
        }


        protected override void OnTriggerEnterWithBall(Collider2D collider, Ball ball)
        {
            base.OnTriggerEnterWithBall(collider, ball);
            
            
            
            // Contacts made while a tween named tween.action exists on the decoration are ignored,
            // so a burst of triggers during the shrink starts only one pickup, one ball count and
            // one sound.
            if (decoration.GetTween("tween.action") == null)
            {
                decoration.Sequence(
                        
                    decoration.Scale(0.1, 0),
                        
                    decoration.Name("tween.action"),

                    decoration.Finish(() =>
                    {
                        this.Destroy();
                        
                        
                        switch (controller.state)
                        {
                            case Controller.State.GAME:
                            case Controller.State.FINISH:
                                // In GAME and FINISH the new ball appears where this shape was,
                                // starts at half scale with gravity scale 1, and grows to full
                                // size in 0.1 seconds.
                                Node newBall = controller.elements.ball.Create();
                                newBall.SetPosition(this.transform.position.x, this.transform.position.y);
                                newBall.SetVelocity(Math.Random(newBallMinVelocityX, newBallMaxVelocityX) * Math.Random(-1, 1), Math.Random(newBallMinVelocityY, newBallMaxVelocityY));
                                newBall.SetScale(0.5f);
                                newBall.SetGravityScale(1);
                                
                                newBall.Sequence
                                (
                                    newBall.Scale(0.1f, 1)
                                );
                                break;
                            
                            case Controller.State.PINBALL:
                                // In PINBALL no ball is spawned; Index is set to 1 before OnShow
                                // is called.
                                Controller.Pinball.Index = 1;
                                Controller.Pinball.OnShow();
                                break;
                        }
                        
                        
                        // Runs in every state, including states the switch skips, after this shape
                        // has been destroyed.
                        controller.counter.OnBall(1);
                    })
                );
                
                
                // The sound plays at contact time, not when the shrink finishes.
                Sound.Play(audioAction);
            }
        }

        
        public override void SetColor(Color color)
        {
            base.SetColor(color);
            // Forwards the colour to the decoration so both parts match; OnCreate relies on this
            // when it applies the scheme colour.
            decoration.SetColor(color);
        }
        
        public override void UpdateColor()
        {
            //no color bomb
        }
        
        
        /// <summary>
        /// Empty and not calling base, so none of the base FixedUpdate runs for this shape.
        /// </summary>
        protected override void FixedUpdate()
        {
            //no gravity
        }
    }
}
