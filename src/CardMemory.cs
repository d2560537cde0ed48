/*
 * A card object whose front and back sprite instances are created on awake, and which can hold one
 * picture instantiated from a prefab array given through InitWithPictures. Setting IsOpen
 * activates either the front or the back, and shows the picture only while the card is open.
 * Setting PictureIndex destroys the current picture and instantiates the new one as a child of the
 * card. InitWithPictures therefore has to run before any non-negative index is set.
 */
using UnityEngine;

public class CardMemory : CheckedMonoBehaviour
{
	private tk2dSprite sprFront;
	private tk2dSprite sprBack;
	private Picture[] prefabsPictures;
	private Picture curPicture;
	private bool isOpen;
	/// <summary>
	/// -1 means the card has no picture; PictureIndex checks this value, not curPicture, to decide
	/// whether there is an old picture to destroy.
	/// </summary>
	private int nCurPictureIndex = -1;
	
    public bool IsOpen
    {
        get { return isOpen; }
        set
        {
            isOpen = value;
            sprFront.gameObject.SetActive(isOpen);
            sprBack.gameObject.SetActive(!isOpen);
            if (null != curPicture)
                curPicture.gameObject.SetActive(isOpen);
        }
    }
	
	public int PictureIndex
	{
		get { return nCurPictureIndex; }
		set
		{
			if (prefabsPictures == null)
				Debug.LogError("Must call InitWithPictures before setting PictureIndex!");

			// The old picture is destroyed before the index changes; a negative new value leaves
			// the card with no picture.
			if (nCurPictureIndex >= 0)
				Destroy(curPicture.gameObject);
			nCurPictureIndex = value;
			if (nCurPictureIndex >= 0)
			{
				GameObject picture = (GameObject)Instantiate(
					prefabsPictures[nCurPictureIndex].gameObject, transform.position, transform.rotation);
				curPicture = picture.GetComponent<Picture>();
				picture.transform.parent = transform;
				// The picture is offset by -0.1 on local z, which separates it in depth from the
				// front and back faces it shares a position with.
				picture.transform.Translate(0, 0, -0.1f);
				picture.transform.localScale = new Vector3(Assets.Instance.spriteOnCardScale,
					Assets.Instance.spriteOnCardScale, Assets.Instance.spriteOnCardScale);
			}
			else
				curPicture = null;
		}
	}

	protected override void OnAwake()
	{
		GameObject objFront = (GameObject)Instantiate(Assets.Instance.cardMemoryFront.gameObject, transform.position, transform.rotation);
		sprFront = objFront.GetComponent<tk2dSprite>();
		objFront.transform.parent = transform;

		GameObject objBack = (GameObject)Instantiate(Assets.Instance.cardMemoryBack.gameObject, transform.position, transform.rotation);
		sprBack = objBack.GetComponent<tk2dSprite>();
		objBack.transform.parent = transform;
	}
	
    public void InitWithPictures(Picture[] prefabsPictures)
	{
		this.prefabsPictures = prefabsPictures;
	}
	
	public bool IsObjectPartOfCard(GameObject obj)
	{
        // True for either face, or for any object the current picture reports as its own; with no
        // picture, only the faces count.
        return sprBack.gameObject == obj || sprFront.gameObject == obj ||
            (null != curPicture && curPicture.ContainsObject(obj));
	}
	
	public Vector3 Size
	{
        // The size is read from the back sprite's BoxCollider, so the back prefab needs one.
        get { return sprBack.GetComponent<BoxCollider>().size; }
	}
}
