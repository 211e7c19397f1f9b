using UnityEngine;
 
public class TextureTile : MonoBehaviour {
 
    public float speed;
    public bool relativeToCam;
    public GameObject[] bgTilePool;
 
    float direction;
    Camera mainCam;
    bool[] passedThroughCam;
    // Use this for initialization
    void Start () {
 
        // Every flag starts false, meaning the tile has not yet been seen by the camera.
        passedThroughCam = new bool[bgTilePool.Length];
 
        for(int i = 0; i < passedThroughCam.Length; ++i)
        {
            passedThroughCam[i] = false;
        }
 
    }
 
    void Update()
    {
        MoveAndTileTexture();
    }
 
    void MoveAndTileTexture()
    {
        GameObject bgObj;
 
        if(bgTilePool != null)
        {           
            for(int i = 0; i < bgTilePool.Length; ++i)
            {
                bgObj = bgTilePool[i];
                // Moves by speed units every frame, whatever the frame time.
                bgObj.transform.position += Vector3.right * speed;
 
                // A tile is recycled only after it has been seen and then left view, so tiles that
                // start off-screen stay put.
                if(!bgObj.renderer.isVisible && passedThroughCam[i])
                {
                    ReInitiate(i);
                }
 
                else if(bgObj.renderer.isVisible)
                {
                    passedThroughCam[i] = true;
                }
            }
        }
    }
 
 
    //Puts the object in the pool in the next consequent position
    //if there are 2 objects in the pool, if 1st was in 0th position, 2nd should be in -2f in x axis
    //if there are 3 objects, 1st in 0th, 2nd in -2f, 3rd in -4f
    void ReInitiate(int index)
    {
        GameObject go = bgTilePool[index];
        // Jumps back one whole pool width, e.g. three tiles of width 2 move 6 units left.
        Vector3 newPos = new Vector3(go.transform.position.x - (bgTilePool.Length * (go.transform.localScale.x)), go.transform.position.y, go.transform.position.z);
        go.transform.position = newPos;
        passedThroughCam[index] = false; 
    }
}
