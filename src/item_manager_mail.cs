/*
 * Shows the mail at the top of mail_manager's stack, one at a time. create_item reads the mail's
 * type from the "mail" table and instantiates the matching prefab as the first child. The prefab's
 * mail component then fills the text. click_next pops the current mail and clears the shown items,
 * then shows the next mail or pops the mail panel when none remain. Start shows the first mail, so
 * mail_manager must already have its instance and stack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class item_manager_mail : MonoBehaviour
{
    public  GameObject mail_infotype;
    public  GameObject mail_skillopen;
    public  GameObject mail_taskopen;

    //添加邮箱的时候调用
    public  void create_item(int id)
    {
        XmlData mydata = ReadXml.GetData("mail", id);
        // Type 1 uses mail_taskopen, 2 uses mail_skillopen and 3 uses mail_infotype. Any other
        // type creates nothing.
        switch (mydata.GetInt("type"))
        {
            case 1:
                {
                    GameObject obj = Instantiate(mail_taskopen, transform.position, Quaternion.identity, this.transform);
                    obj.GetComponent<mail>().create_data(id);
                    // Sibling index 0 puts the mail first, so it is drawn beneath later siblings
                    // such as the button.
                    obj.transform.SetSiblingIndex(0);
                }
                break;
            case 2:
                {
                    GameObject obj = Instantiate(mail_skillopen, transform.position, Quaternion.identity, this.transform);
                    obj.GetComponent<mail>().create_data(id);
                    obj.transform.SetSiblingIndex(0);
                }
                break;
            case 3:
                {
                    GameObject obj = Instantiate(mail_infotype, transform.position, Quaternion.identity, this.transform);
                    obj.GetComponent<mail>().create_data(id);
                    obj.transform.SetSiblingIndex(0);
                }
                break;

        }

    }
    public void remove_item()
    {
        // Destroy takes effect at the end of the frame, so childCount and the indexes stay stable
        // during this loop.
        for(int i = 0; i < this.transform.childCount; i++)
        {
            GameObject thisObject = this.transform.GetChild(i).gameObject;
            // The child named "Button" is kept, and everything else is removed.
            if (thisObject.name != "Button")
            {
                Destroy(thisObject);
            }
        }
    }
    public void refresh_mail()
    {
        if (mail_manager.InstanceManager.MailstackMails.Count == 0)
        {
            print("stack mail is null");
        }
        else
        {
            
            // Peek leaves the mail on the stack. It is removed only by click_next.
            create_item(mail_manager.InstanceManager.MailstackMails.Peek().id);
        }
    }
    public void click_next()
    {
        if (mail_manager.InstanceManager.MailstackMails.Count == 0)
        {
            print("stack mail is null");
        }
        else
        {
            mail_manager.InstanceManager.MailstackMails.Pop();
            remove_item();
        }

        // With two mails, the first click pops one and shows the other. The second click pops the
        // last one and closes the panel. A click on an empty stack also closes it.
        if (mail_manager.InstanceManager.MailstackMails.Count == 0)
        {
            UIManager.instance.popPanel();//关闭邮箱界面
        }
        else
        {
            refresh_mail();
        }
    }
    void Start()
    {
        refresh_mail();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
