/*
 * Scroll rect that routes each drag either to its own scrolling or to a DragController, deciding
 * once per gesture from the first movement. Horizontal gestures go to the controller, and vertical
 * ones scroll normally.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class ScrollContainer : ScrollRect
{

    [SerializeField]
    public DragController dragController;

    // 0 = Undefined, 1 = Horizontal, -1 = Vertical
    private int swipeDirection = 0;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        //reset the swipe direction
        swipeDirection = 0;
        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        //determine if the user dragged horizontaly or verticaly
        if (swipeDirection == 0)
        {
            // The first drag delta decides the direction: (5, 3) counts as horizontal, and equal
            // components such as (4, 4) count as vertical.
            if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
                swipeDirection = 1;
            else
                swipeDirection = -1;

            if (swipeDirection == 1)
            {
                //init horizontal swipe
                base.OnEndDrag(eventData);
                dragController.OnBeginDrag(eventData);
            }
        }

        if (swipeDirection == 1)
        {
            dragController.OnDrag(eventData);
        }
        else
        {
            base.OnDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // A drag whose direction was never set also ends on the controller.
        if (swipeDirection == -1)
        {
            base.OnEndDrag(eventData);
        }
        else
        {
            dragController.OnEndDrag(eventData);
        }
    }
}
