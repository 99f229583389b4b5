// Stand-in for Unity 4's physics: UnityEngine.Rigidbody, Collider, BoxCollider, WheelCollider, WheelFrictionCurve,
// WheelHit, Collision, RaycastHit, Physics, Cloth and InteractiveCloth.
// No simulation: a Rigidbody stores its state and never moves anything by itself (forces only change velocity);
// casts hit nothing; OverlapSphere finds colliders of active objects whose position lies within the radius.
// Contacts come from the host (SendMessage with a Collider or a Collision it makes).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 centerOfMass;
        public bool isKinematic;
        public bool useGravity = true;
        public bool freezeRotation;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // A force acts over one fixed step: velocity changes by force / mass * fixedDeltaTime.
        public void AddForce(Vector3 force)
        {
            if (isKinematic || mass <= 0f) return;
            velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }

        // Pushes away from position, weaker with distance, nothing beyond radius; the upwards modifier is ignored.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = position - explosionPosition;
            float distance = away.magnitude;
            if (distance > explosionRadius) return;
            if (distance < 1e-5f) { away = Vector3.up; distance = 1f; }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(away * (explosionForce * falloff / distance));
        }

        public void MoveRotation(Quaternion rot) { rotation = rot; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float force, forwardSlip, sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float rpm;               // 0 unless the host sets it
        public bool isGrounded = true;
        public WheelFrictionCurve forwardFriction = DefaultFriction();
        public WheelFrictionCurve sidewaysFriction = DefaultFriction();

        static WheelFrictionCurve DefaultFriction()
        {
            return new WheelFrictionCurve { extremumSlip = 1f, extremumValue = 20000f, asymptoteSlip = 2f, asymptoteValue = 10000f, stiffness = 1f };
        }

        public bool GetGroundHit(out WheelHit hit) { hit = default(WheelHit); return false; }
    }

    // A contact the host makes: `other` is the object hit (or hitting).
    public class Collision
    {
        readonly GameObject other;
        readonly Vector3 relVelocity;
        public Collision(GameObject other, Vector3 relativeVelocity) { this.other = other; relVelocity = relativeVelocity; }
        public Vector3 relativeVelocity { get { return relVelocity; } }
        public GameObject gameObject { get { return other; } }
        public Transform transform { get { return other != null ? other.transform : null; } }
        public Rigidbody rigidbody { get { return other != null ? other.GetComponent<Rigidbody>() : null; } }
        public Collider collider { get { return other != null ? other.GetComponent<Collider>() : null; } }
    }

    public struct RaycastHit
    {
#pragma warning disable 0649   // casts hit nothing, so nothing sets it
        Collider hitCollider;
#pragma warning restore 0649
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider { get { return hitCollider; } }
        public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }

        // Colliders (enabled) of active objects whose transform.position lies within the radius; an object
        // without a collider of its own gives the first one in its children.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            var seen = new HashSet<Collider>();
            foreach (GameObject go in StandIn.Engine.ActiveObjects)
            {
                if ((go.transform.position - position).magnitude > radius) continue;
                Collider c = go.GetComponent<Collider>();
                if (c == null) c = go.GetComponentInChildren(typeof(Collider)) as Collider;
                if (c != null && c.enabled && seen.Add(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public class Cloth : Component
    {
        public bool enabled = true;
    }

    public class InteractiveCloth : Cloth { }
}
