/*
 * Routes pointer events on its object to shared handlers: a press goes to the Controller's click
 * handler, hover enter and exit go to UpgradeHandler, and an Animator, if present, gets a Click
 * trigger or Hover flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    private Controller Controller;

    private void Start()
    {
        Controller = GameObject.Find("Controller").GetComponent<Controller>();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        Controller.clickHandler(gameObject, eventData);
        if (gameObject.TryGetComponent(out Animator anim))
            anim.SetTrigger("Click");
        
    }

    public virtual void OnPointerEnter(PointerEventData eventdata)
    {
        // Only Menu-tagged objects play the hover sound, and the clip is loaded from Resources on
        // each entry.
        if (gameObject.tag == "Menu")
            Controller.AudioSource.PlayOneShot(Resources.Load<AudioClip>("Audio/MenuHoverSound"));
        
        UpgradeHandler.hoverEnter(gameObject, eventdata);
            
        if(gameObject.TryGetComponent(out Animator anim))
            anim.SetBool("Hover", true);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        UpgradeHandler.hoverExit(gameObject, eventData);

        if (gameObject.TryGetComponent(out Animator anim))
            anim.SetBool("Hover", false);
    }
}
