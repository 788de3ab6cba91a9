/*
 * A plain shape whose value is drawn from the environment on creation and then passed through
 * UpdateState, which runs only after base.OnCreate has finished.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Telretor;
    using Telretor.Application;
    using Telretor.Application.Entities;


    public class Circle : Shape
    {
        public Circle()
        {
            
        }


        protected override void OnCreate()
        {
            base.OnCreate();

            
            value = controller.environment.Value();
            UpdateState();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
