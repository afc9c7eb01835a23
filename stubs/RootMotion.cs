// Stand-in for the ragdoll and character library the scripts use (not the library itself): a puppet
// whose muscles chain by their joints, props held by a prop root, and the third person user control
// state. It moves no bodies but lets removed parts fall; the engine stand-in's transforms carry the parts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RootMotion.Dynamics
{
    [Serializable]
    public class Muscle
    {
        public ConfigurableJoint joint;

        public Transform transform { get { return joint.transform; } }
    }

    /// <summary>Tells which muscle of the puppet its part belongs to.</summary>
    public class JointBreakBroadcaster : MonoBehaviour
    {
        public int muscleIndex;
    }

    public class PuppetMaster : MonoBehaviour
    {
        public Muscle[] muscles = new Muscle[0];
        public float mappingWeight = 1;
        public float pinWeight = 1;
        public float muscleWeight = 1;
        public float muscleSpring = 100;
        public float muscleDamper;
        public float pinPow = 4;
        public float pinDistanceFalloff = 5;

        void Awake()
        {
            NumberMuscles();
        }

        void NumberMuscles()
        {
            for (var i = 0; i < muscles.Length; i++)
            {
                var broadcaster = muscles[i].joint.GetComponent<JointBreakBroadcaster>();
                if (broadcaster != null)
                    broadcaster.muscleIndex = i;
            }
        }

        /// <summary>
        /// Takes the muscle with this joint and every muscle hanging from it out of the puppet; the joint
        /// to its parent goes, so the part is no longer held and falls as a loose body in its unit's hierarchy.
        /// </summary>
        public void RemoveMuscleRecursive(ConfigurableJoint joint, bool attachTarget, bool blockTargetAnimation)
        {
            var removed = muscles.Where(x => x.joint == joint).ToList();
            for (var i = 0; i < removed.Count; i++)
            {
                var body = removed[i].joint.GetComponent<Rigidbody>();
                body.isKinematic = false;
                removed.AddRange(muscles.Where(x => x.joint.connectedBody == body && !removed.Contains(x)));
            }
            muscles = muscles.Except(removed).ToArray();
            NumberMuscles();
            // A removed part belongs to no muscle any more.
            foreach (var broadcaster in removed.Select(x => x.joint.GetComponent<JointBreakBroadcaster>()).Where(x => x != null))
                broadcaster.muscleIndex = int.MaxValue;
            if (removed.Count > 0)
                Destroy(joint);
        }
    }

    public class PropRoot : MonoBehaviour
    {
        public Prop currentProp;
        Prop _heldProp;

        void Update()
        {
            if (currentProp == _heldProp)
                return;
            if (_heldProp != null)
                _heldProp.Drop();
            _heldProp = currentProp;
            if (_heldProp != null)
                _heldProp.PickUp(this);
        }
    }

    public abstract class Prop : MonoBehaviour
    {
        public ConfigurableJoint muscle;

        void Start()
        {
            OnStart();
        }

        internal void PickUp(PropRoot propRoot) { OnPickUp(propRoot); }

        internal void Drop() { OnDrop(); }

        protected abstract void OnStart();
        protected abstract void OnPickUp(PropRoot propRoot);
        protected abstract void OnDrop();
    }
}

namespace RootMotion.Demos
{
    /// <summary>Holds what the user, or an AI deriving from it, wants the character to do.</summary>
    public class UserControlThirdPerson : MonoBehaviour
    {
        public struct State
        {
            public Vector3 move;
            public Vector3 lookPos;
            public int actionIndex;
        }

        public bool walkByDefault;
        public State state;

        protected virtual void Update()
        {
        }
    }
}
