/*
 * When called, destroys this object's parent GameObject, and this object along with it; a parent
 * must exist.
 */
using UnityEngine;

public class DeleteParentOnTweenFinish : MonoBehaviour
{

	public void DeleteParent(){
		
		Destroy(transform.parent.gameObject);
	}
}
