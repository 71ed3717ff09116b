/*
 * Gives the task panel the same push and pop behaviour: each OnEnter snaps it to x = 600 and
 * tweens it to x = 0 over 0.5 s, and OnExit drops the task entry from UIManager and destroys the
 * object.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_task : BasePanel
{
    CanvasGroup canvasgroup;

    public void OnclosePanel()
    {
        UIManager.instance.popPanel();
    }

    public override void OnEnter()
    {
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
        UIManager.instance.remove_from_PanelDict(UIPanelType.task);
        Destroy(gameObject);
    }

    public override void OnResume()
    {
    }

    void Start()
    {

        // If Start runs before the first OnEnter, the cached group sends OnEnter into its else
        // branch.
        canvasgroup = GetComponent<CanvasGroup>();


    }

    // Update is called once per frame
    void Update()
    {

    }
}
