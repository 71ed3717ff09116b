/*
 * A candidate holds three scores (masses, moral, relation), a per-action gain for each, and an
 * excuse counter. init fills them from the player's own stats when type is 3, and otherwise from a
 * random row of the candidate XML table with that type. The seven action methods pass types 1 to 7
 * onward. The first three raise one of this candidate's scores and trim another, while the last
 * four move scores on an attacker and a defender. Each action then asks GetTalk for a random line
 * and hands it to Panel_candidate's show_talk and showText. FindMaxAdd and FindMinAdd tell which
 * gain is largest or smallest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class candidate : MonoBehaviour
{
    public string name;
    public int masses;
    public int moral;
    public int relation;
    public int masses_add;
    public int moral_add;
    public int relation_add;
    public int excuse_count;
    public int type;
    public float rate;
    public string head;
    /// <summary>
    /// Number of talk lines per action type, read at index type-1: types 1, 2, 3 and 7 have 10
    /// lines, and types 5 and 6 have 9.
    /// </summary>
    private int[] length = new int[] { 10, 10, 10, 10, 9, 9, 10 };
    public void init(int type)
    {
        this.type = type;
        this.excuse_count = 0;
        // Type 3 stands for the player, with scores built from the player's stats; every other
        // type loads a table row.
        if (this.type == 3)
        {
            print(type);
            this.name = player_data.Instance.self_name;
            this.masses = 30;
            this.moral = 30;
            this.relation = 30;
            // Each gain starts at 10 and adds one for every started 500 points (300 for Face). For
            // example, Charm 1200 gives CeilToInt(2.4) = 3, so masses_add is 13, and Charm 0 gives
            // 10.
            this.masses_add = 10 + Mathf.CeilToInt(player_data.Instance.Charm / 500f);
            this.moral_add = 10 + Mathf.CeilToInt(player_data.Instance.Eq / 500f);
            this.relation_add = 10 + Mathf.CeilToInt(player_data.Instance.Face / 300f);
            this.rate = 0;
            this.head = string.Empty;
            // The loop finds the growth stage for the current round, starting at GrowSort index 2.
            // For example, if the round falls between the stages at indices 3 and 4, the i=2 pass
            // adds one and i=3 breaks, so id is 2. If no stage matches, id ends at GrowSort.Length
            // - 2.
            var id = 1;
            for (int i = 2; i < player_data.GrowSort.Length - 1; i++)
            {
                if ((player_data.Instance.Round_current >=
                  player_data.GrowRounds[player_data.GrowSort[i]]) &&
                  (player_data.Instance.Round_current <
                  player_data.GrowRounds[player_data.GrowSort[i + 1]]))
                {
                    break;
                }
                else id++;
            }
            this.head = "self" + id;
            if (record_manager.InstanceManagerRecord.IsBoy() == false)
            {
                this.head = this.head + "_girl";
            }
        }
        else
        {
            // Picks a random row whose type column equals this type, then copies its scores and
            // gains; rate is reset to 0 either way.
            var id = ReadXml.GetRandomID("candidate", "type", type.ToString());
            var data = ReadXml.GetData("candidate", id);
            this.name = data.GetString("name");
            this.masses = data.GetInt("masses");
            this.moral = data.GetInt("moral");
            this.relation = data.GetInt("relation");
            this.masses_add = data.GetInt("masses_add");
            this.moral_add = data.GetInt("moral_add");
            this.relation_add = data.GetInt("relation_add");
            this.rate = 0;
            this.head = data.GetString("head");
        }
    }
    public void skill_add_masses(candidate attackCandidate, candidate defenderCandidate)
    {
        this.masses = this.masses + this.masses_add;
        // The loss is rounded up, so any positive relation drops by at least 1. For example, 30 *
        // 0.07 = 2.1 gives 3, leaving 27, while a relation of 0 stays 0.
        this.relation -= Mathf.CeilToInt(this.relation * UnityEngine.Random.Range(0.05f, 0.1f));
        var excuseText = string.Empty;
        // There is a 30% chance of gaining an excuse. When excuse_count goes up, a later defame
        // against this candidate hits harder. The excuse text stays empty when no excuse is drawn.
        if (NumbercialDesigner.probability(30))
        {
            this.excuse_count++;
            excuseText = attackCandidate.name + ReadXml.GetString("Candidate_Handle");
        }
        Panel_candidate.InstanceCandidate.show_talk(GetTalk(attackCandidate,
            defenderCandidate, 1), this, 1);
        Panel_candidate.InstanceCandidate.showText(attackCandidate, defenderCandidate, 1,
            excuseText);
    }
    public void skill_add_moral(candidate attackCandidate, candidate defenderCandidate)
    {
        // The moral action never adds an excuse, so showText always gets empty excuse text here.
        this.moral = this.moral + this.moral_add;
        this.masses -= Mathf.CeilToInt(this.masses * UnityEngine.Random.Range(0.05f, 0.1f));
        Panel_candidate.InstanceCandidate.show_talk(GetTalk(attackCandidate,
            defenderCandidate, 2), this, 2);
        Panel_candidate.InstanceCandidate.showText(attackCandidate, defenderCandidate, 2,
            string.Empty);
    }
    public void skill_add_relation(candidate attackCandidate, candidate defenderCandidate)
    {
        var excuse_text = string.Empty;
        this.relation = this.relation + this.relation_add;
        this.moral -= Mathf.CeilToInt(this.moral * UnityEngine.Random.Range(0.05f, 0.1f));
        // The relation action adds an excuse more often than the masses action: 50% against 30%.
        if (NumbercialDesigner.probability(50))
        {
            this.excuse_count++;
            excuse_text = attackCandidate.name + ReadXml.GetString("Candidate_Handle");
        }
        Panel_candidate.InstanceCandidate.show_talk(GetTalk(attackCandidate, defenderCandidate, 3),
            this, 3);
        Panel_candidate.InstanceCandidate.showText(attackCandidate, defenderCandidate, 3, excuse_text);
    }
    public void defame(candidate attackCandidate, candidate defenderCandidate)
    {
        // The defender's loss grows by 1.2 for each excuse it holds. For example, moral 40, rate
        // 0.2 and 2 excuses give 40 * 0.2 * 1.44 = 11.52, which rounds up to 12.
        defenderCandidate.moral -= Mathf.CeilToInt(defenderCandidate.moral *
            UnityEngine.Random.Range(0.15f, 0.3f)
            * Mathf.Pow(1.2f, defenderCandidate.excuse_count));
        attackCandidate.moral -= Mathf.CeilToInt(attackCandidate.moral *
            UnityEngine.Random.Range(0.05f, 0.15f));
        var excuseText = string.Empty;
        // The reset comes after the loss above has used the count, so every defame uses up the
        // defender's excuses.
        defenderCandidate.excuse_count = 0;
        if (NumbercialDesigner.probability(70))
        {
            attackCandidate.excuse_count++;
            excuseText = attackCandidate.name + ReadXml.GetString("Candidate_Handle");
        }
                Panel_candidate.InstanceCandidate.show_talk(GetTalk(attackCandidate,
            defenderCandidate, 4), attackCandidate, 4, defenderCandidate);
        Panel_candidate.InstanceCandidate.showText(attackCandidate, defenderCandidate, 4,
            excuseText);
    }
    public void report(candidate attackCandidate, candidate defenderCandidate)
    {
        defenderCandidate.relation -= Mathf.CeilToInt(defenderCandidate.relation *
            UnityEngine.Random.Range(0.15f, 0.3f));
        // The attacker's gain is scaled from the defender's relation after the cut above has been
        // applied.
        attackCandidate.relation += Mathf.CeilToInt(defenderCandidate.relation *
            UnityEngine.Random.Range(0.05f, 0.1f));
        attackCandidate.masses -= Mathf.CeilToInt(attackCandidate.masses *
            UnityEngine.Random.Range(0.05f, 0.15f));
        // Report also clears the defender's excuses but never adds one to the attacker.
        defenderCandidate.excuse_count = 0;
        Panel_candidate.InstanceCandidate.show_talk(GetTalk(attackCandidate,
            defenderCandidate, 5), attackCandidate, 5, defenderCandidate);
        Panel_candidate.InstanceCandidate.showText(attackCandidate, defenderCandidate, 5,
            string.Empty);
    }

    public void isolate(candidate attackCandidate, candidate defenderCandidate)
    {
        defenderCandidate.masses -= Mathf.CeilToInt(defenderCandidate.masses *
            UnityEngine.Random.Range(0.15f, 0.3f));
        attackCandidate.relation -= Mathf.CeilToInt(defenderCandidate.relation *
            UnityEngine.Random.Range(0.05f, 0.1f));
        var excuseText = string.Empty;
        if (NumbercialDesigner.probability(70))
        {
            attackCandidate.excuse_count++;
            excuseText = attackCandidate.name + ReadXml.GetString("Candidate_Handle");
        }
        Panel_candidate.InstanceCandidate.show_talk(GetTalk(attackCandidate,
            defenderCandidate, 6), attackCandidate, 6, defenderCandidate);
        Panel_candidate.InstanceCandidate.showText(attackCandidate, defenderCandidate, 6,
            excuseText);
    }
    public void Ally(candidate attackCandidate, candidate defenderCandidate)
    {
        // Ally helps both sides alike: each gains 10 to 25% masses and loses 5 to 15% relation,
        // every change rounded up.
        attackCandidate.masses += Mathf.CeilToInt(attackCandidate.masses *
            UnityEngine.Random.Range(0.1f, 0.25f));
        defenderCandidate.masses += Mathf.CeilToInt(defenderCandidate.masses *
            UnityEngine.Random.Range(0.1f, 0.25f));
        attackCandidate.relation -= Mathf.CeilToInt(attackCandidate.relation *
            UnityEngine.Random.Range(0.05f, 0.15f));
        defenderCandidate.relation -= Mathf.CeilToInt(defenderCandidate.relation *
            UnityEngine.Random.Range(0.05f, 0.15f));
        Panel_candidate.InstanceCandidate.show_talk(GetTalk(attackCandidate,
            defenderCandidate, 7), attackCandidate, 7, defenderCandidate);
        Panel_candidate.InstanceCandidate.showText(attackCandidate, defenderCandidate, 7,
            string.Empty);
    }
    /// <summary>
    /// Builds every line for this type from keys Candidate_TypeN_1 up to the count in length, with
    /// the defender's name filled into {0}, then picks one at random. A type outside 1 to 7 throws
    /// on the length lookup.
    /// </summary>
    public string GetTalk(candidate attackCandidate, candidate defenderCandidate, int type)
    {
        List<string> typeList = new List<string>();
        for (int i = 1; i <= length[type - 1]; i++)
        {
            typeList.Add(String.Format(ReadXml.GetString("Candidate_Type" + type.ToString() +
                "_" + i),
                defenderCandidate.name));
        }
        return (syvenex_lib.randomId_inList(typeList));
    }
    /// <summary>
    /// Index 0 is masses, 1 is moral and 2 is relation, cast straight to CandidateProperty. The
    /// strict &gt; means a tie goes to the earlier index, and since max starts at 0, gains that are
    /// all 0 or less return index 0.
    /// </summary>
    public CandidateProperty FindMaxAdd()
    {
        int[] keys = { masses_add, moral_add, relation_add};
        int max = 0, maxposition = 0;
        for (int i=0;i<3;i++)
        {
            if (keys[i] > max)
            {
                max = keys[i];
                maxposition = i;
            }
        }
        return (CandidateProperty)(maxposition);
    }
    public CandidateProperty FindMinAdd()
    {
        int[] keys = { masses_add, moral_add, relation_add };
        // Because min starts at Int32.MaxValue, the first gain is always taken, and a tie keeps
        // the earlier index.
        int min = System.Int32.MaxValue, minposition = 0;
        for (int i = 0; i < 3; i++)
        {
            if (keys[i] < min)
            {
                min = keys[i];
                minposition = i;
            }
        }
        return (CandidateProperty)(minposition);
    }

}
