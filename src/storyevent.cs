/*
 * One story event read from the story_event XML table, together with the test that may fire it.
 * is_triggerevent checks the current round window, the attribute minima, sex and learned-skill
 * requirements, and then rolls percent. On success it applies the effect and the life process and
 * queues its own id in storyevent_manager.DeleteList for removal from the pool.
 */
using UnityEngine;

public class storyevent : MonoBehaviour
{
    public int id;
    public string name;
    public float percent;
    public int level;
    public int type;
    public int min_round;
    public int max_round;
    public int contain_skill;
    public int uncontain_skill;
    public int min_exp;
    public int min_wisdom;
    public int min_potentiality;
    public int min_IQ;
    public int min_EQ;
    public int min_imagination;
    public int min_memory;
    public int min_stamination;
    public int min_charm;
    public int min_confidence;
    public int effectid;
    public int process;
    public int sex;
    public int min_face;
    public bool can_active;

    public storyevent()
    {

    }
    public static storyevent create(int id)  //通过调用此方法创建事件对象
    {
        storyevent item = new storyevent();

        XmlData data = ReadXml.GetData("story_event", id);

        // level, min_exp, min_wisdom and min_potentiality are not read here and keep their default
        // of 0.
        item.id = id;
        item.name = data.GetString("name");
        item.percent = data.GetFloat("percent");
        item.type = data.GetInt("type");
        item.min_round = data.GetInt("min_round");
        item.max_round = data.GetInt("max_round");
        item.contain_skill = data.GetInt("contain_skill");
        item.uncontain_skill = data.GetInt("uncontain_skill");
        item.min_IQ = data.GetInt("min_IQ");
        item.min_EQ = data.GetInt("min_EQ");
        item.min_imagination = data.GetInt("min_imagination");
        item.min_memory = data.GetInt("min_memory");
        item.min_stamination = data.GetInt("min_stamination");
        item.min_charm = data.GetInt("min_charm");
        item.min_confidence = data.GetInt("min_confidence");
        item.effectid = data.GetInt("effectid");
        item.sex = data.GetInt("sex");
        item.min_face = data.GetInt("min_face");

        item.process = data.GetInt("process");

        item.can_active = true;

        return item;
    }
    public void is_triggerevent()
    {
        // The round window is inclusive. With min_round 3 and max_round 5 the event can fire in
        // rounds 3 to 5, and it returns early in round 6.
        if (this.min_round > player_data.Instance.Round_current || this.max_round < player_data.Instance.Round_current)
        {
            return;
        }
        // Every attribute must meet its minimum; a minimum of 0 in config passes any nonnegative
        // value.
        if (player_data.Instance.Iq >= min_IQ &&
        player_data.Instance.Eq >= min_EQ &&
        player_data.Instance.Imagination >= min_imagination &&
        player_data.Instance.Memory >= min_memory &&
        player_data.Instance.Stamination >= min_stamination &&
        player_data.Instance.Charm >= min_charm &&
        player_data.Instance.Confidence >= min_confidence &&
        player_data.Instance.Face >= min_face)
        {
            if (sex != 0 && sex != record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
                return;
            // A contain_skill or uncontain_skill of 0 means no requirement. Otherwise that skill
            // must, or must not, be in LearnedDictionary.
            if (skill_manager.InstanceManager.LearnedDictionary.ContainsKey(contain_skill) == false && contain_skill != 0)
            {
                return;
            }
            if (skill_manager.InstanceManager.LearnedDictionary.ContainsKey(uncontain_skill) == true && uncontain_skill != 0)
            {
                return;
            }
            // The roll is made only after every condition has passed.
            if (NumbercialDesigner.probability(percent))   //触发事件的概率
            {
                if (effectid != 0)
                {
                    effect_data.Instance.Effect(effectid);
                }     //执行事件效果
                if (process != 0)
                {
                    lifeprocess_manager.InstanceLifeprocessManager.Addprocess(process);
                }

                this.can_active = false;
                // The id is queued rather than removed because the manager is still iterating
                // MainDictionary.
                storyevent_manager.InstanceManager.DeleteList.Add(id);

            }

        }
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
