using UnityEngine;

/// <summary>
/// One chef's saved state: its progress toward unlocking, the progress it needs, and its state
/// (0 locked, 1 unlocked and not yet seen, 2 unlocked and seen). The first chef of each restaurant
/// is its main chef.
/// </summary>
public class Chef {
	public PrefInt progress;
	public bool mainChef;

	ServerInt maxProgress;
	int index;
	PrefInt state;

	public Chef(PrefInt _progress, ServerInt _maxProgress, int _index, PrefInt _state){
		progress = _progress;
		maxProgress = _maxProgress;
		index = _index;
		state = _state;
		mainChef = _index % GeneralStats.chefsPerRestaurant == 0;
	}

	public string Name(){
		return GameControl.instance.characterPrefs[index].name;
	}

	public int Progress(){
		return progress.content;
	}

	public int MaxProgress(){
		return maxProgress.content;
	}

	public void AddProgress(int _qty){
		progress.Add(_qty);
	}

	public void SetProgress(int _progress){
		progress.SetValue(_progress);
	}

	/// <summary>
	/// Reaching the needed progress unlocks a chef by itself; Unlock then records it in the state.
	/// </summary>
	public bool Unlocked(){
		return state.content > 0 || Progress() >= MaxProgress();
	}

	public void Unlock(){
		if(state.content == 0){
			state.SetValue(1);
		}
	}

	public bool NewChef(){
		return state.content == 1;
	}

	public void SetNew(bool _new){
		// The state only grows, as the Greater merge of chefsState expects.
		if(_new){
			if(state.content < 1) state.SetValue(1);
		}
		else if(Unlocked()){
			state.SetValue(2);
		}
	}
}
