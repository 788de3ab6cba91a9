/*
 * Shape is a numbered block that takes ball hits: each hit plays a recoil and pulse animation and
 * lowers value, and when value reaches zero the shape is destroyed. Destruction adds burst
 * decorations, an event marker, a counter increment, a screen shake, sound and vibration. A
 * companion Text element is created with the shape, follows its position and shows value through
 * UpdateState. UpdateColor derives the fill from value and the Environment scheme, and
 * Environment.UpdateScheme also calls it on live shapes. In FixedUpdate, passing
 * controller.finishPositionY triggers Crash and, during GAME, the FINISH state, while coming
 * within 200 units of that line starts a looping warning flash and shake once.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using DG.Tweening;
    using Telretor.Entities;
    
    
    public class Shape : Element
    {
        /// <summary>
        /// Grid coordinates set through SetIndex; Environment.Shape finds a live shape by comparing
        /// this vector with the requested (x, y).
        /// </summary>
        [HideInInspector()]
        public Vector2 Index;
        
        /// <summary>
        /// Remaining hits before destruction; it is shown by the text, drives the hue in
        /// UpdateColor and is decremented on every ball collision.
        /// </summary>
        [HideInInspector()]
        public int value;
        
        /// <summary>
        /// Hue in the range [0, 1); OnCreate picks a random one, and UpdateColor replaces it with a
        /// hue derived from value.
        /// </summary>
        protected float color;
        
        /// <summary>
        /// Companion label from the controller's text pool; OnDestroy, the collision handler,
        /// UpdateState and SetPosition check it for null before use.
        /// </summary>
        protected Text text;
        
        /// <summary>
        /// Makes the near-finish warning tweens start only once per life of the shape; OnCreate
        /// clears it again when the element is created.
        /// </summary>
        private bool warned;
        
        public Shape()
        {
        }
        
        protected override void OnCreate()
        {
            base.OnCreate();
            // Virtual so subclasses can change how the label is made; it runs before any position
            // is set, and SetPosition later aligns it.
            this.OnCreateText();
            this.color = Telretor.Math.Random(0d, 1d);
            this.SetScale(1f);
            // Parenting to the environment makes shapes move with it when Generator scrolls it
            // upward after adding rows.
            this.SetParent(this.controller.environment);
            this.warned = false;
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if ((this.text != null))
            {
                // The label is a separate pooled element, so it has to be destroyed together with
                // the shape.
                this.text.Destroy();
            }
        }
        
        protected virtual void OnCreateText()
        {
            this.text = (Text)this.controller.elements.text.Create();
            this.text.SetParent(this.controller.environment);
            // Black is the resting label color; a hit flashes it white and the delayed Finish
            // callback sets it back to black.
            this.text.SetColor(0, 0, 0, 1);
            this.text.SetScale(1f);
        }
        
        protected override void OnCollisionEnterWithBall(Collision2D collision, Ball ball, bool audio = true)
        {
            // The base call always receives true for audio, so the audio argument only affects the
            // surviving-hit sound further down.
            base.OnCollisionEnterWithBall(collision, ball, true);
            // Points from the ball to the shape; after normalizing, the shape moves 30 units away
            // in 0.05 s and back in 0.1 s, so its net position is unchanged.
            Vector2 direction = new Vector2((this.transform.position.x - ball.transform.position.x), (this.transform.position.y - ball.transform.position.y));
            float recoil = 30f;
            direction.Normalize();
            this.Spawn(this.Sequence(this.MoveBy(0.05f, (direction.x * recoil), (direction.y * recoil)).SetEase(Ease.InSine), this.MoveBy(0.1f, (direction.x * -recoil), (direction.y * -recoil)).SetEase(Ease.InSine)), this.Sequence(this.Scale(0.1f, 1.2f), this.Scale(0.15f, 1f)));
            if ((this.text != null))
            {
                // The label flashes white for 0.1 s and replays the same recoil and pulse so it
                // stays on top of the shape during the animation.
                this.text.SetColor(1, 1, 1, 1);
                this.text.Spawn(this.Sequence(this.Delay(0.1f), this.Finish(() =>
                {
                    this.text.SetColor(0, 0, 0, 1);
                })), this.Sequence(this.MoveBy(0.05f, (direction.x * recoil), (direction.y * recoil)).SetEase(Ease.InSine), this.MoveBy(0.1f, (direction.x * -recoil), (direction.y * -recoil)).SetEase(Ease.InSine)), this.Sequence(this.Scale(0.1f, 1.2f), this.Scale(0.15f, 1f)));
            }
            // Prefix decrement, then compare: a value of 1 becomes 0 and destroys the shape, while
            // a value of 3 becomes 2 and takes the else branch.
            if ((this.value -= 1) == 0)
            {
                // The decoration code below still reads this shape's position and scale after this
                // call.
                this.Destroy();
                {
                    // Ring burst: it starts at twice the shape's scale and fades out in 0.2 s
                    // while growing 1.5 times over 0.4 s; it is destroyed when the fade ends.
                    Node element = this.controller.elements.shapeDestroyDecoration1.Create();
                    element.SetPosition(this.transform.position.x, this.transform.position.y);
                    element.SetScale((this.GetScale() * 2f));
                    element.SetFade(1f);
                    element.Spawn(element.Sequence(element.Fade(0.2f, 0.0f), element.Finish(() =>
                    {
                        element.Destroy();
                    })), element.Sequence(element.Scale(0.4f, (element.GetScale() * 1.5f))));
                    switch (this.controller.environment.scheme)
                    {
                        case Environment.Scheme.DARK:
                            element.SetColor(this.controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                            break;
                        case Environment.Scheme.BRIGHT:
                            element.SetColor(this.controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                            break;
                    }
                }
                // Angle step between shards: if Random returns 8, the step is 45 and the loop
                // makes 8 shards at 0, 45, … 315 degrees. With 11 the step is 32 and the loop
                // makes 12 shards, because integer division leaves room for one more.
                int count = (360 / Telretor.Math.Random(6, 12));
				for (int i = 0; (i < 360); i += count)
                {
                    Node element = this.controller.elements.shapeDestroyDecoration2.Create();
                    element.SetScale(1f);
                    // Each shard is stretched to a random length between 1 and 2 times along Y.
                    element.SetScaleY(Telretor.Math.Random(1d, 2d));
                    element.SetRotation(i);
                    element.SetFade(1f);
                    // The launch direction is the shard's rotation plus 90 degrees.
                    double angle = Mathf.Deg2Rad * ((i + 90));
                    float x0 = this.transform.position.x;
                    float y0 = this.transform.position.y;
                    float width = this.GetWidthScaled();
                    float ratio = Telretor.Math.Random(0.35, 0.4);
                    // The start point lies on a circle with a radius of 35–40 % of the shape's
                    // scaled width, around its center.
                    double x1 = (x0 + (width * Mathf.Cos(((float)(angle)))) * ratio);
                    double y1 = (y0 + (width * Mathf.Sin(((float)(angle)))) * ratio);
                    // The flight distance is Random(60, 120) doubled, so roughly 120 to 240 units.
                    int distance = (Telretor.Math.Random(60, 120) * 2);
                    // The start offset is normalized, so only its direction (cos, sin of the
                    // angle) is used, and distance alone sets how far the shard flies.
                    Vector2 offset = new Vector2((((float)(x1)) - x0), (((float)(y1)) - y0));
                    offset.Normalize();
                    // In 0.2 s the shard flies outward while its X and Y scale shrink to 0, and
                    // then it is destroyed.
                    element.Spawn(element.Sequence(element.MoveBy(0.2f, (offset.x * distance), (offset.y * distance))), element.Sequence(element.Scale(0.2f, element.GetScaleX(), 0f, 0f), element.Finish(() =>
                    {
                        element.Destroy();
                    })));
                    element.SetPosition(x1, y1);
                    switch (this.controller.environment.scheme)
                    {
                        case Environment.Scheme.DARK:
                            element.SetColor(this.controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                            break;
                        case Environment.Scheme.BRIGHT:
                            element.SetColor(this.controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                            break;
                    }
                }
				// The event marker pops from scale 0 to 1 and rises 100 units while wobbling ±20
				// degrees in an endless loop, then shrinks back and is destroyed after about 0.4
				// s.
				if ((this.text != null))
				{
					Node element = this.controller.elements.events.Create();
					element.SetPosition(this.transform.position.x, this.transform.position.y);
					element.SetScale(0f);
					element.SetRotation(10f);
					element.Spawn(element.Sequence(element.Delay(0.1f), element.MoveBy(0.4f, 0f, 100f)), element.Sequence(element.RotateBy(0.2f, -20f), element.RotateBy(0.2f, 20f), element.Loops(-1)), element.Sequence(element.Scale(0.1f, 1f), element.Delay(0.2f), element.Scale(0.1f, 0f), element.Finish(() =>
					{
						element.Destroy();
					})));
					switch (this.controller.environment.scheme)
					{
					    case Environment.Scheme.DARK:
					    	element.SetColor(this.controller.scheme.Dark.Colors.TextPlusColor);
					    	break;
					    case Environment.Scheme.BRIGHT:
					    	element.SetColor(this.controller.scheme.Bright.Colors.TextPlusColor);
					    	break;
					}
					// The counter increments inside the text check, so only shapes that have a
					// label add to it.
					this.controller.counter.OnCount(1);
				}
                // The 0.2 s environment shake ends by resetting X to 0, so no horizontal drift
                // remains; Y is left alone because Generator moves the environment vertically.
                this.controller.environment.Sequence(this.controller.environment.Shake(0.2f, 50, 100f, 100f, true), this.controller.environment.Finish(() =>
                {
                    this.controller.environment.SetPositionX(0f);
                }));
                Sound.Play(ball.audioShapeDestroy, 1f, ball.audioShapeDestroyState.Update(0.15f));
                Vibration.Vibrate(Vibration.Style.MEDIUM);
            }
            else
            {
                // Refreshes the hue and the label text for the decremented value.
                this.UpdateState();
                if (audio)
                {
                    // Probably(10), when an alternate clip is assigned, plays that clip with a
                    // random third argument between 0.5 and 1.5; otherwise the regular collision
                    // clip plays.
                    if ((Telretor.Math.Probably(10) && (ball.audioCollision2.clip != null)))
                    {
                        Sound.Play(ball.audioCollision2, 1f, Telretor.Math.Random(0.5, 1.5));
                    }
                    else
                    {
                        Sound.Play(ball.audioCollision, 1f, ball.audioCollisionState.Update(0.05f));
                    }
                }
                // Light vibration on every surviving hit, whatever the audio flag says.
                Vibration.Vibrate(Vibration.Style.LIGHT);
            }
        }
        
        protected override void OnCollisionEnterWithCoin(Collision2D collision, Coin coin)
        {
            base.OnCollisionEnterWithCoin(collision, coin);
        }
        
        /// <summary>
        /// Crash disables input, flashes this shape with a tween looping 10 times, stops the
        /// warning tweens on every live triangle, square, circle and bonus ball, and restores shape
        /// colors with UpdateColor. FixedUpdate calls it on every step while the shape is past the
        /// finish line, so the name check keeps a single flash tween running. The flash target per
        /// channel is (c + 1) × 0.9, so red 0.2 goes to 1.08 and then back to the color read when
        /// the sequence was built.
        /// </summary>
        protected virtual void Crash()
        {
            this.controller.control.SetInteractions(false);
            if ((this.GetTween("tween.crash") == null))
            {
                this.Sequence(this.Color(0.1f, ((this.GetColor().r + 1) * 0.9f), ((this.GetColor().g + 1) * 0.9f), ((this.GetColor().b + 1) * 0.9f), 1f), this.Color(0.21f, this.GetColor().r, this.GetColor().g, this.GetColor().b, 1f), this.Loops(10), this.Name("tween.crash"));
            }
            Pool[] pools = new Pool[] {
                    this.controller.elements.triangle,
                    this.controller.elements.square,
                    this.controller.elements.circle,
                    this.controller.elements.bonusBall};
            foreach (Pool pool in pools)
            {
                foreach (Node element in pool.GetElements())
                {
                    // Only elements currently created in their pool are touched.
                    if (element.states.create)
                    {
                        element.StopTween("tween.action");
                        element.StopTween("tween.action1");
                        // Bonus balls may have no Shape component, so recoloring is limited to
                        // elements that do.
                        if ((element.GetComponent<Shape>() != null))
                        {
                            element.GetComponent<Shape>().UpdateColor();
                        }
                    }
                }
            }
        }
        
        public virtual void SetIndex(int x, int y)
        {
            this.Index = new Vector2(x, y);
        }
        
        /// <summary>
        /// Only stores the number; callers such as Generator's restore path call UpdateState
        /// afterwards to refresh color and label.
        /// </summary>
        public virtual void SetValue(int value)
        {
            this.value = value;
        }
        
        /// <summary>
        /// The hue is value × 0.034 + 0.056, wrapped into [0, 1): value 10 gives 0.396, and value
        /// 30 gives 1.076, which wraps to 0.076. Saturation and brightness come from the active
        /// scheme, and hues above 0.5 use the corrected pair.
        /// </summary>
        public virtual void UpdateColor()
        {
            this.color = (this.value * 0.034f + 0.056f);
            while ((this.color >= 1))
            {
                this.color -= 1;
            }
            float h = color;
            float s = 0f;
            float v = 0f;
            switch (this.controller.environment.scheme)
            {
                case Environment.Scheme.DARK:
                    s = this.controller.scheme.Dark.staturation;
                    v = this.controller.scheme.Dark.value;
                    if ((h > 0.5f))
                    {
                        s = this.controller.scheme.Dark.staturationCorrected;
                        v = this.controller.scheme.Dark.valueCorrected;
                    }
                    break;
                case Environment.Scheme.BRIGHT:
                    s = this.controller.scheme.Bright.staturation;
                    v = this.controller.scheme.Bright.value;
                    if ((h > 0.5f))
                    {
                        s = this.controller.scheme.Bright.staturationCorrected;
                        v = this.controller.scheme.Bright.valueCorrected;
                    }
                    break;
            }
            this.SetColor(UnityEngine.Color.HSVToRGB(h, s, v));
        }
        
        /// <summary>
        /// Call this after any change to value so the color and the label stay in sync.
        /// </summary>
        public virtual void UpdateState()
        {
            this.UpdateColor();
            if ((this.text != null))
            {
                this.text.SetData(new int[1] {
                        value});
            }
        }
        
        /// <summary>
        /// Keeps the label centered on the shape whenever it is positioned explicitly.
        /// </summary>
        public override void SetPosition(double x, double y)
        {
            base.SetPosition(x, y);
            if ((this.text != null))
            {
                this.text.SetPosition(this.GetPositionX(), this.GetPositionY());
            }
        }
        
        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            // Re-aligns the label with the shape on every physics step.
            this.text.SetPosition(this.GetPositionX(), this.GetPositionY());
            // This check runs in every controller state, so Crash repeats on each step while the
            // shape stays past the finish line.
            if ((this.transform.position.y > this.controller.finishPositionY))
            {
                this.Crash();
            }
            switch (this.controller.state)
            {
                // Only during GAME can a shape switch the controller to FINISH or start the
                // warning.
                case Controller.State.GAME:
                    if ((this.transform.position.y > this.controller.finishPositionY))
                    {
                        this.controller.ChangeState(Controller.State.FINISH, 0);
                    }
                    if ((this.warned == false))
                    {
                        // The warning zone starts 200 units before the finish line; the warned
                        // flag stops it from firing again.
                        if ((this.transform.position.y > (this.controller.finishPositionY - 200)))
                        {
                            this.warned = true;
                            if ((this.GetTween("tween.action") == null))
                            {
                                // Two endless tweens start: a color flash named "tween.action" and
                                // a triple shake named "tween.action1". Crash stops both by these
                                // names.
                                this.Spawn(this.Sequence(this.Color(0.1f, ((this.GetColor().r + 1) * 0.9f), ((this.GetColor().g + 1) * 0.9f), ((this.GetColor().b + 1) * 0.9f), 1f), this.Color(0.21f, this.GetColor().r, this.GetColor().g, this.GetColor().b, 1f), this.Loops(-1), this.Name("tween.action")), this.Sequence(this.Shake(0.2f, 10, 40f, 100f, true), this.Shake(0.2f, 10, 40f, 100f, true), this.Shake(0.2f, 10, 40f, 100f, true), this.Loops(-1), this.Name("tween.action1")));
                            }
                        }
                    }
                    break;
            }
        }
    }
}
