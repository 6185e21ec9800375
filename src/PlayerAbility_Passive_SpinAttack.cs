/*
 * Registers the first instance as a shared static reference and has no other behaviour.
 */
using UnityEngine;

public class PlayerAbility_Passive_SpinAttack : PlayerAbility {

	public static PlayerAbility_Passive_SpinAttack main;

  void Awake(){
    if(main == null){
			main = this;
		}
  }

	
	void Start () {
		
	}
}
