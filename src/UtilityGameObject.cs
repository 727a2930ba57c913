/*
 * Static helpers over a GameObject hierarchy. They find the top ancestor, set the kinematic and
 * gravity flags on every Rigidbody below an object, including inactive ones, and swap an outline
 * toon shader for Diffuse to lower rendering cost.
 */
using UnityEngine;

public class UtilityGameObject
{
    public UtilityGameObject()
    {
    }

    public static GameObject FindRootParent(GameObject pChild)
    {
        // Returns pChild itself when it has no parent.
        return pChild.transform.root.gameObject;
    }

    /// <summary>
    /// Recorre todos los hijos del GO y establece el isKinematic de sus Rigidbody a pIsKinematic
    /// </summary>
    public static void SetKinematicRecursive(GameObject pObject, bool pIsKinematic)
    {
        //Obtenemos todos los Rigidbody de todos los hijos, aunque esten desactivados
        Rigidbody[] rigidbodies = pObject.GetComponentsInChildren<Rigidbody>(true);
        foreach (Rigidbody r in rigidbodies)
        {
            r.isKinematic = pIsKinematic;
        }
    }

    public static void SetUseGravityRecursive(GameObject pObject, bool pUseGravity)
    {
        //Obtenemos todos los Rigidbody de todos los hijos, aunque esten desactivados
        Rigidbody[] rigidbodies = pObject.GetComponentsInChildren<Rigidbody>(true);
        foreach (Rigidbody r in rigidbodies)
        {
            r.useGravity = pUseGravity;
        }
    }

    public static void SetObjectToLowQuallity(GameObject pObject)
    {
        //Buscamos el renderer que tiene *Outline* de Shader 
        Renderer[] renderers = pObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            // Renderer.materials gives per-renderer instances, so the swap affects only this
            // object and not other users of the shared material.
            foreach (Material m in r.materials)
            {
                if (m.shader.name == "Toon/Lighted Outline")
                {
                    m.shader = Shader.Find("Diffuse");
                }
            }
        }
    }
}
