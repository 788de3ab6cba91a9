/*
 * Environment is the parent object that shapes are attached to and that Generator scrolls upward.
 * It holds the current color scheme: the scheme is loaded from PlayerPrefs at start, toggled and
 * saved by ChangeScheme, and applied by UpdateScheme to the camera, pooled elements, shapes and
 * screens. It forwards state entries to the generator, derives the level Value used for shape hit
 * counts from the generator's Index, and finds a live shape by grid index.
 */
namespace Telretor.Application
{
    using UnityEngine;
    using Telretor.Application.Entities;
    
    
    public class Environment : Entity
    {
        /// <summary>
        /// Current color scheme; UpdateColor and UpdateScheme read it, so change it only through
        /// ChangeScheme or follow the change with UpdateScheme.
        /// </summary>
        public Scheme scheme;
        
        public Environment()
        {
        }
        
        protected override void OnStart()
        {
            // PlayerPrefs.GetInt returns 0 when the key is missing, which maps to DARK, the first
            // enum member.
            this.scheme = ((Scheme)(PlayerPrefs.GetInt("states.scheme")));
        }
        
        public virtual void OnMenu()
        {
            this.controller.generator.OnMenu();
        }
        
        public virtual void OnGame()
        {
            // Rows are generated first, so the UpdateScheme call that follows also colors the
            // newly created elements.
            this.controller.generator.OnGame();
            this.UpdateScheme();
        }
        
        public virtual void OnFinish()
        {
            this.controller.generator.OnFinish();
        }
        
        public virtual void OnStore()
        {
        }
        
        public virtual void OnPinball()
        {
        }
        
        public virtual void OnPromotion()
        {
        }
        
        public virtual void UpdateMenu()
        {
        }
        
        public virtual void UpdateGame()
        {
        }
        
        public virtual void UpdateFinish()
        {
        }
        
        public virtual void UpdateStore()
        {
        }
        
        public virtual void UpdatePinball()
        {
        }
        
        public virtual void UpdatePromotion()
        {
        }
        
        /// <summary>
        /// Integer division raises the level every three generator rounds: Index 0–2 gives 1, 3–5
        /// gives 2, and 6 gives 3.
        /// </summary>
        public virtual int Value()
        {
            return (1 + (this.controller.generator.Index / 3));
        }
        
