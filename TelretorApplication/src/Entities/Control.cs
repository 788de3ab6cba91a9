/*
 * Shows a guide that keeps emitting child control nodes; each one sinks 500 units, fades in and
 * out and shrinks over eight seconds, then is destroyed. Playback speed comes from the time field,
 * which starts at 5 and is set to 1 after a two-second delay. Every frame, Update copies time onto
 * this node's tween named tween and onto every playing tween named tween on created control
 * elements, so children already in flight slow down too.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Telretor;
    using Telretor.Application;
    using Telretor.Application.Entities;


    public class Control : Entity
    {
        [Header("Control references")]
        
        public Node decoration;
        
        
        /// <summary>
        /// Time scale copied to tweens in Update: 5 while starting up, 1 after the two-second
        /// delay.
        /// </summary>
        protected float time = 5;


        public Control()
        {
            
        }


        protected override void OnCreate()
        {
            base.OnCreate();
            
            
            decoration.Create(true);
            
            
            this.SetPositionX(controller.startPositionX);
            this.SetPositionY(controller.startPositionY);
            
            
            // The emitter waits 0.5 seconds per loop, scaled by time: at 5 a child appears about
            // every 0.1 seconds, at 1 every 0.5 seconds.
            Spawn
            (
                Sequence
                (
                    Delay(2),
                    
                    Finish(() =>
                    {
                        time = 1;
                    })
                ),
                
                
                Sequence
                (
                    Delay(0.50f),
                    
                    
                    Finish(() =>
                    {
                        Node control = controller.elements.control.Create();
                        control.SetParent(this);
                        control.SetPositionX(0);
                        control.SetPositionY(-120);
                        // Each child starts invisible at (0, -120) under this node. All three
                        // sequences span 8 seconds (8; 0.2 + 7.6 + 0.2; 0.2 + 7.8) and the last
                        // one destroys the child, so at time 5 a child lives about 1.6 seconds.
                        control.SetScale(0);
                        control.SetFade(0);
                        
                        control.Spawn
                        (
                            control.Sequence
                            (
                                control.MoveBy(8, 0, -500),
                                control.Name("tween")
                            ),
                            
                            
                            control.Sequence
                            (
                                control.Fade(0.2f, 1),
                                control.Delay(7.6f),
                                control.Fade(0.2f, 0),
                                control.Name("tween")
                            ),
                            

                            control.Sequence
                            (
                                control.Scale(0.2f, 1.2f),
                                control.Scale(7.8f, 0.4f),
                                control.Name("tween"),
                                
                                control.Finish(() => control.Destroy())
                            )
                        );


                        switch (controller.environment.scheme)
                        {
                            case Environment.Scheme.DARK:
                                control.SetColor(controller.scheme.Dark.Colors.ControlColor);
                                break;

                            case Environment.Scheme.BRIGHT:
                                control.SetColor(controller.scheme.Bright.Colors.ControlColor);
                                break;
                        }
                    }),
                    

                    Loops(-1),
                    Name("tween")
                )
            );

            
            // Created hidden at scale 0; the emitter keeps running while hidden, and Show restores
            // scale 1.
            Hide();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }


        public virtual void Show()
        {
            SetScale(1);
        }


        public virtual void Hide()
        {
            SetScale(0);
        }


        protected override void Update()
        {
            base.Update();
            

            // Applied every frame, so a change to time takes effect on the next Update.
            GetTween("tween").timeScale = time;
            
            foreach (Node e in controller.elements.control.GetElements())
            {
                // Only created elements get the new speed, and only on playing tweens whose id is
                // tween; finished or paused tweens are left as they are.
                if (e.states.create)
                {
                    foreach (Sequence s in e.GetTweens())
                    {
                        if ("tween".Equals(s.id))
                        {
                            if (s.IsPlaying())
                            {
                                s.timeScale = time;
                            }
                        }
                    }
                }
            }
        }
    }
}
