/*
 * Draggable screwdriver: a press snaps it to the pointer, moves follow the pointer while held, and
 * a release returns it to its start position. On release it checks its box collider's overlaps and
 * removes the first screw found, and an unheld tool leaving a screw trigger removes that screw
 * too.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Screwdriver : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerMoveHandler
{
    private Vector2 startPos;
    private ContactFilter2D contactFilter;

    public bool pressed;

    private void Start()
    {
        startPos = transform.position;
        // NoFilter lets the overlap query return colliders on every layer, triggers included.
        contactFilter.NoFilter();
    }


    private void Update()
    {

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // This runs only while the tool is not held, so dragging a held tool off a screw removes
        // nothing.
        if (!pressed && collision.gameObject.tag == "Screw")
        {
            collision.gameObject.GetComponent<ScrewBehavior>().removeScrew();
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
        gameObject.transform.position = eventData.position;
    }

    public virtual void OnPointerMove(PointerEventData eventData)
    {
        if (pressed)
            gameObject.transform.position = eventData.position;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
        gameObject.transform.position = startPos;

        List<Collider2D> results = new List<Collider2D>();

        gameObject.GetComponent<BoxCollider2D>().OverlapCollider(contactFilter, results);

        // Only the first screw in the results is removed on each release.
        foreach (Collider2D item in results)
        {
            if(item.gameObject.tag == "Screw")
            {
                item.gameObject.GetComponent<ScrewBehavior>().removeScrew();
                return;
            }
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventdata)
    {

    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {

    }
}
