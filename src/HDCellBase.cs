using UnityEngine;

/// <summary>
/// Base for list cells; subclasses override UpdateData and Refresh, both of which do nothing by
/// default.
/// </summary>
public class HDCellBase : MonoBehaviour {

    public int m_index;

    /// <summary>
    /// 데이터 넣을 때
    /// </summary>
    /// <param name="data"></param>
    /// <param name="refreshType"></param>
    public virtual void UpdateData(HDCellData data, int refreshType)
    {

    }

    /// <summary>
    /// 리프레시 할 때 사용
    /// </summary>
    public virtual void Refresh()
    {

    }
}
