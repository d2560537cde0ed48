/*
 * Creates a shade from prefabShade at this object's position offset 0.01 on z, then runs one
 * coroutine. The coroutine raises the shade material's alpha from fadedOutAlpha to fadedInAlpha
 * over fadeInSec and holds for idleSec. It then lowers the alpha back over fadeOutSec and destroys
 * the shade, and this object 0.1 s later.
 */
using UnityEngine;
using System.Collections;

public class FadeInOutEffect : CheckedMonoBehaviour
{
	public float fadeInSec = 1f;
	public float idleSec = 1f;
	public float fadeOutSec = 1f;


    [CanBeZero]
    public float fadedInAlpha = 1f;
    [CanBeZero]
    public float fadedOutAlpha;

    public GameObject prefabShade;
    private GameObject shade;

    protected override void OnAwake()
    {
        // Both fade loops compare alpha against these two ends; this check only logs an error.
        if (fadedOutAlpha >= fadedInAlpha)
        {
            Debug.LogError("fadedOutAlpha must be < fadedInAlpha");
        }
    }

	// Use this for initialization
    void Start()
    {
    shade = Instantiate(prefabShade, transform.position + new Vector3(0f, 0f, 0.01f), Quaternion.identity) as GameObject;
        Color shadeColor = shade.GetComponent<Renderer>().material.color;
        // Starting at the faded-out alpha puts the shade below fadedInAlpha, so the fade-in loop
        // runs.
        shadeColor.a = fadedOutAlpha;
        shade.GetComponent<Renderer>().material.color = shadeColor;

        StartCoroutine(FadeInOut());
	}

	private IEnumerator FadeInOut()
	{
		float startTimestamp = Time.time;
        while (shade.GetComponent<Renderer>().material.color.a < fadedInAlpha)
		{
            Color shadeColor = shade.GetComponent<Renderer>().material.color;
            // Lerp clamps t at 1, so alpha reaches fadedInAlpha exactly and the loop ends; e.g. 0
            // to 1 over 1 s gives 0.5 after half a second.
            shadeColor.a = Mathf.Lerp(fadedOutAlpha, fadedInAlpha, (Time.time - startTimestamp) / fadeInSec);
            shade.GetComponent<Renderer>().material.color = shadeColor;
			yield return null;
		}
		yield return new WaitForSeconds(idleSec);
		startTimestamp = Time.time;
        while (shade.GetComponent<Renderer>().material.color.a > fadedOutAlpha)
		{
            Color shadeColor = shade.GetComponent<Renderer>().material.color;
            shadeColor.a = Mathf.Lerp(fadedInAlpha, fadedOutAlpha, (Time.time - startTimestamp) / fadeOutSec);
            shade.GetComponent<Renderer>().material.color = shadeColor;
			yield return null;
		}

        Destroy(shade);
		Destroy(gameObject, 0.1f);
	}
}
