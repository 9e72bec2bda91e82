/*
 * Base behaviour for interactive objects: a collider on the Player layer entering the trigger
 * opens the UI menu for this object, and leaving the trigger or disabling the object runs
 * TurnOffAll. Each enable resets every capability flag to true. Subclasses narrow those flags and
 * override Load, Serialize and Init.
 */
using UnityEngine;
using ValvoVia;

public class Item : MonoBehaviour {
	protected bool isMenuEnabled;
    protected bool isExamineEnabled;
    protected bool isUseEnabled;
    protected bool isFillEnabled;
    protected bool isReceiveEnabled;
	protected bool isRepairEnabled;
	/// <summary>
	/// Set while a sound-gated action is waiting to finish. Clearing it makes the subclass
	/// completion callback (ExecuteRepair, ExecuteFill) return without applying anything.
	/// </summary>
	protected bool isOperationInProgress;
	protected PlaySoundResult playSoundResult;

	protected bool isPlayerInTrigger;
    protected bool isInitialized;

	public bool IsMenuEnabled {
		get { return isMenuEnabled; }
	}

    public bool IsExamineEnabled {
		get { return isExamineEnabled; }
    }

    public bool IsUseEnabled {
		get { return isUseEnabled; }
    }

    public bool IsFillEnabled {
		get { return isFillEnabled; }
    }

    public bool IsReceiveEnabled {
		get { return isReceiveEnabled; }
    }

	public bool IsRepairEnabled {
		get { return isRepairEnabled; }
	}

    protected virtual void OnEnable() {
        isMenuEnabled = true;
        isExamineEnabled = true;
        isUseEnabled = true;
        isFillEnabled = true;
        isReceiveEnabled = true;
		isRepairEnabled = true;
    }

	protected virtual void OnDisable() {
		TurnOffAll();
	}

    /// <summary>
    /// Runs Load at most once per instance; later calls do nothing.
    /// </summary>
    public virtual void Init() {
        if(!isInitialized) {
            Load();
            isInitialized = true;
        }
    }

    protected virtual void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			ShowMenu();
			isPlayerInTrigger = true;
		}
	}

	protected virtual void OnTriggerExit(Collider other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			TurnOffAll();
			isPlayerInTrigger = false;
		}
	}

	protected virtual void ShowMenu() {
		Singleton<UIManager>.Instance.ShowMenu(this);
	}

	protected virtual void HideMenu() {
		if(Singleton<UIManager>.Instance) {
			Singleton<UIManager>.Instance.HideMenu();
		}
	}

	/// <summary>
	/// Hides the menu only when the player's entry had shown it. The pending flag is cleared before
	/// the sound is stopped, so a completion callback that fires afterward finds no operation to
	/// apply.
	/// </summary>
	protected void TurnOffAll() {
		if(isPlayerInTrigger) {
			HideMenu();
		}

		if(isOperationInProgress) {
			isOperationInProgress = false;
		}

		if(playSoundResult != null) {
			playSoundResult.ActingVariation.Stop();
			playSoundResult = null;
		}
	}

    public virtual void Serialize() {

    }

    public virtual void Load() {

    }
}
