using UnityEngine;

/// <summary>
/// 인디케이터 생성 클래스
/// </summary>

public class Indicator : MonoBehaviour
{
	//싱글톤
	private static Indicator _instance;
	public GameObject MyGameObject;  //인디케이터 오브젝트
	public bool m_bIndicatorFlag;   

	/// <summary>
	/// Lazily finds an existing Indicator, or creates a persistent one that survives scene loads.
	/// </summary>
	public static Indicator instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<Indicator>();
				if (_instance == null)
				{
					//인디케이터 오브젝트를 생성
					GameObject go = new GameObject("Indicator");

					//DontDestroyOnLoad(다른화면이동시 파괴하지 않는다)
					DontDestroyOnLoad(go);

					//생성된 오브젝트에 인디케이터 스크립트 추가
					_instance = go.AddComponent<Indicator>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
	}

	//인디케이터 오브젝트 세팅
	public void SetIndicator(bool flag)
	{
		m_bIndicatorFlag = flag;
		// The indicator object is looked up by name only once and then kept.
		if (MyGameObject == null)
			MyGameObject = GameObject.Find("IndicatorObject");
	}
}
