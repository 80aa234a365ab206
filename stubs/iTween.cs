// Stand-in for iTween's path editor component: a named list of nodes in the scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();

    /// <summary>The nodes of the scene's path.</summary>
    public static Vector3[] GetPath()
    {
        return ((iTweenPath)FindObjectOfType(typeof(iTweenPath))).nodes.ToArray();
    }
}
