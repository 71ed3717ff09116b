/*
 * Fills its own transform with one skill entry per unlocked skill and rebuilds the list each time
 * the object is enabled. The rebuild also wires two buttons that open the skill-tree and
 * trick-tree panels under the chat manager's object. OnEnable also swaps the main background
 * sprite and starts the skill guide once, on the first generation at the skill-open round. Awake
 * finds the button group and the background image before OnEnable uses them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 技能管理器
/// 功能：显示技能列表
/// </summary>
public class item_manager_skill : MonoBehaviour
{
    /// <summary>
    /// Assigned to the scene instance in Start.
    /// </summary>
    static item_manager_skill instanceItemManagerSkill;//静态变量instance
    public GameObject skill_item;
    public GameObject skilltree_Panel;
    Transform skilltree_button;
    private Image mainPlayBg;//主页UI改变时背景也需要有对应的改变
    /// <summary>
    /// 玩法单例
    /// </summary>
    public static item_manager_skill InstanceItemManagerSkill//定义一个有get和set方法的属性instance
    {
        get
        {
            if (instanceItemManagerSkill == null)
            {
                instanceItemManagerSkill = new item_manager_skill();
            }
            return instanceItemManagerSkill;
        }
        set
        {
            instanceItemManagerSkill = value;
        }
    }
    public void create_item(int id)
    {
        // Entries are created only while this list is active; otherwise the call does nothing.
        if (gameObject.transform.gameObject.activeSelf)
        {
            GameObject item = Instantiate(skill_item, gameObject.transform);
            item.GetComponent<skill>().create_data(id);
            // Resets the scale to 1 after the entry is parented under this transform.
            item.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1f);
        }
    }
    public void remove_item(int id)
    {
        // Finds the child whose name is the id as text; Find returns null when no child has that
        // name, and the access then throws.
        Destroy(gameObject.transform.Find(id.ToString()).gameObject);
    }

    public void item_list()//创建物品列表
    {
        if (gameObject.activeSelf)
        {
            // GetComponentInChildren finds this object's own Transform first, and a foreach over a
            // Transform walks its direct children. So every existing entry is destroyed before the
            // rebuild.
            foreach (Transform r in gameObject.transform.GetComponentInChildren<Transform>())
            {
                if (r.gameObject != gameObject)
                {
                    Destroy(r.gameObject);
                }
            }
            // Assigning onClick replaces the previous handler, so rebuilding the list does not
            // stack handlers.
            EventTriggerListener.Get(skilltree_button.Find("Button_skill").gameObject).onClick = (go) =>
            {
                GameObject skill_tree = Instantiate(skilltree_Panel, new Vector3(0, 0, -2), Quaternion.identity, chat_manager.InstanceChatManager.gameObject.transform);
            };

            EventTriggerListener.Get(skilltree_button.Find("Button_trick").gameObject).onClick = (go) =>
            {
                GameObject trick_tree = (GameObject)Instantiate(Resources.Load("UI/trick/Panel_trick"), new Vector3(0, 0, -2), Quaternion.identity, chat_manager.InstanceChatManager.gameObject.transform);
            }; 
            // Sorts the unlocked skills by their order value and creates one entry per skill id in
            // that order.
            var result = skill_manager.InstanceManager.UnlockDictionary.OrderBy(entry => entry.Value.order).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (KeyValuePair<int, skill> i in result)
            {
                create_item(i.Key);
            }
        }
    }
    /// <summary>
    /// 当创建这个背包的时候
    /// </summary>
    private void OnEnable()
    {

        item_list();
        mainPlayBg.sprite = (Resources.Load("UI/Main_ui/panel/Panel_learn_bg", typeof(Sprite)) as Sprite);
        // The & operator evaluates all three conditions. The guide starts only on the first
        // generation at the skill-open round and only if it has not run yet; the flag then blocks
        // repeats.
        if (player_data.Instance.Generations == 1 & player_data.Instance.Round_current == player_data.skill_open_round & !guide_manager.InstanceGuideManager.is_guide_skill)
        {
            guide_manager.InstanceGuideManager.start_normal_panel(guide_manager.InstanceGuideManager.guide_skill);
            guide_manager.InstanceGuideManager.is_guide_skill = true;
        }

    }

    private void refreshui(keyValueUpdate kv)
    {
        if (gameObject.activeSelf)
        {
            //有新增的物品的影响
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                // Each child is expected to carry a skill component, and every entry refreshes its
                // shown values.
                gameObject.transform.GetChild(i).GetComponent<skill>().updatavalue();
            }
        }
    }

    void Awake()
    {
        // The skill-tree button group is found two levels up from this object.
        skilltree_button = transform.parent.parent.Find("Button_skilltree");
        mainPlayBg = GameObject.Find("Panel_mainplay_bg").GetComponent<Image>();

    }

    void Start()
    {
        InstanceItemManagerSkill = this;



    }
}
