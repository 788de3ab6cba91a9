/*
 * A Node that holds a Controller reference, assigned in the inspector, through which subclasses
 * read game state, scheme, counters and element sets.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Telretor;
    using Telretor.Application;
    using Telretor.Application.Entities;


    public class Entity : Node
    {
        [Header("Entity references")]
        
        public Controller controller;


        public Entity()
        {
            
        }
    }
}
