using UnityEngine;

/// <summary>
/// Attach this script to a child object to tell the inventory system where to attach its equipment.
/// For example, give your character a bunch of blank game objects, label them "Head", "Shoulder", "Hand", and so on,
/// then attach this script to those objects and fill out their corresponding values (Head, Shoulder, Hand, etc).
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	public GameObject Attach (GameObject prefab)
	{
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) 
			{
				Destroy(mChild);
			}

			if (mPrefab != null)
			{
				Transform t = transform;
#if UNITY_FLASH
				mChild = NGUITools.AddChild(gameObject, mPrefab);
#else
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
#endif
				Transform c = mChild.transform;
				c.parent = t;
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
