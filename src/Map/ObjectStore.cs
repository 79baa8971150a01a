/*
 * Declares only the handler type for a loaded feature collection.
 */
using TALDANEX.Entities.FeatureEntity;

namespace TALDANEX.Map.Store
{
    public class ObjectStore
    {
        // 要素加载完成
        public delegate void FeatureLoadHander(Features features);
    }
}
