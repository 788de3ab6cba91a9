/*
 * Generator fills the board on each Create. On the first Create after a save it rebuilds the saved
 * shapes from PlayerPrefs; otherwise it generates a batch of new rows. For each new row, countdown
 * counters decide which special items appear along with a random number of circles. Each item is
 * placed at a random X that avoids existing shapes, and then the environment scrolls up by the
 * batch height and input is re-enabled. Reset loads Index and all counters from the save
 * parameters, and Index grows by one per Create, feeding Environment.Value.
 */
namespace Telretor.Application
{
    using UnityEngine;
    using System;

    using DG.Tweening;
    using Telretor.Application.Entities;
    
    
    public class Generator : Entity
    {
        /// <summary>
        /// Size of one shape in layout units; collision checks and row pitch use it together with
        /// the spacing fields below.
        /// </summary>
        [Header("Generator settings")]
        public int shapeWidth;
        
        public int shapeHeight;
        
        public int shapeSpaceX;
        
        public int shapeSpaceY;
        
        /// <summary>
        /// Number of rows generated when Index is 1; later rounds pick between the min and max
        /// counts.
        /// </summary>
        public int startHorizontalCount;
        
        public int minHorizontalCount;
        
        public int maxHorizontalCount;
        
        /// <summary>
        /// Bounds for the random number of circles added to each row.
        /// </summary>
        public int minVerticalCount;
        
        public int maxVerticalCount;
        
        /// <summary>
        /// Round number; Create increments it at the end, and Environment.Value derives the level
        /// from it.
        /// </summary>
        [HideInInspector()]
        public int Index;
        
        /// <summary>
        /// Row countdowns: a square or triangle row appears when its counter drops to zero or
        /// below.
        /// </summary>
        public int squaresCounter;
        
        public int trianglesCounter;
        
        /// <summary>
        /// Rows left until the next bonus ball.
        /// </summary>
        public int bonusCounter;
        
        /// <summary>
        /// Rows left until the next coin.
        /// </summary>
        public int coinsCounter;
        
        /// <summary>
        /// Number of bonus balls generated so far; the first one uses a fixed interval of 6 rows,
        /// and later ones use the remote interval.
        /// </summary>
        public int bonusBallsCounter;
        
        /// <summary>
        /// Rows until reduceValue grows; it is reloaded from the save parameters each time it runs
        /// out.
        /// </summary>
        public int reduceCounter;

        /// <summary>
        /// Extra rows added to the remote bonus-ball interval, growing over the run.
        /// </summary>
        public int reduceValue;
        
        public Generator()
        {
        }
        
        public virtual void OnMenu()
        {
        }
        
        public virtual void OnGame()
        {
            this.Create();
        }
        
        public virtual void OnFinish()
        {
        }
        
        public virtual void Reset()
        {
            // Restores the round and all counters from the save parameters, so a continued run
            // resumes its spawn rhythm.
            this.Index = this.controller.save.parameters.index;
            this.squaresCounter = this.controller.save.parameters.squaresCounter;
            this.trianglesCounter = this.controller.save.parameters.trianglesCounter;
            this.bonusCounter = this.controller.save.parameters.bonusCounter;
            this.coinsCounter = this.controller.save.parameters.coinsCounter;
            this.bonusBallsCounter = this.controller.save.parameters.bonusBallsCounter;
            this.reduceCounter = this.controller.save.parameters.reduceCounter;
            this.reduceValue = this.controller.save.parameters.reduceValue;
            // Stops any running scroll or shake before placing the environment at the saved Y.
            this.controller.environment.StopTweens();
            this.controller.environment.SetPosition(0f, this.controller.save.parameters.position);
        }
        
