/*
 * Keeps a capped set of decals projected onto the mesh of the object it sits on. Start
 * instantiates decalsPrefab, parents its DS_Decals under this object, builds the mesh and cutter
 * and sets the cap from the decal option. AddDecalProjector then picks decal data by type, evicts
 * the oldest projectors when full, adds a new projector at the hit and rebuilds the decal mesh.
 * Start has to run before any projector is added, since the mesh objects are created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Edelweiss.DecalSystem;

    [Serializable]
    public class DecalDynamicObjectJS : MonoBehaviour
    {
        public DecalData BulletDecalDatas;
        public DecalData BloodDecalDatas;
        public DecalData OtherDecalDatas;

        public virtual void Start()
        {
            GameObject instance = (GameObject)UnityEngine.Object.Instantiate(decalsPrefab);
            m_Decals = instance.GetComponentInChildren<DS_Decals>();
            if (m_Decals == null)
                Debug.LogError("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
            else
            {
                m_Decals.transform.parent = transform;
                m_Decals.transform.localPosition = Vector3.zero;
                m_Decals.transform.localScale = Vector3.one;
                m_DecalsMesh = new DecalsMesh(m_Decals);
                m_DecalsMeshCutter = new DecalsMeshCutter();
                m_WorldToDecalsMatrix = m_Decals.CachedTransform.worldToLocalMatrix;
            }
            // Low, Medium and Heavy use their own limits; any other mode keeps the default of 10.
            if (OptionManager.DecalStay == DecalMode.Low)
            {
                nowMax = LimitWheDecalModeLow;
            }
            else if (OptionManager.DecalStay == DecalMode.Medium)
            {
                nowMax = LimitWheDecalModeMedium;
            }
            else if (OptionManager.DecalStay == DecalMode.Heavy)
            {
                nowMax = LimitWheDecalModeHeavy;
            }
            l_MeshCollider = gameObject.GetComponent<MeshCollider>();
            l_MeshFilter = gameObject.GetComponent<MeshFilter>();
        }

        public virtual void AddDecalProjector(Ray a_Ray, RaycastHit a_RaycastHit, DecalTypes a_DecalType)
        {
            // Bullet and Blood select their own data, and every other type uses OtherDecalDatas.
            if (a_DecalType == DecalTypes.Bullet) nowDecalData = BulletDecalDatas;
            else if(a_DecalType == DecalTypes.Blood) nowDecalData = BloodDecalDatas;
            else nowDecalData = OtherDecalDatas;
            l_MeshCollider = a_RaycastHit.collider.GetComponent<MeshCollider>();
            l_MeshFilter = a_RaycastHit.collider.GetComponent<MeshFilter>();
            // Only colliders whose object has a MeshCollider or MeshFilter can receive a decal;
            // any other hit is ignored.
            if (l_MeshCollider != null || l_MeshFilter != null)
            {
                // Projectors are removed oldest first until a slot is free, so the list order is
                // the age order.
                while (m_DecalProjectors.Count >= nowMax)
                {
                    l_DecalProjectorForRemoval = m_DecalProjectors[0];
                    m_DecalProjectors.RemoveAt(0);
                    m_DecalsMesh.RemoveProjector(l_DecalProjectorForRemoval);
                }
                // The projector starts behind the surface along the ray: a hit at (0,0,10) with a
                // ray along +z and an offset of 0.5 puts it at (0,0,9.5).
                l_ProjectorPosition = a_RaycastHit.point - decalProjectorOffset * a_Ray.direction.normalized;
                l_UpDirection = -a_Ray.direction;
                // Rotating forward onto the up direction and applying that rotation to Vector3.up
                // gives a vector perpendicular to up, so LookRotation gets a valid forward.
                l_ForwardDirection = (Quaternion.FromToRotation(Vector3.forward, l_UpDirection) * Vector3.up);
                l_ProjectorRotation = Quaternion.LookRotation(l_ForwardDirection, l_UpDirection);
                // A random yaw about the projector's own up axis varies each decal's orientation.
                l_RandomRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);
                l_ProjectorRotation = l_ProjectorRotation * l_RandomRotation;
                // The same randomly chosen index is passed for both UV rectangle arguments.
                m_UVRectangleIndex = nowDecalData.decalIndexs[UnityEngine.Random.Range(0, nowDecalData.decalIndexs.Length)];
                l_Mesh = null;
                // The collider's mesh takes precedence over the rendered mesh.
                if (l_MeshCollider != null)
                    l_Mesh = l_MeshCollider.sharedMesh;
                else if (l_MeshFilter != null)
                    l_Mesh = l_MeshFilter.sharedMesh;
                if (l_Mesh != null)
                {
                    l_DecalProjector = new DecalProjector(l_ProjectorPosition, l_ProjectorRotation, nowDecalData.decalScale, cullingAngle, meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);
                    m_DecalProjectors.Add(l_DecalProjector);
                    m_DecalsMesh.AddProjector(l_DecalProjector);
                    // Both matrices come from the renderer's transform, mapping the world-space
                    // projector into the mesh's local space and back.
                    l_WorldToMeshMatrix = a_RaycastHit.collider.renderer.transform.worldToLocalMatrix; // renderer to local space
                    l_MeshToWorldMatrix = a_RaycastHit.collider.renderer.transform.localToWorldMatrix; // local space to world
                    m_DecalsMesh.Add(l_Mesh, l_WorldToMeshMatrix, l_MeshToWorldMatrix);
                    // Cutting, offsetting and updating follow Add in this order so the new
                    // geometry is clipped to the projectors before it is pushed to the renderer.
                    m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);
                    m_DecalsMesh.OffsetActiveProjectorVertices();
                    m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
                }
            }
        }

        public GameObject decalsPrefab;

        /// <summary>
        /// Distance in world units that the projector is pulled back from the hit point along the
        /// ray.
        /// </summary>
        public float decalProjectorOffset = 0.5f;

        public float cullingAngle = 180f;

        public float meshOffset = 0.001f;

        /// <summary>
        /// Decal caps per quality setting, read once at Start.
        /// </summary>
        public int LimitWheDecalModeLow = 50;

        public int LimitWheDecalModeMedium = 100;

        public int LimitWheDecalModeHeavy = 300;

        /// <summary>
        /// Live projectors in insertion order; index 0 is the oldest.
        /// </summary>
        private System.Collections.Generic.List<DecalProjector> m_DecalProjectors = new System.Collections.Generic.List<DecalProjector>();

        private DecalsMeshCutter m_DecalsMeshCutter;

        private DecalsMesh m_DecalsMesh;

        private DS_Decals m_Decals;

        private Matrix4x4 m_WorldToDecalsMatrix;

        private MeshCollider l_MeshCollider;

        private MeshFilter l_MeshFilter;

        private DecalData nowDecalData;

        private int nowMax = 10;

        private DecalProjector l_DecalProjectorForRemoval;

        private Vector3 l_ProjectorPosition;

        private Vector3 l_UpDirection;

        private Vector3 l_ForwardDirection;

        private Quaternion l_ProjectorRotation;

        private Quaternion l_RandomRotation;

        private int m_UVRectangleIndex;

        private Matrix4x4 l_WorldToMeshMatrix;

        private Matrix4x4 l_MeshToWorldMatrix;

        private Mesh l_Mesh;

        private DecalProjector l_DecalProjector;

        [Serializable]
        public class DecalData
        {
            public int[] decalIndexs;

            public Vector3 decalScale = new Vector3(0.2f, 2, 0.2f);
        }
    }
