using UnityEngine;
public class BasePanel : MonoBehaviour
{
    public void onPushPanel( string pushpanelstring)
    {
      
        // The string must match a UIPanelType name exactly, or Enum.Parse throws.
        UIPanelType uiPanelType=(UIPanelType)System.Enum.Parse(typeof(UIPanelType), pushpanelstring);  // 根据情况创建面板 
        UIManager.instance.pushPanel(uiPanelType);
    }


    /// <summary>
    /// 进入界面
    /// </summary>
    public virtual void OnEnter()
    {

    }
    /// <summary>
    /// 暂停界面
    /// </summary>
    public virtual void OnPause()
    {
      
    }
    // 继续界面
    public virtual void OnResume()
    {
      
    }
    /// <summary>
    /// 退出界面
    /// </summary>

    public virtual void OnExit()
    {
        // Subclasses that override OnExit skip this log unless they call base.
        print("base panel exit");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
