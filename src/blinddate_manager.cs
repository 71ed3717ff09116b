using UnityEngine;

using LitJson;

public class blinddate_manager:MonoBehaviour
{
	private static blinddate_manager instanceManager = null;
	/// <summary>
	/// Returns the instance set in Start when it exists. Before that, it creates a detached
	/// instance with new.
	/// </summary>
	public static blinddate_manager InstanceManager
	{
		get 
		{
			if(instanceManager == null)
			{
				instanceManager = new blinddate_manager ();
			}
			return instanceManager;
		}
		set
		{
			instanceManager = value;
		}
	}

	// Use this for initialization
	void Start ()
	{
		InstanceManager = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

}
