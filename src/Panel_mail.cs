/*
 * Mail panel driven by the UI manager's panel stack. OnEnter slides it in from x = 600 to 0 over
 * half a second at sibling index 1, and OnExit unregisters it and destroys it once no mail entry
 * remains in PanelDict.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Panel_mail : BasePanel
{
    CanvasGroup canvasgroup;


    public void OnclosePanel()
    {
        UIManager.instance.popPanel();
    }


    public override void OnEnter()
    {
            transform.gameObject.transform.SetSiblingIndex(1);
        // The first entry only caches the CanvasGroup, and later entries restore full alpha and
        // raycast blocking.
        if (canvasgroup == null)
        {
            canvasgroup = GetComponent<CanvasGroup>();
        }
        else
        {
            canvasgroup.blocksRaycasts = true;
        canvasgroup.alpha = 1;
        }
        Vector3 t = transform.localPosition;
        t.x = 600;
        transform.localPosition = t;
        transform.DOLocalMoveX(0, 0.5f);
    }

    public override void OnPause()
    {

    }

    public override void OnExit()
    {
        UIManager.instance.remove_from_PanelDict(UIPanelType.mail);
        if (!UIManager.instance.PanelDict.ContainsKey(UIPanelType.mail))
        {
            Destroy(transform.gameObject);
            print(gameObject.transform.parent.childCount);
        }
    }

    public override void OnResume()
    {

    }

    public void next_mail()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        canvasgroup = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
