/*
 * At Start, collects every MeshFilter under this object and groups their meshes by their single
 * shared material. It hides the original renderers and builds one new child per material holding
 * all meshes of that group merged into one. Each material then draws once. Objects without a
 * MeshRenderer or with several materials are left as they were.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script para combinar las mallas de este Gameobject y todos sus hijos.
/// 
/// Donde agregue este script hará un Combinemeshes de los GO que no son rígidos
/// con el fin de mejorar su eficiencia y mejorar el rendimiento.
/// </summary>
public class CombineChildMeshes : MonoBehaviour
{
    void Start()
    {
        // This will hold all our meshes, seperated by material.
        Dictionary<Material, List<CombineInstance>> combineLists =
            new Dictionary<Material, List<CombineInstance>>();

        // Populate our dictionary with all the meshes, based on their materials
        foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
        {
            GameObject obj = filter.gameObject;

            MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
            if (renderer == null)
                continue;

            Material[] materials = renderer.sharedMaterials;

            // Only single-material renderers can go in one combined mesh with one material, so the
            // others are skipped.
            if (materials.Length > 1)
            {
                Debug.LogWarning("CombineChildMeshes: could not combine mesh because it has multiple materials. " + obj.name);
                continue;
            }

            Material m = materials[0];
            if (!combineLists.ContainsKey(m))
            {
                combineLists.Add(m, new List<CombineInstance>());
            }

            CombineInstance ci = new CombineInstance();
            ci.mesh = filter.sharedMesh;
            // Vertices are baked into world space. The new child keeps its world origin when
            // parented, so the merged mesh lines up only while this object stays where it was at
            // Start.
            ci.transform = obj.transform.localToWorldMatrix;
            combineLists[m].Add(ci);

            // The originals are only disabled, not destroyed, so their colliders and scripts keep
            // working.
            renderer.enabled = false;
        }

        // Now create our child meshes!
        foreach (KeyValuePair<Material, List<CombineInstance>> pair in combineLists)
        {
            // One child per distinct material: three materials among the children give three
            // _CombMesh objects.
            GameObject obj = new GameObject("_CombMesh");
            obj.transform.parent = transform;

            MeshFilter filter = obj.AddComponent<MeshFilter>();
            MeshRenderer renderer = obj.AddComponent<MeshRenderer>();

            filter.mesh = new Mesh();
            filter.mesh.CombineMeshes(pair.Value.ToArray());

            // The same material asset is shared, so the merged mesh looks like the originals.
            renderer.sharedMaterial = pair.Key;
        }
    }
}
