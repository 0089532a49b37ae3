/*
 * Shatters each ShatterSystem in the serialized list, in list order, whenever DestroyAll is
 * called.
 */
using System.Collections.Generic;
using VelleLia.ShatterSystem;
using UnityEngine;

public class TempListScript : MonoBehaviour
{
    [SerializeField] private List<ShatterSystem> shatters = new List<ShatterSystem>();

    public void DestroyAll()
    {
        foreach (ShatterSystem ss in shatters)
        {
            ss.Shatter();
        }
    }
}
