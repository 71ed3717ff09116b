/*
 * Slides a panel in from the right each time UIManager pushes it; on pop it unregisters from
 * UIManager's panel dictionary and destroys itself, so a later push builds a fresh copy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Panel_skill : BasePanel
{
    CanvasGroup canvasgroup;
    public void OnclosePanel()
    {
        UIManager.instance.popPanel();
    }

    public override void OnEnter()
    {
        // On the first enter only the CanvasGroup is fetched; later enters restore raycast
        // blocking and full opacity.
        if (canvasgroup == null)
        {
            canvasgroup = GetComponent<CanvasGroup>();
        }
        else
        {
            canvasgroup.blocksRaycasts = true;
            canvasgroup.alpha = 1;
        };
        Vector3 v = transform.localPosition;
        v.x = 600;
        transform.localPosition = v;
        transform.DOLocalMoveX(0, 0.5f);


    }
    public override void OnPause()
    {
    }

    public override void OnExit()
    {
        UIManager.instance.remove_from_PanelDict(UIPanelType.skill);
        Destroy(gameObject);
    }

    public override void OnResume()
    {
    }
    // Use this for initialization
    void Start()
    {canvasgroup = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
