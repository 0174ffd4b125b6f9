/*
 * Base class for HUD components that each react when a life is lost.
 */
using UnityEngine;

public abstract class LifeHUDElement : MonoBehaviour{
	
	public abstract void LostLife();
 
}
