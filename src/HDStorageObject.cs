using UnityEngine;

/// <summary>
/// Pool of copies of one prefab under a parent. Initialize loads the prefab with Resources.Load,
/// makes count copies (hidden) and keeps their T components; GetStorageObject hands them out in
/// turn, preferring one that is not in use (inactive).
/// </summary>
public class HDStorageObject<T> where T : Component
{
    public T[] Storage = new T[0];
    public int size = 0;
    private int mIndex = 0;

    public void Initialize(string path, Transform parent, int count)
    {
        Object prefab = Resources.Load(path);
        Storage = new T[count];
        size = count;
        mIndex = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Object.Instantiate(prefab) as GameObject;
            obj.transform.parent = parent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            T comp = obj.GetComponent<T>();
            if (comp == null)
            {
                comp = obj.AddComponent<T>();
            }
            Storage[i] = comp;
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// The next free copy after the last one handed out; when all are in use, the oldest one.
    /// </summary>
    public T GetStorageObject()
    {
        if (size == 0)
        {
            return null;
        }
        for (int n = 0; n < size; n++)
        {
            int i = (mIndex + n) % size;
            if (!Storage[i].gameObject.activeSelf)
            {
                mIndex = (i + 1) % size;
                return Storage[i];
            }
        }
        T ret = Storage[mIndex];
        mIndex = (mIndex + 1) % size;
        return ret;
    }

    public T GetStorageObject(int index)
    {
        return Storage[index];
    }
}
