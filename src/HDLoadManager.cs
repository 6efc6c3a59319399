/*
 * Keeps one HDLoadManager component alive across scene loads and hands it out through instance.
 * Its per-frame methods do nothing.
 */
using UnityEngine;

public class HDLoadManager : MonoBehaviour {

    static HDLoadManager _instance = null;

    public static HDLoadManager instance
    {
        get
        {
            // The first read reuses an HDLoadManager already in the scene. A new persistent
            // GameObject is made only when none is found, and later reads return the cached one.
            if (_instance == null)
            {
                _instance = (HDLoadManager)FindObjectOfType(typeof(HDLoadManager));
				 
                if (_instance == null)
                {
                    GameObject loadManager = new GameObject("HDLoadManager");
                    DontDestroyOnLoad(loadManager);
                    _instance = loadManager.AddComponent<HDLoadManager>();
                }
					
            }
				
            return _instance;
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
