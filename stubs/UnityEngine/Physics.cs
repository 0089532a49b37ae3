// Stand-in for Unity's meshes, renderers and physics (plain world-space boxes, no gravity, no
// rotation), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        List<int[]> submeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => SetVertices(value.ToList()); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])value.Clone(); }
        /// <summary>
        /// This setter leaves a single submesh and checks no index, unlike SetTriangles below.
        /// Unity's triangles setter refuses indices that point past the vertices, with an error.
        /// </summary>
        public int[] triangles { get => submeshes.SelectMany(t => t).ToArray(); set => submeshes = new List<int[]> { (int[])value.Clone() }; }
        public int vertexCount => m_Vertices.Length;
        public Rendering.IndexFormat indexFormat { get; set; }

        public int subMeshCount
        {
            get => submeshes.Count;
            set
            {
                while (submeshes.Count > value) submeshes.RemoveAt(submeshes.Count - 1);
                while (submeshes.Count < value) submeshes.Add(new int[0]);
            }
        }

        public Bounds bounds { get; private set; }

        public int[] GetTriangles(int submesh) => (int[])submeshes[submesh].Clone();
        public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles.ToArray(), submesh);

        /// <summary>Indices past the vertices are refused with an error, as the engine does.</summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (triangles.Any(i => i >= m_Vertices.Length))
                Debug.LogError($"Mesh {name}: triangle indices reach past its {m_Vertices.Length} vertices");
            else
                submeshes[submesh] = (int[])triangles.Clone();
        }

        /// <summary>A 16-bit index format reaches 65535 vertices: more are refused with an error.</summary>
        public void SetVertices(List<Vector3> inVertices)
        {
            if (indexFormat == Rendering.IndexFormat.UInt16 && inVertices.Count > ushort.MaxValue)
                Debug.LogError($"Mesh {name}: {inVertices.Count} vertices need IndexFormat.UInt32");
            else
            {
                m_Vertices = inVertices.ToArray();
                RecalculateBounds();
            }
        }
        /// <summary>
        /// The count is not checked against the vertex count in this stub. Unity logs an error and
        /// refuses normals whose count differs from the vertices.
        /// </summary>
        public void SetNormals(List<Vector3> inNormals) => m_Normals = inNormals.ToArray();
        /// <summary>
        /// The channel is ignored, so every call replaces the first UV set, where Unity writes the
        /// UV channel given.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) => m_UV = uvs.ToArray();

        public void RecalculateBounds()
        {
            var b = new Bounds(m_Vertices.FirstOrDefault(), Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Each vertex gets the area-weighted sum of the normals of the triangles it is in.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[m_Vertices.Length];
            var tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                var n = Vector3.Cross(m_Vertices[tris[i + 1]] - m_Vertices[tris[i]], m_Vertices[tris[i + 2]] - m_Vertices[tris[i]]);
                for (int k = 0; k < 3; k++) sums[tris[i + k]] += n;
            }
            m_Normals = sums.Select(n => n.normalized).ToArray();
        }

        /// <summary>The area-weighted centre of the triangles, standing in for the centre of mass.</summary>
        internal Vector3 SurfaceCentre()
        {
            var (sum, area, tris) = (Vector3.zero, 0f, triangles);
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = m_Vertices[tris[i]], b = m_Vertices[tris[i + 1]], c = m_Vertices[tris[i + 2]];
                float w = Vector3.Cross(b - a, c - a).magnitude;
                sum += (a + b + c) * (w / 3f);
                area += w;
            }
            return area > 0 ? sum / area : bounds.center;
        }

        internal Mesh Copy() => new Mesh
        {
            name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_UV = m_UV,
            submeshes = submeshes.ToList(), bounds = bounds,
        };

        /// <summary>A unit cube of 24 vertices, as CreatePrimitive makes it.</summary>
        internal static Mesh Cube()
        {
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var tris = new List<int>();
            foreach (var n in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
            {
                var a = new Vector3(n.y, n.z, n.x);
                var b = Vector3.Cross(n, a);
                int s = verts.Count;
                foreach (var (u, v) in new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) })
                {
                    verts.Add((n + a * u + b * v) * 0.5f);
                    norms.Add(n);
                }
                tris.AddRange(new[] { s, s + 1, s + 2, s, s + 2, s + 3 });
            }
            var mesh = new Mesh { name = "Cube" };
            mesh.SetVertices(verts);
            mesh.SetNormals(norms);
            // All UVs are zero in this stub, where Unity's primitive cube carries texture
            // coordinates on its faces.
            mesh.SetUVs(0, verts.Select(_ => Vector2.zero).ToList());
            mesh.SetTriangles(tris, 0);
            return mesh;
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Own;

        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Own = false; } }

        /// <summary>The first read gives this filter its own copy of a shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Own) { m_Mesh = m_Mesh.Copy(); m_Own = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Own = true; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] materials { get; set; } = { new Material() };
        /// <summary>
        /// Reading material here returns the shared first material itself, where Unity gives the
        /// renderer its own copy of a shared material on first read.
        /// </summary>
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Bounds LocalBox() => default;

        /// <summary>The world-space box around the local box.</summary>
        public Bounds bounds
        {
            get
            {
                var local = LocalBox();
                var world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var e = local.extents;
                    world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return world;
            }
        }

        internal Rigidbody body => GetComponent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox() => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override Bounds LocalBox() => (sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh)?.bounds ?? default;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        /// <summary>A velocity away from the centre, fading to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var mesh = GetComponent<MeshCollider>()?.sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh;
            var offset = (mesh == null ? transform.position : transform.TransformPoint(mesh.SurfaceCentre())) - explosionPosition;
            if (offset.magnitude < explosionRadius)
                velocity += offset.normalized * explosionForce * (1f - offset.magnitude / explosionRadius);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int layerMask) => Engine.objects
            .Where(o => o.activeInHierarchy && !o.destroyed && (layerMask & (1 << o.layer)) != 0)
            .SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToList();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c =>
            {
                var b = c.bounds;
                return (Vector3.Max(b.min, Vector3.Min(position, b.max)) - position).magnitude <= radius;
            }).ToArray();

        /// <summary>The nearest box face hit; a box the ray starts inside is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = default;
            var dir = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-8f)
                    {
                        if (origin[i] < b.min[i] || origin[i] > b.max[i]) far = -1;
                        continue;
                    }
                    float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
                    if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); axis = i; }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= 0 || near > far || near > maxDistance || hitInfo.collider != null && near >= hitInfo.distance)
                    continue;
                var normal = Vector3.zero;
                normal[axis] = dir[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Moves the bodies, then sends the enter messages for boxes that start to overlap.</summary>
        internal static void Step(float deltaTime)
        {
            var all = Colliders(-1);
            var bodies = all.Select(c => c.body).ToList();
            foreach (var body in bodies.Where(b => b && !b.isKinematic).Distinct())
                body.transform.position += body.velocity * deltaTime;

            var boxes = all.Select(c => c.bounds).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // A pair passes if either side has any Rigidbody, kinematic ones included.
                    // Unity sends no collision messages between a kinematic body and a static or
                    // kinematic collider, only trigger messages.
                    if (a.gameObject == b.gameObject || !bodies[i] && !bodies[j] || !Overlap(boxes[i], boxes[j])) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.SendMessage("OnTriggerEnter", b);
                        b.SendMessage("OnTriggerEnter", a);
                    }
                    else
                    {
                        a.SendMessage("OnCollisionEnter", new Collision { collider = b });
                        b.SendMessage("OnCollisionEnter", new Collision { collider = a });
                    }
                }
            // Pairs are remembered only so each enter message is sent once per overlap. No Stay or
            // Exit messages are ever sent, unlike Unity, which sends both.
            touching = now;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
    }
}
