/*
 * Slides the activity panel in from the right when the UI manager enters it, and destroys it on
 * exit after removing it from the manager's panel dictionary. The pause and resume hooks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Panel_activity : BasePanel
{
    private CanvasGroup canvasgroup;

    public void OnclosePanel()
    {
        UIManager.instance.popPanel();
    }


    public override void OnEnter()
    {
        // The first entry may come before Start, so the CanvasGroup is fetched here; later entries
        // restore full alpha and raycast blocking.
        if (canvasgroup == null)
        {
            canvasgroup = GetComponent<CanvasGroup>();
        }
        else
        {
            canvasgroup.blocksRaycasts = true;
            canvasgroup.alpha = 1f;
        }


        var position = transform.localPosition;
        // The panel starts 600 units right of its rest position and moves to x = 0 in 0.5 seconds.
        position.x = 600;
        transform.localPosition = position;

        transform.DOLocalMoveX(0, 0.5f);
    }

    public override void OnPause()
    {

    }

    public override void OnExit()
    {
        // The panel leaves the dictionary before it is destroyed, so the next open creates a new
        // instance.
        UIManager.instance.remove_from_PanelDict(UIPanelType.activity);
        Destroy(this.gameObject);
    }

    public override void OnResume()
    {
    }

    // Use this for initialization
    void Start()
    {
        canvasgroup = GetComponent<CanvasGroup>();

    }

    // Update is called once per frame
    void Update()
    {

    }



}
