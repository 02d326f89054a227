/*
 * Deactivates its own game object once, when Unity calls Start before its first frame.
 */
using UnityEngine;
public class Resume : MonoBehaviour
{
	private void Start()
	{
		gameObject.SetActive(false);
	}
}
