using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Takes the horizontal drags that a ScrollContainer hands on and turns a long enough swipe into
/// a change to the next menu panel, in the order of the menu buttons (-2 skins, -1 chefs,
/// 0 quests, 1 upgrades, 2 achievements).
/// </summary>
public class DragController : MonoBehaviour {
    public static bool blockInteraction = false;

    public float swipeDistance = 100f;

    bool m_dragging = false;
    Vector2 m_startPos;

    public void OnBeginDrag(PointerEventData eventData) {
        if(blockInteraction) {
            return;
        }
        m_dragging = true;
        m_startPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData) {
        // The swipe is judged when it ends.
    }

    public void OnEndDrag(PointerEventData eventData) {
        if(!m_dragging || blockInteraction) {
            m_dragging = false;
            return;
        }
        m_dragging = false;
        float distance = eventData.position.x - m_startPos.x;
        if(Mathf.Abs(distance) < swipeDistance) {
            return;
        }
        // A drag to the left brings in the panel on the right.
        switch(GameControl.activePanel + (distance < 0f ? 1 : -1)) {
            case -2:
                GameControl.instance.Skins();
                break;
            case -1:
                GameControl.instance.Chefs();
                break;
            case 0:
                GameControl.instance.Quests();
                break;
            case 1:
                GameControl.instance.Upgrades();
                break;
            case 2:
                GameControl.instance.Achievements();
                break;
        }
    }
}
