/*
 * Keeps a static stack of open back-able panels, newest first. DoOpen pushes a panel, and a back
 * request reaches only the top panel, and only while the chest animation is in its Prepare phase.
 * Destroyed or inactive panels are popped from the top before use. A panel whose DoBack returns
 * true is closed.
 */
using UnityEngine;

using System.Collections.Generic;

public class UI_Backable : MonoBehaviour {
	static List<UI_Backable> backInterfaces; 

	public static void PerformBack() {
		if ( ChestAnim.instance.phase == ChestAnim.OpenChestPhase.Prepare) {
			Initialize();
			ClearClosed();

			if (backInterfaces.Count == 0) {
				return;
			}

			var back_interface = backInterfaces[0];

			if (back_interface.DoBack()) {
				back_interface.DoClose();
			}	
		}
		
	}

	static void ClearClosed() {
		bool found = false;

		while(backInterfaces.Count > 0 && found == false) {
			var interf = backInterfaces[0];

			if (interf != null && interf.isActiveAndEnabled == true) {
				found = true;
			} else {
				backInterfaces.RemoveAt(0);
			}
		}
	}
	
	static void Initialize() {
		if (backInterfaces == null) {
			backInterfaces = new List<UI_Backable>(32);
		}	
	}

	public static void Register(UI_Backable _backableInterface) {
		Initialize();

		if (_backableInterface != null) {
			backInterfaces.Insert(0, _backableInterface);
		}
	}

	public virtual bool DoBack() {
		return true;
	}

	public virtual void DoClose() {
		Initialize();
		ClearClosed();

		// Removes this panel only when it is on top; one closed lower down stays until ClearClosed
		// reaches it.
		if (backInterfaces.Count > 0 && backInterfaces[0] == this) {
			backInterfaces.RemoveAt(0);
		}
	}

	public virtual void DoOpen() {
		Register(this);
	}


}
