using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class EffectManager : MonoBehaviour 
{
	private static EffectManager _instance = null;
	public static EffectManager instance
	{
		get
		{
			if( _instance == null)
			{
				_instance = FindObjectOfType(typeof(EffectManager)) as EffectManager;
				if (_instance == null)
				{
					GameObject go = new GameObject("EffectManager");
					_instance = go.AddComponent<EffectManager>();
				}
			}
			return _instance;
		}
	}

    public Dictionary<HDDefine.EffectType, HDStorageObject<ParticleEffectObject>> vEffectStorage = null;


	public void EffectInitialize()
	{
        vEffectStorage = new Dictionary<HDDefine.EffectType, HDStorageObject<ParticleEffectObject>>();

        EffectPoolCreate();
	}


	private void EffectPoolCreate()
	{
        HDStorageObject<ParticleEffectObject> effect = new HDStorageObject<ParticleEffectObject>();
        effect.Initialize("Prefab/Object/ParticleEffectObject", DataManager.instance.GM.EffectPool, 5);
        for (int i = 0; i < effect.size; i++)
        {
            effect.GetStorageObject(i).Initialize("Prefab/Effect/SwordSlash1");
        }
        vEffectStorage.Add(HDDefine.EffectType.SwordSlash1, effect);

        HDStorageObject<ParticleEffectObject> effect2 = new HDStorageObject<ParticleEffectObject>();
        effect2.Initialize("Prefab/Object/ParticleEffectObject", DataManager.instance.GM.EffectPool, 5);
        for (int i = 0; i < effect2.size; i++)
        {
            effect2.GetStorageObject(i).Initialize("Prefab/Effect/SwordSlash2");
        }
        vEffectStorage.Add(HDDefine.EffectType.SwordSlash2, effect2);

        HDStorageObject<ParticleEffectObject> effect3 = new HDStorageObject<ParticleEffectObject>();
        effect3.Initialize("Prefab/Object/ParticleEffectObject", DataManager.instance.GM.EffectPool, 5);
        for (int i = 0; i < effect3.size; i++)
        {
            effect3.GetStorageObject(i).Initialize("Prefab/Effect/SwordSlash3");
        }
        vEffectStorage.Add(HDDefine.EffectType.SwordSlash3, effect3);

        HDStorageObject<ParticleEffectObject> effect4 = new HDStorageObject<ParticleEffectObject>();
        effect4.Initialize("Prefab/Object/ParticleEffectObject", DataManager.instance.GM.EffectPool, 5);
        for (int i = 0; i < effect4.size; i++)
        {
            effect4.GetStorageObject(i).Initialize("Prefab/Effect/SwordSlash4");
        }
        vEffectStorage.Add(HDDefine.EffectType.SwordSlash4, effect4);

    }

    // Use this for initialization
    void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    public void Play(HDDefine.EffectType eType, Vector3 pos, Vector3 scale, float completeTime = 1.0f)
    {
        switch (eType)
        {
            case HDDefine.EffectType.SwordSlash1:
            case HDDefine.EffectType.SwordSlash2:
            case HDDefine.EffectType.SwordSlash3:
            case HDDefine.EffectType.SwordSlash4:
                vEffectStorage[eType].GetStorageObject().Play(pos, scale, Quaternion.Euler(0, UnityEngine.Random.Range(0, 90), 0), completeTime);
                break;
            default:
                vEffectStorage[eType].GetStorageObject().Play(pos, scale, Quaternion.Euler(0, 0, 0), completeTime);
                break;
                
        }

    }



}
