using DG.Tweening;
using UnityEngine;

/// <summary>
/// The opening effect of a panel: it grows to its size, with a shake when asked.
/// </summary>
public static class lib_ui
{
    public static void open_panel(GameObject panel, bool shake = false)
    {
        panel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        panel.transform.DOScale(1f, 0.2f).OnComplete(() =>
        {
            if (shake)
                panel.transform.DOShakePosition(0.3f, new Vector3(10, 0, 0));
        });
    }
}
