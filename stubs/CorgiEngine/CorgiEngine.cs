// Stand-in for Corgi Engine's MoreMountains.CorgiEngine: the character's states, its freeze, the controller's
// grounded flag and the input manager the game names.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CharacterStates
    {
        public enum MovementStates
        {
            Idle,
            Walking,
            Jumping,
            Falling
        }

        public enum CharacterConditions
        {
            Normal,
            Frozen
        }
    }

    public class Character : MonoBehaviour
    {
        public MMStateMachine<CharacterStates.MovementStates> MovementState = new MMStateMachine<CharacterStates.MovementStates>();
        public MMStateMachine<CharacterStates.CharacterConditions> ConditionState = new MMStateMachine<CharacterStates.CharacterConditions>();

        /// <summary>
        /// This stub only sets the two state fields; Corgi Engine's Freeze also turns off the
        /// controller's gravity and zeroes its force.
        /// </summary>
        public void Freeze()
        {
            ConditionState.CurrentState = CharacterStates.CharacterConditions.Frozen;
            MovementState.CurrentState = CharacterStates.MovementStates.Idle;
        }

        public void UnFreeze()
        {
            ConditionState.CurrentState = CharacterStates.CharacterConditions.Normal;
        }
    }

    [System.Serializable]
    public class CorgiControllerState
    {
        public bool IsGrounded;
    }

    public class CorgiController : MonoBehaviour
    {
        public CorgiControllerState State = new CorgiControllerState();
    }

    public class InputManager : MonoBehaviour
    {
    }
}
