/*
 * Merges the skinned meshes found under a set of objects into one SkinnedMeshRenderer on a root
 * object. Merge remaps each source bone by name to a transform under that root, and gathers
 * materials and one combine entry per submesh from each renderer. It then destroys the sources and
 * builds a new mesh on the root. Start runs it on this object with testMergeList as the sources.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineController : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        GameObject OldParent = this.gameObject;
        Merge(testMergeList.ToArray(), ref OldParent);

    }
    static public void Merge(GameObject[] MergeList, ref GameObject root)
    {
        List<CombineInstance> combines = new List<CombineInstance>();
        List<Material> mats = new List<Material>();
        List<Transform> bones = new List<Transform>();

        // The root's transforms are collected once, before the loop; the root itself is included,
        // and every source bone is looked up here by name.
        Transform[] bonesTrans = root.GetComponentsInChildren<Transform>();

        for (int MergeIndex = 0; MergeIndex < MergeList.Length; MergeIndex++)
        {
            if (MergeList[MergeIndex] == null) continue;

            SkinnedMeshRenderer[] target = MergeList[MergeIndex].GetComponentsInChildren<SkinnedMeshRenderer>();

            for (int i = 0; i < target.Length; i++)
            {
                if (target[i] != null)
                {
                    foreach (Transform bone in target[i].bones)
                    {
                        // The first transform with the same name wins; a source bone with no match
                        // adds nothing, so bones can end up with fewer entries than the source
                        // bone list.
                        foreach (Transform parentBone in bonesTrans)
                        {
                            if (parentBone.name == bone.name)
                            {
                                bones.Add(parentBone);
                                break;
                            }
                        }
                    }
                    mats.AddRange(target[i].materials);

                    for (int j = 0; j < target[i].sharedMesh.subMeshCount; j++)
                    {//  섭메쉬가 틀리면, 메테리얼 순서가 뒤섞 이지만 현재는 섭메쉬가 1이기에...

                        CombineInstance temp = new CombineInstance();
                        temp.mesh = target[i].sharedMesh;
                        temp.subMeshIndex = j;
                        combines.Add(temp);
                    }
                }
                // Unity's Destroy is deferred to the end of the frame, so the sharedMesh and
                // materials read above stay usable for CombineMeshes below.
                Destroy(target[i].gameObject);
            }
            Destroy(MergeList[MergeIndex]);
        }

        //Create meshRenderer
        SkinnedMeshRenderer mesh = root.GetComponent<SkinnedMeshRenderer>();
        if (mesh == null) { mesh = root.AddComponent<SkinnedMeshRenderer>(); }

        mesh.sharedMesh = new Mesh();
        // With mergeSubMeshes false, each entry stays its own submesh and lines up with mats by
        // order; with useMatrices false, the source transforms are ignored.
        mesh.sharedMesh.CombineMeshes(combines.ToArray(), false, false);
        mesh.bones = bones.ToArray();
        mesh.materials = mats.ToArray();
    }
    
    public List<GameObject> testMergeList;

    // Update is called once per frame
    void Update ()
    {

    }
}
