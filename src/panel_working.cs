/*
 * Plays one timed job: a slider fills over ten seconds while a Spine character works, and the
 * multiplier Para rises during random windows of the slider. panel_work creates this panel and
 * calls init, which loads the job data, builds the windows and listens to slider changes.
 * FixedUpdate advances the slider, and each change opens or closes the earliest remaining window;
 * while a window is open, addvalue raises Para. When the slider is full, done pays money scaled by
 * Para. After the result text types out, a click closes the panel and clears panel_work's
 * isWorking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using System.Linq;

public class panel_working : MonoBehaviour
{
    public float ParaSingle;
    public bool is_done;
    public float finaltime;
    private float para;
    public int id;
    public SkeletonGraphic MyGraphic;
    public Text ValueText;
    public Text DialogueText;
    public GameObject NextGameObject;
    private Sprite BgSprite;
    public int posx;
    public int posy;

    public float time;
    public int index;
    public bool is_continue_show;
    public Slider loadingvalue;
    private XmlData workData;
    /// <summary>
    /// Maps each window's start on the slider to its end; built by Maketimedic.
    /// </summary>
    public Dictionary<float, float> TimelistDictionary;

    public void init(int id)
    {
        lib_ui.open_panel(gameObject, true);
        print(id);
        this.id = id;
        workData = ReadXml.GetData("work", id);
        posx = workData.GetInt("posx");
        posy = workData.GetInt("posy");
        string aspine = workData.GetString("spine");
        // Ten seconds to fill the slider, given FixedUpdate's rate of 1 / time per second.
        time = 10f;
        print(posx + posy + aspine);
        transform.Find("Panel").GetComponent<Image>().sprite = Resources.Load("spine/working/" + workData.GetString("bg"), typeof(Sprite)) as Sprite;
        MyGraphic.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(posx, posy);

        MyGraphic.skeletonDataAsset = Resources.Load("spine/working/" + aspine, typeof(SkeletonDataAsset)) as SkeletonDataAsset;
        lzhspine.change_anim_ui2(MyGraphic, MyGraphic.skeletonDataAsset, workData.GetString("idle"), true);
        DialogueText.text = string.Empty;
        TimelistDictionary = Maketimedic();
        print(TimelistDictionary.Keys.Count);
        print(TimelistDictionary.Values.Count);
        index = 0;
        // Setting Para through the property also updates and pulses the value text.
        Para = 1;
        is_continue_show = false;

        // Runs on every slider change, including FixedUpdate's increments. is_continue_show stops
        // the start branch from firing again inside the same window.
        loadingvalue.onValueChanged.AddListener(delegate (float a)
        {
            if (TimelistDictionary.Count != 0)
            {
                // The first entry is taken as the earliest remaining window.
                if (loadingvalue.value >= TimelistDictionary.First().Key&& !is_continue_show)
                {
                    is_continue_show = true;


                    MyGraphic.Initialize(true);

                    lzhspine.change_anim_ui2(MyGraphic, MyGraphic.skeletonDataAsset, workData.GetString("fire"), true);

                    StartCoroutine(addvalue(TimelistDictionary.First().Value));
                }
                // If one step carries the slider past both the start and the end of a window, the
                // window opens and closes in the same call.
                if (loadingvalue.value >= TimelistDictionary.First().Value)
                {
                    MyGraphic.Initialize(true);

                    lzhspine.change_anim_ui2(MyGraphic, MyGraphic.skeletonDataAsset, workData.GetString("idle"), true);

                    // Removing the closed window makes the next one first; once all windows are
                    // gone, the listener does nothing.
                    TimelistDictionary.Remove(TimelistDictionary.First().Key);
                    is_continue_show = false;

                }
            }
        });
    }
    public float Para
    {
        get
        {
            return para;
        }

        set
        {
            para = value;
            ValueText.text = value.ToString("f1");
            // Snapping to 1.2 scale and tweening back to 1 over half a second makes each change
            // pulse.
            ValueText.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0f);
            ValueText.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        }
    }

    public Dictionary<float, float> Maketimedic()
    {
        Dictionary<float, float> alist = new Dictionary<float, float>();
        float a = 0f;
        float b = 0f;
        // The first window starts between 0.1 and 0.3 and lasts 0.05 to 0.2 of the slider. Each
        // later window begins 0.1 to 0.3 after the previous end.
        a = Random.Range(0.1f, 0.3f);
        b = a + Random.Range(0.05f, 0.2f);
        alist.Add(a, b);

        // New windows are added while the last start is below 0.8, at most five more, so six in
        // all. For example, 0.2–0.3, then 0.5–0.6, then 0.8–0.9; the start of 0.8 stops the loop
        // with three windows. Starts keep rising, so keys never repeat.
        for (int i = 0; a < 0.8f & i < 5; i++)
        {
            a = b + Random.Range(0.1f, 0.3f);
            b = a + Random.Range(0.05f, 0.2f);
            alist.Add(a, b);
        }
        return alist;
    }
    IEnumerator addvalue(float windowEnd)
    {
        float scale = 1;
        // With a 20% chance from probability, the rise in this window is five times larger: +0.5
        // per step instead of +0.1.
        if (NumbercialDesigner.probability(20))
        {
            scale = 5;
        }
        // Ten steps of 0.2 seconds, two seconds in all. A step adds only while the slider is below
        // the window end and below 1, so Para gains at most 1.0, or 5.0 when scaled.
        for (int i = 0; i < 10; i++)
        {
            if (loadingvalue.value < windowEnd & loadingvalue.value < 1)
            {
                Para += 0.1f * scale;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }


    public void done()
    {
        print("working is done");
        MyGraphic.Initialize(true); 
        lzhspine.change_anim_ui2(MyGraphic, MyGraphic.skeletonDataAsset, workData.GetString("idle"), true);
      
        // Para as shown, to a tenth, then rounded up: money 50 with Para 2.3 pays 115.
        int number = Mathf.CeilToInt(workData.GetInt("money")*Mathf.RoundToInt(Para*10)/10f);
        string desc = string.Format(ReadXml.GetString("Work_Complete"), workData.GetString("name"), number);
        player_data.Instance.Money += number;
        DialogueText.text = string.Empty;

        // The result types out over one second; only then does the panel become clickable.
        DialogueText.DOText(desc, 1).OnComplete(delegate
        {
            NextGameObject.SetActive(true);
            gameObject.GetComponent<Button>().interactable = true;
            gameObject.GetComponent<Button>().onClick.AddListener(delegate
            {
                Destroy(gameObject);
                // Clearing isWorking lets panel_work start another job.
                panel_work.InstancePanelWork.isWorking = false;
            });
        });
    }
    private void Awake()
    {
        MyGraphic = gameObject.transform.Find("Panel").Find("player").GetComponent<SkeletonGraphic>();
        ValueText = gameObject.transform.Find("Panel").Find("value").GetComponent<Text>();
        DialogueText = gameObject.transform.Find("Panel").Find("dialogue").GetComponent<Text>();
        NextGameObject = gameObject.transform.Find("Panel").Find("next").gameObject;

        NextGameObject.SetActive(false);
        loadingvalue = gameObject.transform.Find("Panel").Find("Slider").gameObject.GetComponent<Slider>();

        loadingvalue.value = 0;
        // The panel's button stays off until done has shown the result.
        gameObject.GetComponent<Button>().interactable = false;

        is_done = false;
    }
    void FixedUpdate()
    {
        if (loadingvalue.value < 1)
        {
            // Time.deltaTime returns the fixed step inside FixedUpdate. With a fixed step of 0.02
            // and time 10, the slider gains 0.002 per step and fills in ten seconds.
            loadingvalue.value += 1 / time * Time.deltaTime;
        }
        else
        {
            loadingvalue.value = 1;
            // is_done makes the payout run only once, even though this branch runs on every later
            // step.
            if (!is_done)
            {
                done();
                is_done = true;
            }

        }
    }

}
