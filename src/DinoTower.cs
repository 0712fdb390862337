/*
 * MonoBehaviour with empty Start and Update, so attaching it adds no behavior.
 */
using UnityEngine;

public class DinoTower : MonoBehaviour{
	
	private void Start(){
	}

	private void Update(){
	}

}
