/*
 * An editor tool that logs this object's mesh size and, from context-menu items, scatters randomly
 * sized cube primitives at the mesh's half extents. It places 75 cubes on the left or right side
 * planes under sideWalls and 40 on the bottom plane under floor. Positions are set in the local
 * space of those parent transforms.
 */
using UnityEngine;

public class TestSurfacePoints : MonoBehaviour {

    public Transform sideWalls;
    public Transform floor;
    public Transform Ceiling;
    MeshFilter mf;
    Bounds bounds;
    void Start () {
        mf = GetComponent<MeshFilter>();
        bounds = mf.mesh.bounds;
        Debug.Log("Width: " + bounds.size.x + " Height: " + bounds.size.y+ " Depth: " + bounds.size.z);
    }

    [ContextMenu("SideWall Points")]
    void GenerateWallPoints(){
        mf = GetComponent<MeshFilter>();
        bounds = mf.sharedMesh.bounds;
        GenerateSideWallPoints(bounds.size);
    }

    [ContextMenu("Floor Points")]
    void GenerateFloorPoints(){
        mf = GetComponent<MeshFilter>();
        bounds = mf.sharedMesh.bounds;
        GenerateFloorPoints(bounds.size);
    }

    void GenerateSideWallPoints(Vector3 size){
        for(int i = 0; i<75; i++){
            float y = Random.Range(-size.y/2, size.y/2);
            float z = Random.Range(-size.z/2, size.z/2);
            float x;
            // The int range excludes 3, so side is 1 for the left plane or 2 for the right.
            int side = Random.Range(1, 3);
            if(side == 1){
                x = -size.x/2;
            }else{
                x = size.x/2;
            }

            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.SetParent(sideWalls);
            go.transform.localPosition = new Vector3(x, y, z);
            go.transform.localScale = new Vector3(Random.Range(2f, 8f), Random.Range(10, 50), Random.Range(25, 100));
        }
    }

    void GenerateFloorPoints (Vector3 size)
    {
        for(int i = 0; i<40; i++){
            float x = Random.Range(-size.x/2, size.x/2);
            float z = Random.Range(-size.z/2, size.z/2);
            // Every floor cube sits at the bottom of the bounds, with x and z spread across the
            // full width and depth.
            float y = -size.y/2;

            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.SetParent(floor);
            go.transform.localPosition = new Vector3(x, y, z);
            go.transform.localScale = new Vector3(Random.Range(10, 50), Random.Range(2, 8), Random.Range(25, 100));
        }
    }
}
