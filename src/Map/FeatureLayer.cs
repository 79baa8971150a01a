namespace TALDANEX.Map.Layers
{
    /// <summary>
    /// 要素图层
    /// </summary>
    public class FeatureLayer
    {
    }
}
