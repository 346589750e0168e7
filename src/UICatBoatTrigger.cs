/*
 * Passes any pickup that touches this trigger to the cat boat as a tap.
 */
using UnityEngine;

public class UICatBoatTrigger : MonoBehaviour
{
	public UICatBoat _catBoat;

	private void OnTriggerEnter( Collider other )
	{
		UICatBoatFrag frag = other.GetComponent< UICatBoatFrag >();
		if( null != frag )
		{
			_catBoat.OnFragClick( frag.gameObject );
		}
	}
}
