/*
 * Maps Unity's 2D collision and trigger callbacks to typed hooks chosen by the other object's tag,
 * fetching the matching component so subclasses receive a Ball, Shape, BonusBall, Coin or Node
 * directly. Every hook here is empty, so a subclass reacts only to the contacts it overrides, and
 * tags not listed are ignored. Collision callbacks handle BALL, SHAPE, SCREEN, BONUS_BALL, COIN
 * and PIN. Trigger enter adds POCKET_1 to POCKET_7 but has no PIN case, and trigger exit has
 * neither pockets nor PIN.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Telretor;
    using Telretor.Application;
    using Telretor.Application.Entities;


    public class Element : Entity
    {
        public Element()
        {
            
        }
        
        
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        

        /// <summary>
        /// Unity calls this on a non-trigger contact. The tag alone picks the hook, and
        /// GetComponent returns null if the tagged object lacks that component, so a hook may
        /// receive null.
        /// </summary>
        protected virtual void OnCollisionEnter2D(Collision2D collision)
        {
            switch (collision.gameObject.tag)
            {
                case "BALL":
                    // The audio flag keeps its default of true here; Coin passes false when
                    // forwarding to base.
                    OnCollisionEnterWithBall(collision, collision.gameObject.GetComponent<Ball>());
                    break;
                
                case "SHAPE":
                    OnCollisionEnterWithShape(collision, collision.gameObject.GetComponent<Shape>());
                    break;
                
                case "SCREEN":
                    OnCollisionEnterWithScreen(collision);
                    break;
                
                case "BONUS_BALL":
                    OnCollisionEnterWithBonusBall(collision, collision.gameObject.GetComponent<BonusBall>());
                    break;
                
                case "COIN":
                    OnCollisionEnterWithCoin(collision, collision.gameObject.GetComponent<Coin>());
                    break;
                
                case "PIN":
                    // PIN objects are passed on as a plain Node.
                    OnCollisionEnterWithPin(collision, collision.gameObject.GetComponent<Node>());
                    break;
            }
        }


        /// <summary>
        /// Unity calls this when a non-trigger contact ends; the same tags as on enter pick the
        /// exit hooks.
        /// </summary>
        protected virtual void OnCollisionExit2D(Collision2D collision)
        {
            switch (collision.gameObject.tag)
            {
                case "BALL":
                    OnCollisionExitWithBall(collision, collision.gameObject.GetComponent<Ball>());
                    break;
                
                case "SHAPE":
                    OnCollisionExitWithShape(collision, collision.gameObject.GetComponent<Shape>());
                    break;
                
                case "SCREEN":
                    OnCollisionExitWithScreen(collision);
                    break;
                
                case "BONUS_BALL":
                    OnCollisionExitWithBonusBall(collision, collision.gameObject.GetComponent<BonusBall>());
                    break;
                
                case "COIN":
                    OnCollisionExitWithCoin(collision, collision.gameObject.GetComponent<Coin>());
                    break;
                
                case "PIN":
                    OnCollisionExitWithPin(collision, collision.gameObject.GetComponent<Node>());
                    break;
            }
        }


        /// <summary>
        /// Unity calls this when another collider enters a trigger on this object.
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            switch (collider.gameObject.tag)
            {
                case "BALL":
                    OnTriggerEnterWithBall(collider, collider.gameObject.GetComponent<Ball>());
                    break;
                
                case "SHAPE":
                    OnTriggerEnterWithShape(collider, collider.gameObject.GetComponent<Shape>());
                    break;
                
                case "SCREEN":
                    OnTriggerEnterWithScreen(collider);
                    break;
                
                case "BONUS_BALL":
                    OnTriggerEnterWithBonusBall(collider, collider.gameObject.GetComponent<BonusBall>());
                    break;
                
                case "COIN":
                    OnTriggerEnterWithCoin(collider, collider.gameObject.GetComponent<Coin>());
                    break;
                
                
                // Pocket tags become the indexes 1 to 7, and no collider is passed on.
                case "POCKET_1":
                    OnTriggerEnterWithPocket(1);
                    break;
                
                case "POCKET_2":
                    OnTriggerEnterWithPocket(2);
                    break;
                
                case "POCKET_3":
                    OnTriggerEnterWithPocket(3);
                    break;
                
                case "POCKET_4":
                    OnTriggerEnterWithPocket(4);
                    break;
                
                case "POCKET_5":
                    OnTriggerEnterWithPocket(5);
                    break;
                
                case "POCKET_6":
                    OnTriggerEnterWithPocket(6);
                    break;
                
                case "POCKET_7":
                    OnTriggerEnterWithPocket(7);
                    break;
            }
        }
        
        
        /// <summary>
        /// Pockets and PIN have no exit hook here, so leaving them is not reported.
        /// </summary>
        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            switch (collider.gameObject.tag)
            {
                case "BALL":
                    OnTriggerExitWithBall(collider, collider.gameObject.GetComponent<Ball>());
                    break;
                
                case "SHAPE":
                    OnTriggerExitWithShape(collider, collider.gameObject.GetComponent<Shape>());
                    break;
                
                case "SCREEN":
                    OnTriggerExitWithScreen(collider);
                    break;
                
                case "BONUS_BALL":
                    OnTriggerExitWithBonusBall(collider, collider.gameObject.GetComponent<BonusBall>());
                    break;
                
                case "COIN":
                    OnTriggerExitWithCoin(collider, collider.gameObject.GetComponent<Coin>());
                    break;
            }
        }
        
        
        
        /// <summary>
        /// Default no-op. Overrides receive the audio flag, which is true unless a caller passes
        /// false, as Coin does when forwarding to base.
        /// </summary>
        protected virtual void OnCollisionEnterWithBall(Collision2D collision, Ball ball, bool audio = true)
        {
            
        }

        
        /// <summary>
        /// Default no-op; Coin also calls its override for coin-to-coin hits, passing the coin as
        /// the shape.
        /// </summary>
        protected virtual void OnCollisionEnterWithShape(Collision2D collision, Shape shape)
        {
            
        }
        
        
        protected virtual void OnCollisionEnterWithBonusBall(Collision2D collision, BonusBall bonusBall)
        {
            
        }
        
        
        protected virtual void OnCollisionEnterWithCoin(Collision2D collision, Coin coin)
        {
            
        }
        
        
        protected virtual void OnCollisionEnterWithPin(Collision2D collision, Node pin)
        {
            
        }
        
        
        /// <summary>
        /// Default no-op for contacts with objects tagged SCREEN.
        /// </summary>
        protected virtual void OnCollisionEnterWithScreen(Collision2D collision)
        {
            
        }

        
        
        protected virtual void OnCollisionExitWithBall(Collision2D collision, Ball ball)
        {
            
        }

        
        protected virtual void OnCollisionExitWithShape(Collision2D collision, Shape shape)
        {
            
        }
        
        
        protected virtual void OnCollisionExitWithBonusBall(Collision2D collision, BonusBall bonusBall)
        {
            
        }
        
        
        protected virtual void OnCollisionExitWithCoin(Collision2D collision, Coin coin)
        {
            
        }
        
        
        protected virtual void OnCollisionExitWithPin(Collision2D collision, Node pin)
        {
            
        }
        
        
        protected virtual void OnCollisionExitWithScreen(Collision2D collision)
        {
            
        }

        

        /// <summary>
        /// Default no-op; BonusBall overrides it to start its pickup.
        /// </summary>
        protected virtual void OnTriggerEnterWithBall(Collider2D collider, Ball ball)
        {
            
        }
        
        
        protected virtual void OnTriggerEnterWithShape(Collider2D collider, Shape shape)
        {
            
        }
        
        
        protected virtual void OnTriggerEnterWithBonusBall(Collider2D collider, BonusBall bonusBall)
        {
            
        }
        
        
        protected virtual void OnTriggerEnterWithCoin(Collider2D collider, Coin coin)
        {
            
        }
        
        
        protected virtual void OnTriggerEnterWithScreen(Collider2D collider)
        {
            
        }
        
        
        /// <summary>
        /// Default no-op; index is 1 to 7, taken from the POCKET tag number.
        /// </summary>
        protected virtual void OnTriggerEnterWithPocket(int index)
        {
            
        }
        

        
        protected virtual void OnTriggerExitWithBall(Collider2D collider, Ball ball)
        {
            
        }
        
        
        protected virtual void OnTriggerExitWithShape(Collider2D collider, Shape shape)
        {
            
        }
        
        
        protected virtual void OnTriggerExitWithBonusBall(Collider2D collider, BonusBall bonusBall)
        {
            
        }
        
        
        protected virtual void OnTriggerExitWithCoin(Collider2D collider, Coin coin)
        {
            
        }
        
        
        protected virtual void OnTriggerExitWithScreen(Collider2D collider)
        {
            
        }
        

        /// <summary>
        /// Only forwards to the base Update; subclasses that override it should keep the base call.
        /// </summary>
        protected override void Update()
        {
            base.Update();
        }
    }
}
