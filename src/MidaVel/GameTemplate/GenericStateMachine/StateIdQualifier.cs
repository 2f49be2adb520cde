/*
 * Unity property attribute that carries a Type; StateBehaviour applies it with typeof(StateId).
 */
using System;
using UnityEngine;

namespace MidaVel.GameTemplate.GenericStateMachine
{
    public class StateIdQualifier : PropertyAttribute
    {
        public Type type;

        public StateIdQualifier (Type type)
        {
            this.type = type;
        }
    }
}
