using UnityEngine;

/// <summary>
/// Swaps the renderer's main texture through texFrames every pauseBtwFrames seconds, looping
/// endlessly or loops times before returning the object to GameObjectsPool.
/// </summary>
public class Effect2D :  CheckedMonoBehaviour
{
	public float pauseBtwFrames = 0.2f;
	public int loops = 3;
	public Texture2D[] texFrames;
	private int nFrame;

	private float fSecRemainTillNextFrame;

	public bool endlessLoop = false;
	private int nLoopCounter;

	private void OnEnable()
	{
	    nFrame = 0;
	    nLoopCounter = 0;
	    fSecRemainTillNextFrame = pauseBtwFrames;
		// texFrames must hold at least one texture, otherwise indexing frame 0 throws here.
		GetComponent<Renderer>().material.mainTexture = texFrames[0];//at least for the first frame show the texture
	}

	private void Update()
	{
  	    fSecRemainTillNextFrame -= Time.deltaTime;
	    if (fSecRemainTillNextFrame <= 0f)
        {
	        //reset timer
	        fSecRemainTillNextFrame = pauseBtwFrames + fSecRemainTillNextFrame;

            //switch to next frame
	        if(++nFrame >= texFrames.Length)//oops we ran out of frames
	        {
	            if (endlessLoop)
	            {
	                nFrame = 0;

	            }
	            else
	            {
	                if (++nLoopCounter >= loops)
	                {
	                    //we're already iterated enough time, kill ourselves
						GameObjectsPool.FreeInstance(gameObject);
	                    return;
	                }
	                nFrame = 0;
	            }
	        }

            GetComponent<Renderer>().material.mainTexture = texFrames[nFrame];
        }
	}

}
