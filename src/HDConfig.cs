/// <summary>
/// The game's settings under the name DataManager uses: HDConfig.Common is Common (the nested
/// class adds nothing, so HDConfig.Common.X reads Common.X).
/// </summary>
public static class HDConfig
{
    public sealed class Common : global::Common
    {
        private Common()
        {
        }
    }
}
