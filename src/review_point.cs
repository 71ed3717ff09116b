/*
 * Represents one clickable tile on the review panel. init reads the tile's type, level and spine
 * name from the review_point table, loads the Spine skeleton, plays idle, shows the level and
 * wires the click. Unless a combine is running, each click spends 2 potentiality, removes the tile
 * from the panel, plays a short particle effect and broadcasts a UI refresh. With no potentiality
 * left, the click only shows a tip.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;

public class review_point : MonoBehaviour
{
    public int id;
    public int type;
    public int level;
    public string spine;
    public GameObject PointEffectGameObject;
    public void init(int id)
    {
        this.id = id;
        XmlData data = ReadXml.GetData("review_point", id);
        type = data.GetInt("type");
        level = data.GetInt("level");
        spine = data.GetString("spine");
        // Loads the skeleton asset from spine/naodong/ plus the row's spine name.
        GetComponent<SkeletonGraphic>().skeletonDataAsset = Resources.Load("spine/naodong/" + spine, typeof(SkeletonDataAsset)) as SkeletonDataAsset;
        lzhspine.change_anim_ui2(GetComponent<SkeletonGraphic>(), GetComponent<SkeletonGraphic>().skeletonDataAsset, "idle", true);
        transform.Find("Text").gameObject.GetComponent<Text>().text = level.ToString();
        // A merge calls init again on the surviving tile, so its old listener is dropped first.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (panel_review.InstancePanelReview.is_doing_conbine)
            {
                return;
            }

            if (player_data.Instance.Potentiality <= 0)//如果没有潜力了，提示
            {
                TipsManager.instance.AddTips(ReadXml.GetString("Review_Rest"));
                
            }
            else
            {
                panel_review.InstancePanelReview.remove(this.gameObject);

                // The effect is parented two levels up at this tile's position. It is then moved
                // to z -1, tinted and destroyed after one second.
                GameObject contact = Instantiate<GameObject>(PointEffectGameObject, this.transform.position, Quaternion.identity, transform.parent.transform.parent);
                audio_manager.InstanceAudioManager.PlayAudio("naodong_click");
                contact.transform.position = new Vector3(contact.transform.position.x, contact.transform.position.y, -1);
                contact.GetComponent<ParticleSystem>().startColor = new Color32(255, 234, 148, 255);
                Destroy(contact, 1f);
                print(contact.transform.parent);
                // The result is clamped at 0, e.g. 1 minus 2 gives -1, which is stored as 0.
                player_data.Instance.Potentiality -= 2;
                if (player_data.Instance.Potentiality <= 0)
                {
                    player_data.Instance.Potentiality = 0;
                }
                MessageCenter.sendMessage("refresh_ui_data");
            }
        });

    }
    public void random_create()
    {
        int id = 1001;
        // Picks a random row whose level column text is "1".
        id = ReadXml.GetRandomID("review_point", "level", "1");

        init(id);
    }
    void Start()
    {

    }

    void Update()
    {

    }
}
