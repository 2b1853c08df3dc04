/*
 * Spawn point: on Awake it moves an existing Player-tagged object here, or instantiates the prefab
 * here if none exists, and marks itself with a green gizmo sphere.
 */
using UnityEngine;

public class PlayerStart : MonoBehaviour
{
	public GameObject originalPlayerPrefab;
		// Use this for initialization
	void Awake () {
		if(GameObject.FindGameObjectWithTag("Player"))
		{
			GameObject.FindGameObjectWithTag("Player").transform.position = transform.position;			
		}
		else
		{
			Instantiate(originalPlayerPrefab, transform.position, Quaternion.identity);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDrawGizmos () {
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, 0.5f);
	}
}
