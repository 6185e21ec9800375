/*
 * Singleton that gathers every PlayerAbility under this object, tracks which enabled active
 * ability is selected, and shows that choice in the ability selection bar. Scroll and number-key
 * input in Update ends in selectAbility, which accepts only enabled indices and tells the bar.
 * Enabled flags are saved to and restored from a bool array indexed like PlayerAbilities, and a
 * restore rebuilds the bar.
 */
using UnityEngine;

public class AbilityController : MonoBehaviour{

	public static AbilityController main;

	private PlayerAbility[] abilities;
  private PlayerAbility_Active[] actives;
  private int selectedAbilityIndex;

  public PlayerAbility Selected {
    get {
      return actives[selectedAbilityIndex];
    }
  }

	public PlayerAbility[] PlayerAbilities {
		get {
			return abilities;
		}
	}

  public PlayerAbility_Active[] ActiveAbilities {
    get {
      return actives;
    }
  }

  void Awake () {
    if(main == null) {
      main = this;
    } else if(main != this) {
      Destroy(gameObject);
    }
    DontDestroyOnLoad(gameObject);

		// The search includes inactive children, and save and load pair flags with abilities by
		// their position in this array.
		abilities = GetComponentsInChildren<PlayerAbility>(true);
		actives = GetComponentsInChildren<PlayerAbility_Active>(true);

		foreach(PlayerAbility_Active ability in actives) {
			ability.cooldown.initialize();
		}

  }

	void Start() {
		// Runs the level-load handling for the scene already open at start-up, so the bar is built
		// there too.
		OnLevelWasLoaded(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
	}

	void OnLevelWasLoaded(int level) {
		buildBar();

	}

	//build the icon gui bar that shows abilities
	public void buildBar() {
		if(UI_AbilitySelectionBar.main == null) {
			return;
		}
		UI_AbilitySelectionBar.main.buildBar(createIcons());
	}

	//counts all enabled active abilities
  public int countActives() {
    int counter = 0;
    foreach(PlayerAbility_Active active in actives) {
      if(active.enabled) {
        counter++;
      }
    }
    return counter;
  }

	//returns an array of UI_Icons representing the player's abilities
	private UI_Icon[] createIcons() {
		// Slots match actives indices, with null gaps for disabled abilities, so the index passed
		// to setSelection lines up with its icon.
		UI_Icon[] result = new UI_Icon[actives.Length];
		for(int i = 0; i < actives.Length; i++) {
			if(actives[i].enabled) {
				result[i] = new UI_Icon(actives[i].abilityName, actives[i].icon);
			} else {
				result[i] = null;
			}
		}
		return result;
	}

	//if the player is an area that allows for abilities, use the selected ability
  public void tryUseSelected() {
    actives[selectedAbilityIndex].tryUse();
  }

  public void changeSelection(int offset) {
    if(countActives() < 1)
      return;
    do {//skip over disabled abilities
      // Modulo wraps a forward step, so index 2 of 3 plus 1 gives 0. A negative result only comes
      // from stepping back past 0, and it goes to the last slot.
      selectedAbilityIndex = (selectedAbilityIndex + offset) % actives.Length;
      if(selectedAbilityIndex < 0) {
        selectedAbilityIndex = actives.Length - 1;
      }
    } while(!Selected.enabled);
    selectAbility(selectedAbilityIndex);
  }

  public void selectAbility(int i) {
    if(i >= 0 && i < actives.Length && actives[i].enabled) {
      selectedAbilityIndex = i;
      if(UI_AbilitySelectionBar.main != null)
        UI_AbilitySelectionBar.main.setSelection(selectedAbilityIndex);
    }
  }

  public bool isSelected(PlayerAbility a) {
    return actives[selectedAbilityIndex] == a;
  }

  public bool[] saveAbilities() {
    bool[] result = new bool[abilities.Length];

    for(int i = 0; i < abilities.Length; i++) {
      result[i] = abilities[i].enabled;
    }

    return result;
  }

	//for when a player enters an area that allows abilities
  public void load(bool[] savedAbilities) {
    if(savedAbilities != null) {
      // Copies only the overlapping length, so extra saved flags are ignored and extra abilities
      // keep their state.
      for(int i = 0; i < Mathf.Min(savedAbilities.Length, abilities.Length); i++) {
        abilities[i].enabled = savedAbilities[i];
      }
      buildBar();
    }
  }

  void Update() {
    if(!Player.main.IsControllable) {
      return;
    }

    //scrolling menu controls
    if(Input.GetAxisRaw("Mouse ScrollWheel") > 0f || Input.GetButtonDown("Select Up")) {
      changeSelection(1);
    } else if(Input.GetAxisRaw("Mouse ScrollWheel") < 0f || Input.GetButtonDown("Select Down")) {
      changeSelection(-1);
    }

    //number pad hot key controls
    if(Input.GetKeyDown(KeyCode.Alpha1)) {
      selectAbility(0);
    } else if(Input.GetKeyDown(KeyCode.Alpha2)) {
      selectAbility(1);
    } else if(Input.GetKeyDown(KeyCode.Alpha3)) {
      selectAbility(2);
    }
  }
}
