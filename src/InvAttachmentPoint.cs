using UnityEngine;

/// <summary>
/// Attachment point for inventory-equipped items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the desired object to the attachment point, deleting the previous one.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the same prefab again keeps the existing child instead of re-creating it.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				// Destroy takes effect at the end of the frame, so the old child briefly coexists
				// with the new one.
				Destroy(mChild);
			}

			if (mPrefab != null)
			{
				Transform myTrans = transform;

				mChild = (GameObject)Instantiate(mPrefab, myTrans.position, myTrans.rotation);

				Transform t = mChild.transform;
				// After parenting, the local transform is reset so the child sits exactly on the
				// point at unit scale.
				t.parent = myTrans;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}
		}
		// Null once a null prefab has been attached.
		return mChild;
	}
}
