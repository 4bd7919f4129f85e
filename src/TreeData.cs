/*
 * Keeps a serializable list of tree instances that can be added to, cleared, or thinned by
 * prototype index within a sphere around a point; a separate serializable type holds one prefab.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TData {
    public List<MyTreeInstance> treeInstances = new List<MyTreeInstance>();

    public TData() {

    }
    public void AddTree(MyTreeInstance instance) {
        treeInstances.Add(instance);
    }
    public void RemoveTrees(Vector3 position, float radius, int treeType) {
        // Matches are gathered first and removed after the scan, so the list is not changed while
        // the index loop walks it.
        List<MyTreeInstance> treesToRemove = new List<MyTreeInstance>();
        for (int i = 0; i<treeInstances.Count; i++) {
            Vector3 treepos = treeInstances[i].position;
            float dist = (treepos - position).magnitude;
            // Strict comparison: a tree exactly at the radius distance is kept. Only trees of
            // treeType go.
            if (dist<radius && treeInstances[i].prototypeIndex == treeType) {
                treesToRemove.Add(treeInstances[i]);
            }
        }
        foreach (MyTreeInstance tree in treesToRemove)
            treeInstances.Remove(tree);
        treesToRemove = null;
    }
    public void ClearTrees() {
        treeInstances.Clear();
    }

}

[System.Serializable]
public class MyTreePrototype
{
    public GameObject prefab;

    public MyTreePrototype(GameObject prefab)
    {
        this.prefab = prefab;
    }
}
