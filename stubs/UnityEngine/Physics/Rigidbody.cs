// Stand-in for the Unity engine (not Unity's code): Rigidbody, a body that the physics step moves: gravity, forces and velocity, stopped by what it hits.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        bool _isKinematic;
        bool _useGravity = true;
        Vector3 _velocity = Vector3.zero;
        [NonSerialized] Vector3 _pendingForce = Vector3.zero, _pendingVelocityChange = Vector3.zero;

        public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
        public bool useGravity { get { return _useGravity; } set { _useGravity = value; } }
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }

        /// <summary>Kept until the next physics step, which applies it, as in Unity (the mass is Unity's default, 1).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                case ForceMode.Acceleration: _pendingForce += force; break;
                case ForceMode.Impulse:
                default: _pendingVelocityChange += force; break;
            }
        }

        internal override void EngineTick() { Physics.StepOncePerFrame(); }

        /// <summary>The velocity of this step: gravity and the pending forces applied (none for a kinematic body).</summary>
        internal Vector3 Accelerate(float dt)
        {
            if (!_isKinematic)
            {
                Vector3 acceleration = _pendingForce + (_useGravity ? Physics.gravity : Vector3.zero);
                _velocity += acceleration * dt + _pendingVelocityChange;
            }
            _pendingForce = _pendingVelocityChange = Vector3.zero;
            return _velocity;
        }
    }

    /// <summary>A hinge holds its body in place (the swing about the hinge is not simulated).</summary>
    public class HingeJoint : Component { }
}
