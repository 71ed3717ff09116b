using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Single-scene message feed; Addemail fails if called before Start sets the instance.
/// </summary>
public class emailbox : MonoBehaviour
{
    /// <summary>
    /// emailbox的实例，单例模式设计，用于在单一场景存储信息队列并且实时显示在界面上
    /// </summary>
    public static emailbox InstanceEmailbox;
    /// <summary>
    /// email队列，用于存储字符串。
    /// </summary>
    public Queue EmailQueue;
    public GameObject PrefabEmail;

    /// <summary>
    /// 初始化emailbox，设置单例为自己并且初始化email队列
    /// </summary>
    void Start()
    {

        InstanceEmailbox = this;
        EmailQueue = new Queue();
        EmailQueue.Clear();

    }

    // Update is called once per frame
    void Update()
    {
    }
    public void Addemail( string email)
    {
        // Trimmed before and after adding; the oldest line goes at once, so several lines added in
        // one frame each trim a different one.
        if (transform.childCount > 10)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        GameObject obj = Instantiate(this.PrefabEmail, this.gameObject.transform);
        obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        Text text = obj.GetComponent<Text>();
        text.text = email;
        // New lines flash red for 0.1 s, then fade to white over 0.5 s.
        obj.GetComponent<Text>().DOColor(Color.red, 0.1f).OnComplete(delegate {
            obj.GetComponent<Text>().DOColor(Color.white, 0.5f);
        });
        if (transform.childCount > 10)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        
    }
}
