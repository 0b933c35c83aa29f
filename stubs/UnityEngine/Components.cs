// Stand-in for the Unity engine: simple 2D bodies and box contacts, sprites, animation events,
// audio (a record of what played) and the camera. No rendering and no real physics solver.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        /// <summary>
        /// Mass is ignored, as if it were 1, and each force adds a fixed 1/60 s step; Unity's
        /// default ForceMode2D.Force divides by mass and uses the fixed time step, 0.02 s by
        /// default.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity.x += force.x / 60;
            velocity.y += force.y / 60;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>(), touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        // Gravity and velocity move the bodies; a body falling onto a solid collider without a body
        // rests on its top with velocity.y 0. Then each pair that starts to overlap gets its message once.
        internal static void Simulate(List<GameObject> objects)
        {
            var boxes = objects.Select(g => g.GetComponent<BoxCollider2D>()).Where(c => c != null).ToList();
            foreach (var c in boxes)
            {
                var body = c.GetComponent<Rigidbody2D>();
                if (body == null) continue;
                body.velocity.y -= 9.81f * body.gravityScale / 60;
                var p = c.transform.position;
                float bottom = p.y - c.size.y / 2;
                p.x += body.velocity.x / 60;
                p.y += body.velocity.y / 60;
                c.transform.position = p;
                foreach (var floor in boxes)
                {
                    float top = floor.transform.position.y + floor.size.y / 2;
                    // Only a landing from above onto a solid collider without a body is resolved;
                    // walls, ceilings and body-on-body contacts pass through, whereas Unity's
                    // solver separates them.
                    if (c.isTrigger || floor.isTrigger || floor.GetComponent<Rigidbody2D>() != null || body.velocity.y > 0
                        || bottom < top - 0.01f || !Overlap(c, floor)) continue;
                    p.y = top + c.size.y / 2;
                    c.transform.position = p;
                    body.velocity.y = 0;
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && !ignored.Contains((a, b)) && Overlap(a, b))
                        now.Add((a, b));
                }
            var started = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in started)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.Send("OnTriggerEnter2D", b);
                    b.gameObject.Send("OnTriggerEnter2D", a);
                }
                else
                {
                    a.gameObject.Send("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    b.gameObject.Send("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            return Mathf.Abs(p.x - q.x) <= (a.size.x + b.size.x) / 2 && Mathf.Abs(p.y - q.y) <= (a.size.y + b.size.y) / 2;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class AnimationClip : Object
    {
        public float length;
        public (float time, string function)[] events;
        public AnimationClip(string name, float length, params (float, string)[] events)
        {
            this.name = name;
            this.length = length;
            this.events = events;
        }
    }

    // Plays one state (clip) at a time, sends its events as messages at their times, then goes idle (state null).
    public class Animator : Component
    {
        public AnimationClip[] clips = { };
        public string state;
        float time;
        int next;

        public void Play(string stateName)
        {
            if (stateName == state) return;
            state = stateName;
            time = 0;
            next = 0;
        }

        internal void Advance()
        {
            if (state == null) return;
            var clip = clips.First(c => c.name == state);
            time += 1 / 60f;
            while (next < clip.events.Length && clip.events[next].time <= time)
            {
                gameObject.Send(clip.events[next++].function);
                if (state != clip.name) return;
            }
            if (time >= clip.length) state = null;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip, played;
        public void Play() => played = clip;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }
}