        /// <summary>
        /// Searches the triangle, square and circle pools in that order and returns the first
        /// created element whose Index equals (x, y), or null if none matches.
        /// </summary>
        public virtual Shape Shape(int x, int y)
        {
            Vector2 vector = new Vector2(x, y);
            Pool[] pools = new Pool[] {
                    this.controller.elements.triangle,
                    this.controller.elements.square,
                    this.controller.elements.circle};
            foreach (Pool pool in pools)
            {
                foreach (Shape element in pool.GetElements())
                {
                    if ((element.states.create && (element.Index == vector)))
                    {
                        return element;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Toggles between the two schemes, saves the choice immediately with PlayerPrefs.Save and
        /// applies it at once.
        /// </summary>
        public virtual void ChangeScheme()
        {
            switch (this.scheme)
            {
                case Scheme.DARK:
                    this.scheme = Scheme.BRIGHT;
                    break;
                case Scheme.BRIGHT:
                    this.scheme = Scheme.DARK;
                    break;
            }
            PlayerPrefs.SetInt("states.scheme", ((int)(this.scheme)));
            PlayerPrefs.Save();
            this.UpdateScheme();
        }
        
        /// <summary>
        /// Both branches recolor the same targets from their own scheme's palette. Ball bodies are
        /// only recolored when the store's selected reference has Index 1001, while trails for
        /// balls and coins always take BallTrailColor. Shapes are recolored after the switch,
        /// because UpdateColor reads the new scheme.
        /// </summary>
        public virtual void UpdateScheme()
        {
            switch (this.scheme)
            {
                case Scheme.DARK:
                    this.controller.cameras.main.GetComponent<Camera>().backgroundColor = this.controller.scheme.Dark.Colors.BackgroundColor;
                    if ((Controller.Store.GetReferenceByState(UI.Store.Reference.State.SELECTED).Index == 1001))
                    {
                        foreach (Node element in this.controller.elements.ball.GetElements())
                        {
                            element.SetColor(this.controller.scheme.Dark.Colors.BallColor);
                        }
                    }
                    foreach (Node element in this.controller.elements.ball.GetElements())
                    {
                        element.GetComponent<TrailRenderer>().material.color = this.controller.scheme.Dark.Colors.BallTrailColor;
                    }
                    foreach (Node element in this.controller.elements.coin.GetElements())
                    {
                        element.GetComponent<TrailRenderer>().material.color = this.controller.scheme.Dark.Colors.BallTrailColor;
                    }
                    foreach (Node element in this.controller.elements.bonusBall.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Dark.Colors.BonusBallColor);
                    }
                    foreach (Node element in this.controller.elements.shapeDestroyDecoration1.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                    }
                    foreach (Node element in this.controller.elements.shapeDestroyDecoration2.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Dark.Colors.ShapesDestroyDecorationColor);
                    }
                    foreach (Node element in this.controller.elements.control.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Dark.Colors.ControlColor);
                    }
                    foreach (Node element in this.controller.elements.events.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Dark.Colors.TextPlusColor);
                    }
                    this.controller.elements.controls.decoration.SetColor(this.controller.scheme.Dark.Colors.ControlColor);
                    break;
                case Scheme.BRIGHT:
                    this.controller.cameras.main.GetComponent<Camera>().backgroundColor = this.controller.scheme.Bright.Colors.BackgroundColor;
                    if ((Controller.Store.GetReferenceByState(UI.Store.Reference.State.SELECTED).Index == 1001))
                    {
                        foreach (Node element in this.controller.elements.ball.GetElements())
                        {
                            element.SetColor(this.controller.scheme.Bright.Colors.BallColor);
                        }
                    }
                    foreach (Node element in this.controller.elements.ball.GetElements())
                    {
                        element.GetComponent<TrailRenderer>().material.color = this.controller.scheme.Bright.Colors.BallTrailColor;
                    }
                    foreach (Node element in this.controller.elements.coin.GetElements())
                    {
                        element.GetComponent<TrailRenderer>().material.color = this.controller.scheme.Bright.Colors.BallTrailColor;
                    }
                    foreach (Node element in this.controller.elements.bonusBall.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Bright.Colors.BonusBallColor);
                    }
                    foreach (Node element in this.controller.elements.shapeDestroyDecoration1.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                    }
                    foreach (Node element in this.controller.elements.shapeDestroyDecoration2.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Bright.Colors.ShapesDestroyDecorationColor);
                    }
                    foreach (Node element in this.controller.elements.control.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Bright.Colors.ControlColor);
                    }
                    foreach (Node element in this.controller.elements.events.GetElements())
                    {
                        element.SetColor(this.controller.scheme.Bright.Colors.TextPlusColor);
                    }
                    this.controller.elements.controls.decoration.SetColor(this.controller.scheme.Bright.Colors.ControlColor);
                    break;
            }
            foreach (Shape element in this.controller.elements.circle.GetElements())
            {
                element.UpdateColor();
            }
            foreach (Shape element in this.controller.elements.square.GetElements())
            {
                element.UpdateColor();
            }
            foreach (Shape element in this.controller.elements.triangle.GetElements())
            {
                element.UpdateColor();
            }
            // Each screen is told about the change so it can update its own colors.
            this.controller.screens.menu.OnSchemeChanged();
            this.controller.screens.game.OnSchemeChanged();
            this.controller.screens.finish.OnSchemeChanged();
            this.controller.screens.pause.OnSchemeChanged();
            this.controller.screens.pinball.OnSchemeChanged();
        }
        
        /// <summary>
        /// The numeric values, DARK = 0 and BRIGHT = 1, are what PlayerPrefs stores, so reordering
        /// the members would change how saved choices load.
        /// </summary>
        public enum Scheme
        {
            DARK,
            BRIGHT,
        }
    }
}
