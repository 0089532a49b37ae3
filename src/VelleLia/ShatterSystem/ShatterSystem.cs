/*
 * Breaks this object's mesh into physics shards by slicing it with random planes. Shatter merges
 * submeshes, copies vertices and normals into world space, then each cut splits every current
 * piece along one shared plane, dividing straddling triangles into three. Each resulting piece
 * becomes a new GameObject under shardParent with a mesh, renderer, convex collider, rigidbody
 * pushed by an explosion, a ShardDestruction timer and components of the template types; the
 * original is then hidden and destroyed. MeshData holds the pieces as flat lists built by
 * AddTriangle, with normals and UVs index-aligned to verts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelleLia.ShatterSystem
{
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class ShatterSystem : MonoBehaviour
    {
        /// <summary>
        /// A cut splits every piece it crosses in two, so n cuts give at most 2^n shards; the
        /// default 2 gives up to 4.
        /// </summary>
        [Header("Fracture Settings")]
        [Tooltip("Number of random slicing planes to use for fracturing.")]
        [SerializeField] private int numberOfCuts = 2;
        [Tooltip("Enable to log debug information and perform additional validation checks.")]
        [SerializeField] private bool debugMode = false;
        [Tooltip("Explosion force applied to each shard.")]
        [SerializeField] private float explosionForce = 5f;
        [Tooltip("Radius for explosion force (affects how force diminishes with distance).")]
        [SerializeField] private float explosionRadius = 5f;
        /// <summary>
        /// Both timing values are copied unchanged to each shard's ShardDestruction.
        /// </summary>
        [Tooltip("Minimum amount of time before destruction")]
        [SerializeField] private float shardDestructionMinimumTime;
        [Tooltip("Maximum amount of time before destruction")]
        [SerializeField] private float shardDestructionMaximumTime;

        /// <summary>
        /// Only each entry's type is used: shards get fresh components of that type, without the
        /// template's field values, and null entries are skipped.
        /// </summary>
        [Header("Shard Components")]
        [Tooltip("List of scripts to be added to each shard.")]
        [SerializeField] private List<MonoBehaviour> componentTemplates = new List<MonoBehaviour>();
        

        /// <summary>
        /// Every triangle owns its three vertices, so verts, normals and uvs always have equal
        /// length and triangles index into all three alike.
        /// </summary>
        private class MeshData
        {
            public List<Vector3> verts = new List<Vector3>();
            public List<Vector3> normals = new List<Vector3>();
            public List<Vector2> uvs = new List<Vector2>();
            public List<int> triangles = new List<int>();
        }
        [Tooltip("Parent Of The Shard Objects")]
        public Transform shardParent;
        public void Shatter()
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            if (meshFilter == null || meshFilter.mesh == null)
            {
                Debug.LogError("No mesh found to shatter.");
                return;
            }

            // Reading meshFilter.mesh gives this renderer its own mesh instance, so the submesh
            // merge below alters that instance, not a shared asset.
            Mesh originalMesh = meshFilter.mesh;

            // The cut loop reads one triangle list, so all submeshes are merged; only the first
            // material survives, and every shard renders with it.
            if (originalMesh.subMeshCount > 1)
            {
                if (debugMode)
                    Debug.Log($"Merging {originalMesh.subMeshCount} submeshes into one.");
                List<int> mergedTriangles = new List<int>();
                for (int i = 0; i < originalMesh.subMeshCount; i++)
                {
                    mergedTriangles.AddRange(originalMesh.GetTriangles(i));
                }
                originalMesh.subMeshCount = 1;
                originalMesh.SetTriangles(mergedTriangles.ToArray(), 0);

                if (meshRenderer != null && meshRenderer.materials.Length > 0)
                {
                    meshRenderer.material = meshRenderer.materials[0];
                }
            }
            
            // Vertices are moved to world space so the cut planes, built from world bounds, and
            // the explosion centre share one space.
            Vector3[] origVerts = originalMesh.vertices;
            Vector3[] transVerts = new Vector3[origVerts.Length];
            for (int i = 0; i < origVerts.Length; i++)
            {
                transVerts[i] = transform.TransformPoint(origVerts[i]);
            }
            
            // TransformDirection applies rotation only, so normals keep their length under
            // scaling.
            Vector3[] origNormals = originalMesh.normals;
            Vector2[] origUVs = originalMesh.uv;
            int[] origTriangles = originalMesh.triangles;

            MeshData original = new MeshData();
            original.verts = new List<Vector3>(transVerts);
            original.normals = new List<Vector3>(origVerts.Length);
            original.uvs = new List<Vector2>(origVerts.Length);
            original.triangles = new List<int>(origTriangles);

            // Missing or mismatched normal and UV arrays are replaced by zeros so that lookups by
            // vertex index in the cut loop stay in range.
            if (origNormals.Length == origVerts.Length)
            {
                foreach (Vector3 n in origNormals)
                    original.normals.Add(transform.TransformDirection(n));
            }
            else
            {
                for (int i = 0; i < origVerts.Length; i++)
                    original.normals.Add(Vector3.zero);
            }

            if (origUVs.Length == origVerts.Length)
                original.uvs.AddRange(origUVs);
            else
            {
                for (int i = 0; i < origVerts.Length; i++)
                    original.uvs.Add(Vector2.zero);
            }
            
            // Starts as the single whole mesh; each cut replaces the list with the halves it
            // produces.
            List<MeshData> pieces = new List<MeshData>();
            pieces.Add(original);


            for (int cut = 0; cut < numberOfCuts; cut++)
            {
                if (debugMode)
                    Debug.Log($"Executing cut {cut + 1} of {numberOfCuts}");

                List<MeshData> newPieces = new List<MeshData>();
                
                // The first vertex seeds the box because a default Bounds sits at the origin and
                // would stretch to include it; the box spans all pieces so each plane is placed
                // relative to the whole object.
                Bounds totalBounds = new Bounds();
                bool boundsInitialized = false;
                foreach (MeshData piece in pieces)
                {
                    foreach (Vector3 v in piece.verts)
                    {
                        if (!boundsInitialized)
                        {
                            totalBounds = new Bounds(v, Vector3.zero);
                            boundsInitialized = true;
                        }
                        else
                        {
                            totalBounds.Encapsulate(v);
                        }
                    }
                }
                
                // The plane has any orientation and passes through a point up to 30% of the size
                // away from the centre per axis; a width of 2 gives an x offset between -0.6 and
                // 0.6.
                Vector3 randomNormal = Random.onUnitSphere;
                Vector3 randomOffset = totalBounds.center + new Vector3(
                    Random.Range(-0.3f, 0.3f) * totalBounds.size.x,
                    Random.Range(-0.3f, 0.3f) * totalBounds.size.y,
                    Random.Range(-0.3f, 0.3f) * totalBounds.size.z
                );
                Plane cutPlane = new Plane(randomNormal, randomOffset);


                // Every piece is split by the same plane; a piece wholly on one side comes through
                // as a single half.
                foreach (MeshData piece in pieces)
                {
                    MeshData meshA = new MeshData();
                    MeshData meshB = new MeshData();
                    

                    for (int i = 0; i < piece.triangles.Count; i += 3)
                    {
                        int i0 = piece.triangles[i];
                        int i1 = piece.triangles[i + 1];
                        int i2 = piece.triangles[i + 2];

                        Vector3 v0 = piece.verts[i0], v1 = piece.verts[i1], v2 = piece.verts[i2];
                        Vector3 n0 = piece.normals[i0], n1 = piece.normals[i1], n2 = piece.normals[i2];
                        Vector2 uv0 = piece.uvs[i0], uv1 = piece.uvs[i1], uv2 = piece.uvs[i2];

                        // GetSide is true only for a positive distance, so vertices lying exactly
                        // on the plane count as the negative side; positive parts go to meshA.
                        bool side0 = cutPlane.GetSide(v0);
                        bool side1 = cutPlane.GetSide(v1);
                        bool side2 = cutPlane.GetSide(v2);

                        // A triangle not crossed by the plane moves whole to one half.
                        if (side0 == side1 && side1 == side2)
                        {
                            if (side0)
                                AddTriangle(meshA, v0, v1, v2, n0, n1, n2, uv0, uv1, uv2);
                            else
                                AddTriangle(meshB, v0, v1, v2, n0, n1, n2, uv0, uv1, uv2);
                            continue;
                        }
                        

                        Vector3 single, p1, p2, nSingle, nP1, nP2;
                        Vector2 uvSingle, uvP1, uvP2;
                        bool singleSide;
                        // Exactly one vertex is alone on its side; it becomes single, and p1, p2
                        // follow it in cyclic order (v2,v0,v1 or v1,v2,v0 or v0,v1,v2), so the
                        // winding and facing are kept.
                        if (side0 == side1 && side0 != side2)
                        {
                            single = v2; nSingle = n2; uvSingle = uv2;
                            p1 = v0; nP1 = n0; uvP1 = uv0;
                            p2 = v1; nP2 = n1; uvP2 = uv1;
                            singleSide = side2;
                        }
                        else if (side0 == side2 && side0 != side1)
                        {
                            single = v1; nSingle = n1; uvSingle = uv1;
                            p1 = v2; nP1 = n2; uvP1 = uv2;
                            p2 = v0; nP2 = n0; uvP2 = uv0;
                            singleSide = side1;
                        }
                        else
                        {
                            single = v0; nSingle = n0; uvSingle = uv0;
                            p1 = v1; nP1 = n1; uvP1 = uv1;
                            p2 = v2; nP2 = n2; uvP2 = uv2;
                            singleSide = side0;
                        }

                        // Single and p lie on opposite sides, so the fraction is defined;
                        // distances 2 and -1 give t = 2/3.
                        float t1 = LinePlaneIntersectionFraction(single, p1, cutPlane);
                        float t2 = LinePlaneIntersectionFraction(single, p2, cutPlane);

                        Vector3 iPoint1 = Vector3.Lerp(single, p1, t1);
                        Vector3 iPoint2 = Vector3.Lerp(single, p2, t2);

                        // Normals and UVs are blended with the same fraction as the position, so a
                        // new vertex gets attributes in proportion to where the edge was cut.
                        Vector3 iNormal1 = Vector3.Lerp(nSingle, nP1, t1);
                        Vector3 iNormal2 = Vector3.Lerp(nSingle, nP2, t2);

                        Vector2 iUV1 = Vector2.Lerp(uvSingle, uvP1, t1);
                        Vector2 iUV2 = Vector2.Lerp(uvSingle, uvP2, t2);

                        // The lone vertex gets the small triangle single, iPoint1, iPoint2; the
                        // other side gets the quad iPoint1, p1, p2, iPoint2 as two triangles, all
                        // in the original winding.
                        if (singleSide)
                        {
                            AddTriangle(meshA, single, iPoint1, iPoint2, nSingle, iNormal1, iNormal2, uvSingle, iUV1, iUV2);
                            AddTriangle(meshB, p1, iPoint2, iPoint1, nP1, iNormal2, iNormal1, uvP1, iUV2, iUV1);
                            AddTriangle(meshB, p1, p2, iPoint2, nP1, nP2, iNormal2, uvP1, uvP2, iUV2);
                        }
                        else
                        {
                            AddTriangle(meshB, single, iPoint1, iPoint2, nSingle, iNormal1, iNormal2, uvSingle, iUV1, iUV2);
                            AddTriangle(meshA, p1, iPoint2, iPoint1, nP1, iNormal2, iNormal1, uvP1, iUV2, iUV1);
                            AddTriangle(meshA, p1, p2, iPoint2, nP1, nP2, iNormal2, uvP1, uvP2, iUV2);
                        }
                    }
                    // Empty halves are dropped, so a plane that misses a piece leaves one whole
                    // piece in the next list.
                    if (meshA.verts.Count > 0)
                        newPieces.Add(meshA);
                    if (meshB.verts.Count > 0)
                        newPieces.Add(meshB);
                }
                // The next cut works on the halves from this one, and its bounds are recomputed
                // from them.
                pieces = newPieces;
            }


            foreach (MeshData piece in pieces)
            {
                if (piece.verts.Count == 0)
                    continue;

                GameObject shard = new GameObject(gameObject.name + "_Shard");
                // Vertices are in world space, so the shard's position and rotation are set to
                // world origin and identity after parenting; scale is set only locally, so it
                // lines up with the original only under an unscaled parent.
                shard.transform.parent = shardParent;
                shard.transform.position = Vector3.zero;
                shard.transform.rotation = Quaternion.identity;
                shard.transform.localScale = Vector3.one;

                Mesh newMesh = new Mesh();
                // Each triangle has its own three vertices, so a shard past 65535 needs 32-bit indices.
                if (piece.verts.Count > ushort.MaxValue)
                    newMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
                // Vertices go in before triangles because SetTriangles checks its indices against
                // the current vertex count.
                newMesh.SetVertices(piece.verts);
                newMesh.SetTriangles(piece.triangles, 0);
                newMesh.SetNormals(piece.normals);
                newMesh.SetUVs(0, piece.uvs);
                newMesh.RecalculateBounds();
                

                // ShardDestruction receives only the two timing values here.
                ShardDestruction shardDestruction = shard.AddComponent<ShardDestruction>();
                shardDestruction.minTime = shardDestructionMinimumTime;
                shardDestruction.maxTime = shardDestructionMaximumTime;
                

                foreach (MonoBehaviour templateComp in componentTemplates)
                {
                    if (templateComp != null)
                    {
                        shard.AddComponent(templateComp.GetType());
                    }
                }
                // Since no vertex is shared between triangles, recalculated normals are flat face
                // normals that replace the interpolated ones; in debug mode the carried-over
                // normals stay and are what the checks below see.
                if (!debugMode)
                    newMesh.RecalculateNormals();
                MeshFilter mf = shard.AddComponent<MeshFilter>();
                mf.mesh = newMesh;
                MeshRenderer mr = shard.AddComponent<MeshRenderer>();
                if (meshRenderer != null)
                    mr.material = meshRenderer.material;

                if (debugMode)
                {
                    // These checks only log and do not stop the shard from being built.
                    if (newMesh.vertexCount != newMesh.uv.Length || newMesh.vertexCount != newMesh.normals.Length)
                        Debug.LogError($"Vertex count {newMesh.vertexCount} does not match UV count {newMesh.uv.Length} or normals count {newMesh.normals.Length} on shard mesh.");


                    int[] tris = newMesh.triangles;
                    for (int i = 0; i < tris.Length; i++)
                    {
                        if (tris[i] >= newMesh.vertexCount)
                        {
                            Debug.LogError($"Triangle index {tris[i]} out of range for shard (vert count {newMesh.vertexCount})");
                            break;
                        }
                    }
                    if (tris.Length % 3 != 0)
                    {
                        Debug.LogError("Triangle index array length is not a multiple of 3!");
                    }
                }


                // Unity supports a MeshCollider on a non-kinematic Rigidbody only when it is
                // convex, so each shard gets a convex hull rather than its exact shape.
                MeshCollider mc = shard.AddComponent<MeshCollider>();
                mc.sharedMesh = newMesh;
                mc.convex = true; 

                Rigidbody rb = shard.AddComponent<Rigidbody>();
                // Pushes each shard away from the original object's position, with force and reach
                // set by explosionForce and explosionRadius.
                rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);
            }

            // Destroy takes effect at the end of the frame, so the original is hidden, its
            // collider disabled and its body made kinematic first to keep it out of rendering and
            // physics until then.
            if (meshRenderer != null)
                meshRenderer.enabled = false;
            Collider origCollider = GetComponent<Collider>();
            if (origCollider != null)
                origCollider.enabled = false;
            Rigidbody origRb = GetComponent<Rigidbody>();
            if (origRb != null)
                origRb.isKinematic = true;
            Destroy(gameObject);
        }


        /// <summary>
        /// Returns where the signed distance, changing linearly along the segment, crosses zero: 0
        /// at p1, 1 at p2; distances 3 and -1 give 0.75.
        /// </summary>
        private float LinePlaneIntersectionFraction(Vector3 p1, Vector3 p2, Plane plane)
        {
            float d1 = plane.GetDistanceToPoint(p1);
            float d2 = plane.GetDistanceToPoint(p2);
            return d1 / (d1 - d2);
        }

        /// <summary>
        /// Appends three new vertices every time and never reuses existing ones; baseIndex is the
        /// count before adding, so with 6 vertices present the triangle gets indices 6, 7, 8.
        /// </summary>
        private void AddTriangle(MeshData meshData,
                                 Vector3 v0, Vector3 v1, Vector3 v2,
                                 Vector3 n0, Vector3 n1, Vector3 n2,
                                 Vector2 uv0, Vector2 uv1, Vector2 uv2)
        {
            int baseIndex = meshData.verts.Count;
            meshData.verts.Add(v0);
            meshData.verts.Add(v1);
            meshData.verts.Add(v2);

            meshData.normals.Add(n0);
            meshData.normals.Add(n1);
            meshData.normals.Add(n2);

            meshData.uvs.Add(uv0);
            meshData.uvs.Add(uv1);
            meshData.uvs.Add(uv2);

            meshData.triangles.Add(baseIndex);
            meshData.triangles.Add(baseIndex + 1);
            meshData.triangles.Add(baseIndex + 2);
        }
    }
}
