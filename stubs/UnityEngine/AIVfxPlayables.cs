// Stand-in for UnityEngine.AI's NavMeshAgent (straight-line steering that, like an agent on a baked navmesh,
// stays over the floor it stands on; no navmesh), UnityEngine.VFX's
// VisualEffect (a playing flag, nothing drawn) and UnityEngine.Playables' PlayableDirector (a timer
// that raises stopped at the end of its duration).
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; set; }
        private bool _hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            _hasPath = true;
            return true;
        }

        private bool OnFloor(Vector3 step, float floor) => Ground(transform.position + step) is float y && MathF.Abs(y - floor) < 0.3f;

        /// <summary>The height of the solid surface below the point, if any.</summary>
        private static float? Ground(Vector3 p) =>
            Physics.Raycast(new Ray(p, Vector3.down), out var hit, 10f, Physics.AllLayers, QueryTriggerInteraction.Ignore) ? hit.point.y : (float?)null;

        public float remainingDistance => _hasPath ? Vector3.Distance(Flat(transform.position), Flat(destination)) : 0;
        private static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            var desired = Vector3.zero;
            if (!isStopped && _hasPath && remainingDistance > stoppingDistance)
                desired = (Flat(destination) - Flat(transform.position)).normalized * speed;
            velocity = Vector3.MoveTowards(velocity, desired, acceleration * dt);
            // Steering and pushes stop at the floor's edge and at anything standing higher or lower on it;
            // each axis is tried alone so the agent slides along the edge.
            var floor = Ground(transform.position);
            if (floor != null)
            {
                var v = velocity;
                if (!OnFloor(velocity * dt, floor.Value))
                {
                    if (!OnFloor(new Vector3(v.x, 0, 0) * dt, floor.Value)) v.x = 0;
                    if (!OnFloor(new Vector3(v.x, 0, v.z) * dt, floor.Value)) v.z = 0;
                }
                velocity = v;
            }
            transform.position += velocity * dt;
            if (_hasPath && remainingDistance <= stoppingDistance) _hasPath = false;
        }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        /// <summary>Stand-in API: whether Play was called more recently than Stop.</summary>
        public bool IsPlaying { get; private set; }
        public void Play() => IsPlaying = true;
        public void Stop() => IsPlaying = false;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public double duration = 1;
        public double time { get; set; }
        public PlayState state { get; private set; }
        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            time = 0;
            state = PlayState.Playing;
        }

        public void Stop()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            time = 0;
            stopped?.Invoke(this);
        }

        internal override void EngineUpdate()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}
