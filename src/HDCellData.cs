/// <summary>
/// Data handed to a list cell through HDCellBase.UpdateData; cell types derive from it.
/// </summary>
public class HDCellData
{
}