        public virtual void Create()
        {
            // Cancels any speed-up and restores normal time with a 1/120 s physics step before new
            // content appears.
            this.controller.StopTween("tween.speed");
            this.controller.screens.game.HideSpeed();
            this.controller.counter.values.free = 0;
            UnityEngine.Time.timeScale = 1;
            UnityEngine.Time.fixedDeltaTime = 1f / 120;
            // A set save state means this Create restores the saved board once instead of
            // generating new rows.
            if (!this.controller.save.parameters.state)
            {
                // Row pitch: row a is placed height × a below the first row.
                int height = (this.shapeHeight + this.shapeSpaceY);
                int count = (this.Index == 1 ? this.startHorizontalCount : Telretor.Math.Random(this.minHorizontalCount, this.maxHorizontalCount));
                for (int a = 0; (a < count); a += 1)
                {
                    // On the first round, row 2 is left empty.
                    if ((this.Index == 1) && (a == 2))
                    {
                        continue;
                    }
                    System.Collections.Generic.List<Type> types = new System.Collections.Generic.List<Type>();
                    // All four countdowns drop every row, and each flag below fires when its
                    // counter reaches zero or less.
                    this.squaresCounter -= 1;
                    this.trianglesCounter -= 1;
                    this.bonusCounter -= 1;
                    this.coinsCounter -= 1;
                    int ball = ((this.bonusCounter <= 0) ? 1 : 0);
                    int coin = ((this.coinsCounter <= 0) ? 1 : 0);
                    int square = ((this.squaresCounter <= 0) ? 1 : 0);
                    int triangle = ((this.trianglesCounter <= 0) ? 1 : 0);
                    // Trace: squaresCounter 1 drops to 0, the square flag fires, the counter is
                    // reset to 2 and then raised by 3 below, so the next square comes five rows
                    // later and triangles are pushed back by 2 rows.
                    if ((this.squaresCounter <= 0))
                    {
                        this.squaresCounter = 2;
                    }
                    if ((this.trianglesCounter <= 0))
                    {
                        this.trianglesCounter = 3;
                    }
                    if ((this.coinsCounter <= 0))
                    {
                        this.coinsCounter = 10;
                    }
                    if ((this.bonusCounter <= 0))
                    {
                        this.bonusBallsCounter += 1;
                        if (this.bonusBallsCounter < 2)
                        {
                            this.bonusCounter = 6;
                        }
                        else
                        {
                            // After the first bonus ball, the interval comes from the Firebase
                            // remote parameter "generator_balls" plus reduceValue, so bonus balls
                            // become rarer as reduceValue grows.
                            this.bonusCounter = Telretor.Platform.Firebase.Parameters.Value("generator_balls") + this.reduceValue;
                        }
                    }
                    // Post-decrement compares the old value: with a saved value of 5 the counter
                    // runs 5, 4, 3, 2, 1, 0, so reduceValue grows once every 6 rows.
                    if ((this.reduceCounter--) <= 0)
                    {
                        this.reduceCounter = this.controller.save.parameters.reduceCounter;
                        ++this.reduceValue;
                    }
                    if ((square > 0))
                    {
                        this.trianglesCounter += 2;
                        this.squaresCounter += 3;
                    }
                    if ((triangle > 0))
                    {
                        this.squaresCounter += 2;
                        this.trianglesCounter += 3;
                    }
                    // A bonus-ball row holds no square, triangle or coin; otherwise a square takes
                    // priority over a triangle, and a coin can join either.
                    if ((ball > 0))
                    {
                        square = 0;
                        triangle = 0;
                        coin = 0;
                    }
                    else
                    {
                        if ((square > 0))
                        {
                            triangle = 0;
                        }
                    }
                    int value = Telretor.Math.Random(this.minVerticalCount, this.maxVerticalCount);
                    // Types are queued in the order ball, square, triangle, coin, circles, so
                    // earlier types get the first pick of free space in the row.
                    for (int i = 0; (i < ball); i += 1)
                    {
                        types.Add(Generator.Type.BALL);
                    }
                    for (int i = 0; (i < square); i += 1)
                    {
                        types.Add(Generator.Type.SQUARE);
                    }
                    for (int i = 0; (i < triangle); i += 1)
                    {
                        types.Add(Generator.Type.TRIANGLE);
                    }
                    for (int i = 0; (i < coin); i += 1)
                    {
                        types.Add(Generator.Type.COIN);
                    }
                    for (int i = 0; (i < value); i += 1)
                    {
                        types.Add(Generator.Type.CIRCLE);
                    }
                    foreach (Type type in types)
                    {
                        float X = 0f;
                        // The first row starts 190 units above the screen's bottom edge, corrected
                        // for the environment's current Y, and each later row a sits height × a
                        // lower.
                        float Y = ((-this.controller.GetHeight() / 2f) - this.controller.environment.GetPositionY() - (height * a) + 40 + 150);
                        bool positioned = false;
                        // Up to 10 random X tries; if none is free, the item is not created.
                        int tries = 10;
                        while (((positioned == false) && (tries > 0)))
                        {
                            tries -= 1;
                            switch (type)
                            {
                                case Type.COIN:
                                    // Coins go left or right with equal chance but never inside
                                    // the band from −100 to 100.
                                    X = (Telretor.Math.Probably(50) ? Telretor.Math.Random((this.controller.GetBoundsMin().x + (this.shapeWidth / 2) + (this.shapeSpaceX / 2)), -100f) : Telretor.Math.Random(100f, (this.controller.GetBoundsMax().x - (this.shapeWidth / 2) - (this.shapeSpaceX / 2))));
                                    break;
                                default:
                                    // X is inset by half a shape plus half the spacing from each
                                    // bound.
                                    X = Telretor.Math.Random((this.controller.GetBoundsMin().x + (this.shapeWidth / 2) + (this.shapeSpaceX / 2)), (this.controller.GetBoundsMax().x - (this.shapeWidth / 2) - (this.shapeSpaceX / 2)));
                                    break;
                            }
                            positioned = true;
                            foreach (Pool pool in this.controller.elements.GetShapes())
                            {
                                foreach (Node element in pool.GetElements())
                                {
                                    if (element.states.create)
                                    {
                                        // This rejects the X when it falls within half a shape
                                        // plus half the spacing vertically, and within a full
                                        // shape width plus spacing horizontally, of a live
                                        // element's center.
                                        if (((Y < (element.GetPositionY() + (this.shapeHeight / 2) + (this.shapeSpaceY / 2))) 
                                                    && ((Y > (element.GetPositionY() - (this.shapeHeight / 2) - (this.shapeSpaceY / 2))) 
                                                    && ((X > (element.GetPositionX() - this.shapeWidth - this.shapeSpaceX)) 
                                                    && (X < (element.GetPositionX() + this.shapeWidth + this.shapeSpaceX))))))
                                        {
                                            positioned = false;
                                        }
                                        // A second check rejects any X within 50 units
                                        // horizontally and two shape heights vertically of a live
                                        // element.
                                        if (X > element.GetPositionX()-50 && X < element.GetPositionX()+50)
                                            if (Y < element.GetPositionY()+this.shapeHeight*2 && Y > element.GetPositionY()-this.shapeHeight*2)
                                                {
                                                    positioned = false;
                                                }
                                    }
                                }
                            }
                        }
                        if (positioned)
                        {
                            switch (type)
                            {
                                case Type.CIRCLE:
                                    Circle circle = ((Circle)(this.controller.elements.circle.Create()));
                                    circle.SetPosition(X, Y);
                                    break;
                                case Type.SQUARE:
                                    Square square0 = ((Square)(this.controller.elements.square.Create()));
                                    square0.SetPosition(X, Y);
                                    break;
                                case Type.TRIANGLE:
                                    Triangle triangle0 = ((Triangle)(this.controller.elements.triangle.Create()));
                                    triangle0.SetPosition(X, Y);
                                    break;
                                case Type.BALL:
                                    BonusBall ball0 = ((BonusBall)(this.controller.elements.bonusBall.Create()));
                                    ball0.SetPosition(X, Y);
                                    break;
                                case Type.COIN:
                                    Coin coin0 = ((Coin)(this.controller.elements.coin.Create()));
                                    // Coins sit 10 units above their row line.
                                    coin0.SetPosition(X, (Y + 10));
                                    break;
                            }
                        }
                    }
                }
                // Scrolls the environment up by the batch height over 0.2 s per row: 3 rows with a
                // height of 150 move 450 units in 0.6 s. When the scroll finishes, the counter is
                // saved, and input comes back only if the game is still in GAME.
                this.controller.environment.Sequence(this.controller.environment.MoveBy((0.2f * count), 0f, (height * count)).SetEase(Ease.OutSine), this.controller.environment.Finish(() =>
                {
                    this.controller.counter.Save();
                    switch (this.controller.state)
                    {
                        case Controller.State.GAME:
                            this.controller.control.SetInteractions(true);
                            break;
                    }
                }));
            }
            else
            {
                // Clearing the flag makes the next Create generate rows; input is enabled at once
                // because nothing scrolls in this path.
                this.controller.save.parameters.state = false;
                this.controller.control.SetInteractions(true);
                // Each saved element's keys are built from its index format plus "x", "y" or
                // "value", and UpdateState then applies the restored value to color and label.
                this.controller.save.Read((Save.Element element,int index) =>
                {
                    Shape shape = ((Shape)(element.elements.Create()));
                    shape.SetPositionX(UnityEngine.PlayerPrefs.GetInt((string.Format(element.index, index) + "x")));
                    shape.SetPositionY(UnityEngine.PlayerPrefs.GetInt((string.Format(element.index, index) + "y")));
                    shape.SetValue(UnityEngine.PlayerPrefs.GetInt((string.Format(element.index, index) + "value")));
                    shape.UpdateState();
                });
            }
            // Both paths end by creating a new ball with simulation switched off and showing the
            // ball count right away.
            this.controller.elements.ball.Create().SetSimulate(false);
            this.controller.counter.UpdateData(this.controller.counter.values.balls);
            this.controller.counter.texts.balls.Sequence(this.controller.counter.texts.balls.Fade(0, 1));
            // Incremented last, so the Index == 1 checks above see the value from before this
            // round.
            this.Index += 1;
        }
        
        public enum Type
        {
            NONE,
            EMPTY,
            BALL,
            TRIANGLE,
            SQUARE,
            CIRCLE,
            COIN,
        }
    }
}
