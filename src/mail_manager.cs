/*
 * Keeps pending mails in a last-in, first-out stack on a static instance set in Start. show_mail
 * opens the mail panel only when the stack holds a mail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class mail_manager : MonoBehaviour
{
    public static mail_manager InstanceManager;
    public Stack<mail> MailstackMails;



    //添加一个半成品邮件
    public void add_mail(int id)
    {
        // Entries hold data only. item_manager_mail builds the display from each entry's id.
        MailstackMails.Push(new mail(id));
    }
    //弹出一个邮件
    public void remove_mail()
    {
        // Pop on an empty Stack throws InvalidOperationException.
        MailstackMails.Pop();
    }
    //显示邮件界面
    public void show_mail()
    {
        if(MailstackMails.Count == 0)
        {
            print("no mails in mailstack");
        }
        else
        {
            UIManager.instance.pushPanel(UIPanelType.mail);
        }
    }

    void Start()
    {
        InstanceManager = this;
        MailstackMails = new Stack<mail>();
    }

    void Update()
    {

    }
}
