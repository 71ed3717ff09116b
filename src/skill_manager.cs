/*
 * Holds the player's unlocked and learned skills as two id-keyed dictionaries, each built lazily
 * from the current save record on first access. It also drives the learn tab's count badge and cue
 * marker. unlock_skill makes a new skill available: it filters by sex, records the skill, then
 * either adds a row to the visible list or lights the cue. Skill rows move entries from
 * UnlockDictionary to LearnedDictionary when they are learned.
 */
using UnityEngine;

public class skill_manager : MonoBehaviour
{
    private static skill_manager instanceManager;
    SerializableDictionary<int, skill> learnedDictionary;
    SerializableDictionary<int, skill> unlockDictionary;
    public GameObject itemobj;
    public GameObject ItemlistGameObject;

    public SerializableDictionary<int, skill> UnlockDictionary
    {
        get
        {
            if (unlockDictionary == null)
            {
                // Saved ids become fresh data-only skills. A sex of 0 fits both sexes; any other
                // value must match the record's playerSex, so mismatching saved ids are dropped.
                if (record_manager.InstanceManagerRecord.CurrentRecord.UnlockskillList.Count != 0)
                {
                    unlockDictionary = new SerializableDictionary<int, skill>();
                    foreach (var skillid in record_manager.InstanceManagerRecord.CurrentRecord.UnlockskillList)
                    {
                        var newSkill = skill.create(skillid);
                        if (newSkill.sex == 0 || newSkill.sex == record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
                            unlockDictionary.Add(skillid, newSkill);
                    }
                }
                else
                {
                    unlockDictionary = new SerializableDictionary<int, skill>();
                }

            }
            return this.unlockDictionary;
        }
        set
        {
            this.unlockDictionary = value;
        }
    }

    public SerializableDictionary<int, skill> LearnedDictionary
    {

        get
        {
            if (learnedDictionary == null)   //如果字典为空则初始化它
            {

                // A record with no learned skills gets exactly one starting skill, chosen by IsBoy
                // between DEF.BoyStartSkill and DEF.GirlStartSkill.
                if (record_manager.InstanceManagerRecord.CurrentRecord.LearnedskillList.Count != 0)
                {
                    learnedDictionary = new SerializableDictionary<int, skill>();
                    foreach (var skillid in record_manager.InstanceManagerRecord.CurrentRecord.LearnedskillList)
                    {
                        learnedDictionary.Add(skillid, skill.create(skillid));
                    }
                }
                else   //如果第一次创建，按性别给初始技能
                {
                    learnedDictionary = new SerializableDictionary<int, skill>();
                    int skillid = record_manager.InstanceManagerRecord.IsBoy() ? DEF.BoyStartSkill : DEF.GirlStartSkill;
                    learnedDictionary.Add(skillid, skill.create(skillid));
                }
            }
            return this.learnedDictionary;
        }
        set
        {
            this.learnedDictionary = value;
            // Replacing the dictionary also refreshes the badge, though showcount reads
            // UnlockDictionary, not the learned one.
            showcount();
        }
    }

    public static skill_manager InstanceManager
    {
        get
        {
            // Before Start assigns it, the scene's instance is looked up, so early readers share
            // its state and gameObject.
            if (instanceManager == null) { instanceManager = FindObjectOfType<skill_manager>(); }
            return instanceManager;
        }
        set
        {
            instanceManager = value;
        }
    }

    public void unlock_skill(int id, bool is_addlifeprocess = true)
    {
        var newSkill = skill.create(id);
        // Calls for an id that is already unlocked, or for a skill of the other sex, have no
        // effect.
        if (UnlockDictionary.ContainsKey(id) || (newSkill.sex != 0 && newSkill.sex != record_manager.InstanceManagerRecord.CurrentRecord.playerSex))
            return;

        UnlockDictionary.Add(id, newSkill);
        // With is_addlifeprocess the id is queued in the life process's Skill_open_list; otherwise
        // a tip names the new skill at once.
        if (is_addlifeprocess)
        {
            lifeprocess_manager.InstanceLifeprocessManager.Skill_open_list.Add(id);
        }
        else
        {
            TipsManager.instance.AddTips(ReadXml.GetString("Skill_LearnNew") + skill.create(id).name, 2);
        }
        showcount();
        // When the learn list is showing, a row is created and item_list is called; otherwise the
        // cue marker is turned on.
        if (ItemlistGameObject.gameObject.activeSelf)
        {
            item_manager_skill.InstanceItemManagerSkill.create_item(id);
            item_manager_skill.InstanceItemManagerSkill.item_list();
        }
        else
        {
            showcue();
        }
    }
    public void showcount()
    {
        var aGameObject = this.gameObject.transform.Find("Toggle_learn").transform.Find("count").gameObject;

        // The badge is shown while UnlockDictionary has any entry and hidden when it is empty.
        if (UnlockDictionary.Count > 0)
        {
            aGameObject.SetActive(true);
        }
        else
        {
            aGameObject.SetActive(false);
        }
    }
    public void showcue()
    {
        itemobj.SetActive(true);
    }
    public void offcue()
    {
        itemobj.SetActive(false);
    }

    void Start()
    {
        // Start claims the singleton and caches the cue and list objects that showcue and
        // unlock_skill use.
        InstanceManager = this;
        this.itemobj = this.gameObject.transform.Find("Toggle_learn").transform.Find("cue").gameObject;
        this.ItemlistGameObject = this.gameObject.transform.Find("mask/learn/LearnItems").gameObject;
        showcount();
    }

    void refreshui(keyValueUpdate kv)
    {
        showcount();
    }
}
