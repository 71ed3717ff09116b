/*
 * Builds a dropdown: clicking this object toggles the child List together with the sibling
 * SortMask, clicking the mask closes both, and each item added at runtime writes its text into the
 * child Text and closes the list when clicked. Awake must run before AddItem, since it is what
 * sets list and showText.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DropdownGrid : MonoBehaviour
{

	GameObject mask;
	public GameObject item;
	Transform list;

    public Text showText
    {
        get;
        set;
    }


	void Awake(){
		list = transform.Find ("List");
		// Assigned with =, so this replaces any onClick already set on this object's listener,
		// while the mask handler below is added with +=.
		EventTriggerListener.Get (gameObject).onClick=OnClick;
		showText = transform.Find ("Text").GetComponent<Text> ();
		mask = transform.parent.Find ("SortMask").gameObject;

		EventTriggerListener.Get (mask).onClick+= (GameObject gObject) => {
			ChangeEnabke(false);
		};
    }
	
	void OnClick(GameObject go){
		ChangeEnabke (!list.gameObject.activeSelf);
	}

    public void AddItem(string text,EventTriggerListener.VoidDelegate voidDelegate)
    {
        GameObject go = Instantiate(item, list);
        go.transform.Find("Text").GetComponent<Text>().text = text; 

        go.name = "Item_" + go.transform.GetSiblingIndex();
        EventTriggerListener.Get(go).onClick += voidDelegate;
        EventTriggerListener.Get(go).onClick += (GameObject gObject) =>
        {
            showText.text = text;
            ChangeEnabke(false);
        };

        items.Add(go);
    }


    private List<GameObject> items = new List<GameObject>();


	void ChangeEnabke(bool active){

		list.gameObject.SetActive (active);
		mask.gameObject.SetActive (active);
	}
}
